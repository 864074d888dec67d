/*
 * Base for anything standing on a map tile. Initialize looks up the tile at a grid position,
 * registers this element as that tile's content and moves onto its stand point. Start stores the
 * model's mesh bounds center as an offset from the root, so CenterPoint follows the element as it
 * moves.
 */
using Grad.Util;
using UnityEngine;

namespace Grad.InGame.Elements
{
    [SelectionBase]
    public abstract class MapElement : MonoBehaviour
    {
        private Vector3 _centerPoint;

        public abstract void TurnStart();
        public abstract void TurnEnd();

        public Vector3 CenterPoint => transform.position + _centerPoint;

        [field: SerializeField] public GameObject FeedbacksRoot { get; private set; }
        [field: SerializeField] public GameObject ModelRoot { get; private set; }
        public MapTile CurrentMapTile { get; set; }

        protected virtual void Start()
        {
            _centerPoint = ModelRoot.GetComponentInChildren<MeshRenderer>().bounds.center
                - transform.position;
        }

        public virtual void Initialize(Vector2Int startMapPosition)
        {
            CurrentMapTile = MapManager.Instance.GetMapTile(startMapPosition);
            CurrentMapTile.Content = this;
            transform.position = CurrentMapTile.StandPoint;
        }
    }
}
