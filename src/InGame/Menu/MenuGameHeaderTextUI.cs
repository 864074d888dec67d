/*
 * Bobs a UI element vertically around the anchored position recorded in Start, using a sine of
 * time. For example, intensity 10 moves it between 10 units below and 10 units above that
 * position.
 */
using UnityEngine;
namespace Grad.InGame.Menu
{
    public class MenuGameHeaderTextUI : MonoBehaviour
    {
        [SerializeField] private float _floatIntensity;
        [SerializeField] private float _floatSpeed;

        [Space]
        [SerializeField] private RectTransform _rectTransformComponent;

        private Vector2 _startPosition;

        private void Start()
        {
            _startPosition = _rectTransformComponent.anchoredPosition;
        }

        private void Update()
        {
            Vector2 offset = Vector2.up * (Mathf.Sin(Time.time * _floatSpeed) * _floatIntensity);
            _rectTransformComponent.anchoredPosition = _startPosition + offset;
        }
    }
}
