/*
 * Represents one grid tile: it stores its map position, holds the element standing on it, and
 * recolours its first material to show selection states. A caller arms the tile with SetForAction,
 * which installs click and hover callbacks and applies the highlight colour. While armed, the
 * mouse handlers call those callbacks or tint the tile. CleanupAfterAction disarms it and restores
 * the default colour. Mouse-down shows an enemy's card during the player's turn, and mouse-up or
 * exit hides it. An optional bobbing animation moves the tile around the position it had at Start.
 */
using Grad.InGame.Elements;
using Grad.Util;
using Grad.Util.Enums;
using Grad.Util.Helpers;
using static Grad.Util.Helpers.Static;
using TMPro;
using UnityEngine;
using Vector2Int = UnityEngine.Vector2Int;

namespace Grad.InGame
{
    public class MapTile : MonoBehaviour
    {
        public Vector3 StandPoint => gameObject.GetComponentProperty(ref _standPoint, "StandPoint").position;

        public Vector2Int MapPosition => _mapPosition;

        public TMP_Text DebugPositionText => gameObject.GetComponentProperty(ref _debugPositionText, "DebugPositionText");

        public MeshRenderer MeshRendererComponent => gameObject.GetComponentProperty(ref _meshRendererComponent);

        /// <summary>
        /// A tile counts as walkable only while nothing occupies it.
        /// </summary>
        public bool IsWalkable => Content == null;

        /// <summary>
        /// The getter reads the material's color, but the setter writes the "_BaseColor" shader
        /// property, so both go through materials[0].
        /// </summary>
        private Color32 ColorMain
        {
            get => MeshRendererComponent.materials[0].color;
            set => MeshRendererComponent.materials[0].SetColor("_BaseColor", value);
        }

        public MapElement Content { get; set; }

        [SerializeField] private Transform _standPoint;

        [Header("Land Animation")] [SerializeField]
        private float _landAnimMoveIntensity;

        [SerializeField] private float _landAnimDuration;
        [SerializeField] private AnimationCurve _landAnimCurve;

        [Header("Float Animation (experimental)")] [SerializeField] [Min(0.001f)]
        private float _floatAnimSpeed = 1f;
        
        [SerializeField] private float _floatAnimIntensity;
        [SerializeField] private bool _floatAnimToggle;

        [Space] [SerializeField] private TMP_Text _debugPositionText;

        [HideInInspector] [SerializeField] private Vector2Int _mapPosition;
        
        [Space] [SerializeField] private MeshRenderer _meshRendererComponent;

        /// <summary>
        /// Only the choose callback decides whether the tile is armed, so enter and exit callbacks
        /// left over after CleanupAfterAction have no effect.
        /// </summary>
        private bool IsActive => _onTileChoose != null;

        private System.Action<MapTile> _onTileChoose;
        private System.Action<MapTile> _onTileEnter;
        private System.Action _onTileExit;

        /// <summary>
        /// This is the resting colour that hover-out and HighlightClear return to, while Highlight
        /// and hover tints change only the visible colour.
        /// </summary>
        private Color32 _colorMainCurrent;
        private Color32 _colorMainDefault;

        private float _floatAnimTimeOffset;
        private Vector3 _startPosition;
        
        /// <summary>
        /// Lets a tile be passed wherever a Vector2Int map position is expected. A null tile throws
        /// here.
        /// </summary>
        public static implicit operator Vector2Int(MapTile mapTile) => mapTile.MapPosition;

        public void Initialize(Vector2Int tilePosition)
        {
            // The position field is hidden but serialized, so it persists with the object. The
            // debug label shows the same value.
            _mapPosition = tilePosition;
            DebugPositionText.text = tilePosition.ToString();
        }

        private void Start()
        {
            _colorMainCurrent = _colorMainDefault = ColorMain;
            _startPosition = transform.position;
            // A random phase in [0, 2π) keeps neighbouring tiles from bobbing in step.
            _floatAnimTimeOffset = Random.value * Mathf.PI * 2;
        }

        private void Update()
        {
            if (_floatAnimToggle)
            {
                // This sets the whole position each frame from the position captured in Start, so
                // while the toggle is on, any other movement such as LandAnim is overwritten. A
                // larger speed value gives a slower bob, and the Min attribute keeps the divisor
                // above zero. For example, an intensity of 0.2 swings the tile between 0.2 below
                // and 0.2 above its start.
                transform.position = _startPosition + Vector3.up * (Mathf.Sin((Time.time / _floatAnimSpeed) + _floatAnimTimeOffset) * _floatAnimIntensity);
            }
        }

        private void OnMouseDown()
        {
            if (ManagerBase<GameManager>.Instance.CurrentGameState == GameManager.GameState.PlayerTurn)
            {
                if(Content is EnemyCharacter)
                    ManagerBase<UIManager>.Instance.EnemyCardShow(Content as EnemyCharacter);
            }    
        }
        
        private void OnMouseUp()
        {
            _onTileChoose?.Invoke(this);
            ManagerBase<UIManager>.Instance.EnemyCardHide(false);
        }

        private void OnMouseEnter()
        {
            // Hover does nothing unless SetForAction has armed the tile.
            if (!IsActive) return;

            if (_onTileEnter != null)
            {
                // A supplied enter callback replaces the default choose tint.
                _onTileEnter(this);
                return;
            }

            ColorMain = Colors.TILE_CHOOSE;
        }

        private void OnMouseExit()
        {
            // The card is hidden on every exit, even when the tile is not armed.
            ManagerBase<UIManager>.Instance.EnemyCardHide(true);
            
            if (!IsActive) return;
            
            if (_onTileExit != null)
            {
                _onTileExit();
                return;
            }

            ColorMain = _colorMainCurrent;
        }

        public void SetForAction(System.Action<MapTile> onTileChoose, System.Action<MapTile> onTileEnter = null,
            System.Action onTileExit = null)
        {
            _onTileChoose = onTileChoose;
            _onTileEnter = onTileEnter;
            _onTileExit = onTileExit;

            _colorMainCurrent = Colors.TILE_HIGHLIGHT;
            ColorMain = _colorMainCurrent;
        }

        public void Highlight()
        {
            ColorMain = Colors.TILE_ATTACK;
        }

        internal void HighlightSetBlueprint()
        {
            _colorMainCurrent = Colors.TILE_HIGHLIGHT;
            ColorMain = _colorMainCurrent;
        }

        public void HighlightClear()
        {
            ColorMain = _colorMainCurrent;
        }

        public void CleanupAfterAction()
        {
            _onTileChoose = null;

            _colorMainCurrent = _colorMainDefault;
            ColorMain = _colorMainCurrent;
        }

        /// <summary>
        /// The tile drops by the move intensity from its current height over the set duration,
        /// shaped by the curve. The tween is returned so callers can chain on it.
        /// </summary>
        public LTDescr LandAnim()
        {
            return LeanTweenExt.LeanMoveY(transform, transform.position.y - _landAnimMoveIntensity, _landAnimDuration)
                .setEase(_landAnimCurve);
        }

        internal bool TryGetCharacter(out CharacterBase character)
        {
            // The out value is null and the result false both for an empty tile and for one
            // holding a non-character element.
            if (Content is CharacterBase charBase)
            {
                character = charBase;
                return true;
            }

            character = null;
            return false;
        }
    }
}
