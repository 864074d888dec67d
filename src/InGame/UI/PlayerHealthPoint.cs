/*
 * Animates one health point image. Damage switches it to the empty sprite and makes it hop up and
 * bounce back; heal switches it to the full sprite and makes it dip down and ease back. Components
 * are looked up in Start, and the animations need them. Key L replays the damage animation, and
 * key M sets the full sprite directly.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.UI;

namespace Grad.InGame.UI
{
    public class PlayerHealthPoint : MonoBehaviour
    {
        [SerializeField] private Sprite _healthFullSprite;
        [SerializeField] private Sprite _healthEmptySprite;

        private Image _healthPointImage;
        private MMFeedbacks _takeDamageFeedbacks;

        private RectTransform _rectTransformComponent;

        private void Start()
        {
            _healthPointImage = GetComponent<Image>();
            _rectTransformComponent = GetComponent<RectTransform>();

            _takeDamageFeedbacks = GetComponent<MMFeedbacks>();
        }

        public void TakeDamageAnim()
        {
            // The return target is the position captured here, so the hop ends where it started.
            Vector3 pos = _rectTransformComponent.anchoredPosition;

            // The sprite swaps 0.05 seconds in, partway through the 0.15-second rise.
            LeanTween.delayedCall(0.05f, () => _healthPointImage.sprite = _healthEmptySprite);
            _rectTransformComponent.LeanMove(pos + Vector3.up*50, 0.15f).setOnComplete(() =>
            {
                _rectTransformComponent.LeanMove(pos, 0.4f).setEaseOutBounce();
            }).setEaseOutCubic();
        }

        public void HealAnim()
        {
            Vector3 pos = _rectTransformComponent.anchoredPosition;

            LeanTween.delayedCall(0.05f, () => _healthPointImage.sprite = _healthFullSprite);
            _rectTransformComponent.LeanMove(pos + Vector3.down * 50, 0.2f).setOnComplete(() =>
            {
                _rectTransformComponent.LeanMove(pos, 0.48f).setEaseInOutCubic();
            }).setEaseOutCubic();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.L))
            {
                Vector3 pos = _rectTransformComponent.anchoredPosition;

                LeanTween.delayedCall(0.05f, () => _healthPointImage.sprite = _healthEmptySprite);
                _rectTransformComponent.LeanMove(pos + Vector3.up * 50, 0.15f).setOnComplete(() =>
                {
                    _rectTransformComponent.LeanMove(pos, 0.4f).setEaseOutBounce();
                }).setEaseOutCubic();
            }
            if (Input.GetKeyDown(KeyCode.M))
            {
                // Sets the sprite at once, with no motion or delay.
                GetComponent<Image>().sprite = _healthFullSprite;
            }
        }
    }
}
