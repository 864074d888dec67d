// Stand-in for the Unity engine's asset and media types: Sprite, Material, Renderer, AudioClip, AudioSource (plain engine stand-in, not Unity's code).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // Named colours and texture offsets; `color` is the "_BaseColor" colour.
    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public Color color
        {
            get => GetColor("_BaseColor");
            set => SetColor("_BaseColor", value);
        }

        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;

        public void SetColor(string name, Color value) => _colors[name] = value;

        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] _sharedMaterials = new Material[0];
        [System.NonSerialized] Material[] _materials;

        public Material[] sharedMaterials
        {
            get => _sharedMaterials.ToArray();
            set
            {
                _sharedMaterials = value?.ToArray() ?? new Material[0];
                _materials = null;
            }
        }

        // This renderer's own copies of its materials, made on first access.
        public Material[] materials
        {
            get
            {
                if (_materials == null)
                {
                    _materials = _sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    _sharedMaterials = _materials.ToArray();
                }
                return _materials.ToArray();
            }
        }

        // A box around the object's position, as large as its world scale.
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] float _volume = 1f;
        [SerializeField] float _pitch = 1f;
        [SerializeField] bool _loop;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = value; }
        public float pitch { get => _pitch; set => _pitch = value; }
        public bool loop { get => _loop; set => _loop = value; }

        /// <summary>
        /// Play only writes "[sound]" and the clip's name (or the source's own name when no clip is
        /// set) to the engine log. No sound is made, unlike Unity, which plays the clip.
        /// </summary>
        public void Play()
        {
            if (_destroyed)
            {
                return;
            }
            EngineHost.Print("[sound] " + (_clip != null ? _clip.name : name));
        }

        /// <summary>
        /// Stop has an empty body here; in Unity it stops playback.
        /// </summary>
        public void Stop()
        {
        }
    }
}
