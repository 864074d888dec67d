/*
 * Shows a panel with an enemy's name, move range and health as icons, plus its attack card. Show
 * fills the panel and, after a delay, grows it from the enemy's screen position to a fixed spot;
 * Hide shrinks it back. Show only acts while the panel is hidden, and a non-definitive Hide only
 * interrupts a show that hasn't finished.
 */
using Grad.InGame.Elements;
using Grad.Util;
using Grad.Util.Helpers;
using TMPro;
using UnityEngine;

namespace Grad.InGame.UI
{
    [SelectionBase]
    public class EnemyInfoUI : MonoBehaviour
    {
        [SerializeField] private float _leanDuration = 0.25f;

        [SerializeField] private float _scale = 1.2f;
        [SerializeField] private float _offset = 50f;
        [SerializeField] private float _startShowDelay = 1f;

        [Space] [SerializeField] private TMP_Text _enemyNameTitleText;

        [SerializeField] private CardVisualUI _enemyCardPreview;

        [Space] [SerializeField] private RectTransform _moveRangeIconsRoot;

        [SerializeField] private RectTransform _healthIconsRoot;

        [Space] [SerializeField] private Sprite _healthFullIconSprite;

        [SerializeField] private Sprite _healthEmptyIconSprite;

        private UnityEngine.UI.Image[] _moveRangeIcons;
        private UnityEngine.UI.Image[] _healthIcons;

        private Vector2 _lastEnemyPosition;
        private Vector2 _showPosition;

        private bool _isHidden = true;
        private bool _showingFinished;

        private void Start()
        {
            gameObject.SetActive(true);

            // The fixed show spot is where the world origin lands on screen, measured once at
            // start.
            _showPosition = GameManager.CameraMain.WorldToScreenPoint(Vector3.zero);

            // Starts at zero scale, so nothing is visible until Show grows the panel.
            transform.localScale = Vector3.zero;

            CollectIcons(_moveRangeIconsRoot, ref _moveRangeIcons);
            CollectIcons(_healthIconsRoot, ref _healthIcons);
        }

        public void Show(EnemyCharacter enemyCharacter)
        {
            if (!ManagerBase<UIManager>.Instance.CanShowEnemyInfo)
                return;

            if (!_isHidden)
                return;

            UpdateInfo(enemyCharacter);

            _isHidden = false;

            // Kept so that Hide can shrink the panel back toward the enemy it came from.
            _lastEnemyPosition = GameManager.CameraMain.WorldToScreenPoint(enemyCharacter.CenterPoint);

            transform.position = _lastEnemyPosition;

            transform.LeanScale(Vector3.one * _scale, _leanDuration).setDelay(_startShowDelay).setEaseInOutCubic();
            // Only a completed move sets this flag, and from then on it shields the panel from
            // non-definitive hides.
            transform.LeanMove(_showPosition, _leanDuration).setDelay(_startShowDelay).setEaseInOutCubic().setOnComplete((() =>
            {
                _showingFinished = true;
            }));
        }

        public void Hide(bool isDefinitive)
        {
            if (!isDefinitive)
            {
                // A non-definitive hide cancels a show that is still in its delay or tween, but
                // leaves a fully shown panel up.
                if (_isHidden || _showingFinished)
                    return;
            }

            _showingFinished = false;

            if (LeanTween.isTweening(gameObject))
            {
                // Stops any pending show tweens so they can't override the hide tweens.
                LeanTween.cancel(gameObject);
            }

            transform.LeanScale(Vector3.zero, _leanDuration).setEaseInCubic();
            transform.LeanMove(_lastEnemyPosition, _leanDuration).setEaseInCubic();

            _isHidden = true;
        }

        private void UpdateInfo(EnemyCharacter enemyCharacter)
        {
            _enemyNameTitleText.text = enemyCharacter.EnemyName;

            for (int i = 0; i < _moveRangeIcons.Length; i++)
            {
                // Shows only the first MoveRange icons, such as 2 out of 4.
                _moveRangeIcons[i].gameObject.SetActive(i < enemyCharacter.MoveRange);
            }

            for (int i = 0; i < _healthIcons.Length; i++)
            {
                // With MaxHealth 3, CurrentHealth 2 and five icons, icons 0 and 1 are full, 2 is
                // empty, and 3 and 4 are hidden.
                if (enemyCharacter.MaxHealth <= i)
                {
                    _healthIcons[i].gameObject.SetActive(false);
                }
                else
                {
                    _healthIcons[i].gameObject.SetActive(true);
                    _healthIcons[i].sprite = enemyCharacter.CurrentHealth > i
                        ? _healthFullIconSprite
                        : _healthEmptyIconSprite;
                }
            }

            _enemyCardPreview.SetCard(enemyCharacter.AttackCard);
        }

        internal static void CollectIcons(RectTransform root, ref UnityEngine.UI.Image[] icons)
        {
            // One slot per child, in child order, each holding that child's Image.
            icons = new UnityEngine.UI.Image[root.childCount];
            for (int i = 0; i < root.childCount; i++)
            {
                icons[i] = root.GetChild(i).GetComponent<UnityEngine.UI.Image>();
            }
        }
    }
}
