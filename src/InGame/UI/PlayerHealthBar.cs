/*
 * Plays animations on the child health points, and the last child is the first to lose health.
 * Pressing J plays one damage, and pressing K restores every point with its heal animation.
 */
using UnityEngine;

namespace Grad.InGame.UI
{
    public class PlayerHealthBar : MonoBehaviour
    {
        [SerializeField] private PlayerHealthPoint _playerHealthPointPrefab;

        private PlayerHealthPoint[] _healthPoints;

        private int _currentHealthPointIndex;

        private void Start()
        {
            int childCount = transform.childCount;
            // Starts past the end, so the first damage decrements the index to the last child.
            _currentHealthPointIndex = childCount;
            _healthPoints = new PlayerHealthPoint[childCount];

            for (int i = 0; i < childCount; i++)
            {
                _healthPoints[i] = transform.GetChild(i).GetComponent<PlayerHealthPoint>();
            }
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.J))
            {
                TakeDamageAnim();
            }
            if(Input.GetKeyDown(KeyCode.K))
            {
                // Resetting to the full count lets the next damage start from the last child
                // again.
                _currentHealthPointIndex = _healthPoints.Length;
                foreach(PlayerHealthPoint healthPoint in _healthPoints)
                {
                    healthPoint.HealAnim();
                }
            }
        }

        public void TakeDamageAnim()
        {
            // Once every point has been emptied, further calls are ignored.
            if (_currentHealthPointIndex <= 0)
                return;

            _currentHealthPointIndex--;
            _healthPoints[_currentHealthPointIndex].TakeDamageAnim();
        }
    }
}
