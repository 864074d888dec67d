/*
 * A decorative menu character that walks across one full row of the map. WalkAnim adds the given
 * model as a child and collects every tile of row y, reversing the order half the time. It then
 * starts on the first tile, walks all of them with movement sounds muted and destroys itself one
 * second after arriving. Its gameplay overrides do nothing, including Start, so the base health
 * and style setup is skipped.
 */
using Grad.InGame.Elements;
using Grad.Util;

using System.Linq;
using System.Threading.Tasks;

using UnityEngine;

namespace Grad.InGame.Menu
{
    public class MenuCharacter : CharacterBase
    {
        [Header("Menu character")]
        [SerializeField] protected Vector2Int _targetMapPositon;


        public async Task WalkAnim(int y, GameObject character)
        {
            Instantiate(character, transform);

            MapTile[] mapTiles = new MapTile[MapManager.Instance.MapWidth];

            for (int x = 0; x < mapTiles.Length; x++)
            {
                mapTiles[x] = MapManager.Instance.GetMapTile(new Vector2Int(x, y));
            }

            mapTiles = Random.value > 0.5f ? mapTiles.Reverse().ToArray() : mapTiles;

            CurrentMapTile = mapTiles[0];
            transform.position = mapTiles[0].transform.position;

            _moveStyle.IsMuted = true;

            await _moveStyle.MoveAsync(this, mapTiles);

            Destroy(gameObject, 1f);
        }

        // empty overrides so the character won't do weird stuff
        protected override void Start()
        { }
        public override void OnTakeDamage()
        { }
        public override void TurnEnd()
        { }
        public override void TurnStart()
        { }
        protected override Task DieAsync()
        { return null; }
    }
}
