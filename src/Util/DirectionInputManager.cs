/*
 * Lets the player choose one of four directions around the character with the mouse.
 * GetDirectionInput stores the candidate tile groups, turns on colliders centred at the player's
 * ground position and awaits a completion source. Each frame Update raycasts from the cursor onto
 * those colliders; hovering a new direction highlights its tile group, and two mouse releases on
 * that same direction complete the request with the group and direction. Completing deactivates
 * input, and the awaiting method then clears the stored groups and completion source.
 */
using Grad.Util.Enums;
using Grad.Util.Helpers;
using static Grad.Util.Helpers.Static;
using UnityEngine;
using System.Threading.Tasks;
using System.Collections.Generic;
using Grad.InGame;

namespace Grad.Util
{
	public class DirectionInputManager : ManagerBase<DirectionInputManager>
	{
		[SerializeField] private GameObject _collidersRoot;

		private bool _isActive = false;

		/// <summary>
		/// Indexed by the integer value of BlueprintDirection; a null entry disables that
		/// direction's collider.
		/// </summary>
		private MapTile[][] _directionGroups;
		private bool _isClicked = false;
		private List<MapTile> _previouslyHighlightedTiles = new();
		// No direction yet: whichever direction is hovered first is highlighted.
		private const BlueprintDirection NO_DIRECTION = (BlueprintDirection)(-1);

		private BlueprintDirection _currentDirection = NO_DIRECTION;
		/// <summary>
		/// True from activation until the end of the next active Update, so a mouse release on that
		/// frame is not counted as a click.
		/// </summary>
		private bool _isChooseCardFrame = false;

		public BlueprintDirection CurrentDirection => _currentDirection;

		private TaskCompletionSource<(MapTile[], BlueprintDirection)> _directionTCS;

		private void Start()
		{
			_collidersRoot.SetActive(false);
		}

		private void Update()
		{
			if (_isActive)
			{
				if (Physics.Raycast(UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, 100f, LayerMasks.DIRECTION_INPUT))
				{
					BlueprintDirection hitDirection;

					switch (hit.transform.name)
					{
						case "Right": hitDirection = BlueprintDirection.Right; break;
						case "Up": hitDirection = BlueprintDirection.Up; break;
						case "Left": hitDirection = BlueprintDirection.Left; break;
						case "Down": hitDirection = BlueprintDirection.Down; break;

						default:
							Debug.LogError("CollidersRoot colliders are not setup correctly");
							return;
					}

					// A first hover after activation always counts as a change, because
					// _currentDirection starts at NO_DIRECTION.
					if (_currentDirection != hitDirection)
					{
						// Moving to another direction discards a half-finished click, so both
						// releases must land on one direction.
						_isClicked = false;

						_currentDirection = hitDirection;

						// highlight tiles
						_previouslyHighlightedTiles.ForEach(tile => tile.HighlightClear());
						_previouslyHighlightedTiles.Clear();

						// Null groups have their collider disabled in SetActive, so they cannot be
						// hovered here.
						foreach (MapTile tileOut in _directionGroups[(int)_currentDirection])
							tileOut.Highlight();

						_previouslyHighlightedTiles.AddRange(_directionGroups[(int)_currentDirection]);
					}
					else
					{
						if (Input.GetMouseButtonUp(0) && !_isChooseCardFrame)
						{
							// The first release arms _isClicked; only a second release on the same
							// direction completes the request.
							if (_isClicked)
							{
								// finish selection
								_directionTCS.SetResult((_directionGroups[(int)_currentDirection], _currentDirection));
								SetActive(false);
							}
							else
							{
								_isClicked = true;
							}
						}
					}
				}
				// Reached on a miss or a known collider, but skipped when an unknown collider name
				// returns early.
				_isChooseCardFrame = false;
			}
		}

		public async Task<(MapTile[], BlueprintDirection)> GetDirectionInput(MapTile[][] directionGroups)
		{
			_directionGroups = directionGroups;
			_directionTCS = new();
			SetActive(true);
			var tuple = await _directionTCS.Task;
			_directionGroups = null;
			_directionTCS = null;
			return tuple;
		}

		private void SetActive(bool value)
		{
			_isActive = value;
			_collidersRoot.SetActive(value);

			if (value)
			{
				var playerPosition = PlayerManager.Instance.PlayerCharacter.transform.position;
				playerPosition.y = 0;
				_collidersRoot.transform.position = playerPosition;

				// Child order under the colliders root must match group indices, e.g. child 2
				// toggles with _directionGroups[2].
				for (int i = 0; i < _directionGroups.Length; i++)
					_collidersRoot.transform.GetChild(i).gameObject.SetActive(_directionGroups[i] != null);

				_isChooseCardFrame = true;
			}
			else
			{
				// Resetting the direction makes the next activation treat its first hover as new,
				// so highlighting runs again.
				_isClicked = false;
				_currentDirection = NO_DIRECTION;
			}
		}
	}
}
