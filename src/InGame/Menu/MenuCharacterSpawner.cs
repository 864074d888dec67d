/*
 * Spawns walking menu characters at random intervals, using only free map rows. Each spawn picks a
 * random free row and a random model, and the row stays out of the free list until that walk
 * completes. The next spawn time is drawn from _characterSpawnTimeRange whether or not a row was
 * free.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Grad.InGame.Menu
{
    using Util;
    public class MenuCharacterSpawner : MonoBehaviour
    {
        [SerializeField] private Vector2 _characterSpawnTimeRange;

        [Space]
        [SerializeField] private MenuCharacter _menuCharacterPrefab;

        [SerializeField] private GameObject[] _characterPrefabs;

        private List<int> _freeRows;

        private float _characterSpawnTimer;

        private void Start()
        {
            int mapWidth = MapManager.Instance.MapWidth;
            _freeRows = new List<int>(mapWidth);

            // Rows start at 1, so row 0 never gets a walker.
            for (int i = 1; i < mapWidth; i++)
            {
                _freeRows.Add(i);
            }
        }

        private void Update()
        {
            if (_characterSpawnTimer < Time.time)
            {
                if (_freeRows.Count != 0)
                {
                    // The integer Random.Range excludes its maximum, so the index always falls
                    // within the list.
                    int row = _freeRows[Random.Range(0, _freeRows.Count)];
                    GameObject character = _characterPrefabs[Random.Range(0, _characterPrefabs.Length)];

                    MenuCharacter menuCharacter = Instantiate(_menuCharacterPrefab);

                    _freeRows.Remove(row);

                    menuCharacter.WalkAnim(row, character).GetAwaiter().OnCompleted(() =>
                    {
                        int r = row;
                        _freeRows.Add(r);
                    });
                }

                _characterSpawnTimer = Time.time + Random.Range(_characterSpawnTimeRange.x, _characterSpawnTimeRange.y);
            }
        }
    }
}
