/*
 * Spawns one health point object per hit point under this transform and lays them out in a row.
 * Each damage call then hides the last visible point and lays the row out again.
 */
using AutoLayout3D;
using UnityEngine;

namespace Grad.InGame.Other
{
    public class EnemyHealthBar : MonoBehaviour
    {
        [SerializeField] private EnemyHealthPoint _enemyHealthPointPrefab;

        [Space]
        [SerializeField] private XAxisLayoutGroup3D _layoutGroup3D;

        private int _currentHealth;

        private EnemyHealthPoint[] _healthPointObjects;

        public void Initialize(int maxHealth)
        {
            _currentHealth = maxHealth;
            _healthPointObjects = new EnemyHealthPoint[maxHealth];
            for (int i = 0; i < maxHealth; i++)
            {
                _healthPointObjects[i] = Instantiate(_enemyHealthPointPrefab, transform);
            }
            
            _layoutGroup3D.UpdateLayout();
        }

        public void TakeDamage()
        {
            _currentHealth--;
            // Precondition: call at most maxHealth times after Initialize; starting from 3,
            // successive hits hide indices 2, 1 and then 0.
            _healthPointObjects[_currentHealth].gameObject.SetActive(false);
            _layoutGroup3D.UpdateLayout();
        }
    }
}
