// Stand-in for Unity UI's Graphic, MaskableGraphic, Image and VertexHelper: meshes are built and kept for read-back, never drawn (plain engine stand-in, not Unity's code).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public readonly List<Vector3> Positions = new List<Vector3>();
        public readonly List<int> Indices = new List<int>();

        public void Clear()
        {
            Positions.Clear();
            Indices.Clear();
        }

        // Only the positions and triangles are kept (colour and uv are not drawn).
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => Positions.Add(position);

        public void AddTriangle(int idx0, int idx1, int idx2) => Indices.AddRange(new[] { idx0, idx1, idx2 });
    }

    public class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> Dirty = new List<Graphic>();

        [SerializeField] private Color _color = Color.white;
        [field: SerializeField] public bool raycastTarget { get; set; } = true;

        private bool _dirty;
        private bool _live;

        public Color color
        {
            get => _color;
            set
            {
                _color = value;
                SetVerticesDirty();
            }
        }

        // Host/test read-back: the mesh of the last rebuild (null before the first).
        public VertexHelper BuiltMesh { get; private set; }

        public virtual void SetVerticesDirty()
        {
            if (_dirty)
                return;
            _dirty = true;
            Dirty.Add(this);
        }

        public virtual void SetAllDirty() => SetVerticesDirty();

        // Empty for a graphic on a plain Transform (a 3D text).
        public Rect GetPixelAdjustedRect() => transform is RectTransform rt ? rt.rect : default;

        protected override void OnEnable()
        {
            _live = true;
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            _live = false;
        }

        // By default one quad over the rect, in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.AddVert(new Vector3(r.x, r.y), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.x, r.y + r.height), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // End of frame: every dirty graphic that is enabled and active in a scene is rebuilt.
        internal static void RebuildDirty()
        {
            var dirty = Dirty.ToArray();
            Dirty.Clear();
            foreach (var graphic in dirty)
            {
                if (graphic == null)
                    continue;
                graphic._dirty = false;
                if (!graphic._live || !graphic.enabled || !graphic.gameObject.activeInHierarchy)
                    continue;
                var vh = new VertexHelper();
                EngineHost.Guard(() => graphic.OnPopulateMesh(vh));
                graphic.BuiltMesh = vh;
            }
        }

        internal static void ResetDirty()
        {
            foreach (var graphic in Dirty)
                if (graphic != null)
                    graphic._dirty = false;
            Dirty.Clear();
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite
        {
            get => _sprite;
            set
            {
                _sprite = value;
                SetAllDirty();
            }
        }
    }
}
