/*
 * Drives the turn loop. One second after Awake it spawns the player, then cycles TurnAction (enemy
 * spawning), PlayerTurn (player and card hand) and EnemyTurn (each enemy in order) through
 * NextGameState; the player turn ends only when another caller invokes NextGameState. The enemies
 * spawned per round come from a formula that grows with enemy deaths and rounds played: a big wave
 * while fewer enemies than the tolerance are on the map, otherwise an occasional single-enemy
 * small wave. R returns to the menu.
 */
using Cinemachine;
using Grad.InGame.Elements;
using Grad.Util.Enums;
using Grad.Util.Helpers;
using static Grad.Util.Helpers.Static;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Grad.Util
{
	public class GameManager : ManagerBase<GameManager>
	{
		public enum GameState
		{
			PlayerTurn,
			EnemyTurn,
			TurnAction,
		}

		[SerializeField] private LayerMask _inputLayerMask;

		[Header("Difficulty increment")]
		[SerializeField] private float _enemyToleranceIncrement;
		[SerializeField] private float _bigWaveSizeIncrement;
		[SerializeField] private float _smallWaveChanceIncrement;
		[SerializeField, Space] private float _perRoundIncrementFraction;

		[Header("Prefabs")]
		[SerializeField] private PlayerCharacter _playerCharacterPrefab;
		[SerializeField] private EnemyCharacter[] _enemyCharacterPrefabs;

		[SerializeField, Space] private TMP_Text _debugGameStateText;

		public static Camera CameraMain { get; private set; }
		public static CinemachineVirtualCamera CMvcamMain { get; private set; }

		private List<EnemyCharacter> _enemies = new();
		private List<EnemyCharacter> _enemiesToPlay = new();
		private List<EnemyCharacter> _enemiesSkipped = new();

		private GameState _gameState = GameState.PlayerTurn;
		public GameState CurrentGameState => _gameState;
		private int _currentEnemyIndex = 0;
		/// <summary>
		/// Starts at 1 and rises by one per EnemyDie call, scaling every difficulty value.
		/// </summary>
		private int _difficultyIndex = 1;

		private float _enemyTolerance;

		private int _bigWaveSize = 2;
		private bool _forceBigWave = false;

		private float _smallWaveChance = 0.1f;

		// lower chances for same big/small wave
		private int _smallWaveIndex = 0;

		/// <summary>
		/// Incremented at the start of each TurnAction, before the spawn count is computed.
		/// </summary>
		private int _currentRound = 0;

		protected override void Awake()
		{
			base.Awake();

			Invoke(nameof(StartGame), 1f);

			CameraMain = Camera.main;
			CMvcamMain = FindObjectOfType<CinemachineVirtualCamera>();
			// Restricts which layers can trigger mouse events through this camera.
			CameraMain.eventMask = _inputLayerMask;
		}
		private void Start()
		{
			AudioManager.PlaySoundtrack("Soundtrack_Game");
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.R))
			{
				GoToMenu();
			}
		}

		void StartGame()
		{
			var playerCharacter = Instantiate(_playerCharacterPrefab);
			var mapTile = MapManager.Instance.GetMapTileForSpawn(false);
			playerCharacter.Initialize((Vector2Int)mapTile);
			AudioManager.PlaySound("Spawn");

			// The state is set to TurnAction directly, so the NextGameState call that ends this
			// first spawn wraps round to PlayerTurn.
			_gameState = GameState.TurnAction;
			LeanTween.delayedCall(2, () => TurnAction());
		}

		public void NextGameState()
		{
			// Steps through the enum in declaration order and wraps: from TurnAction (2), 3 equals
			// the three values, so it returns to PlayerTurn (0).
			int nextState = (int)_gameState + 1;

			if (nextState >= System.Enum.GetValues(_gameState.GetType()).Length)
				nextState = 0;

			_gameState = (GameState)nextState;

			switch (_gameState)
			{
				case GameState.PlayerTurn:
					PlayerTurn();
					break;

				case GameState.EnemyTurn:
					EnemyTurn();
					break;

				case GameState.TurnAction:
					TurnAction();
					break;
			}
		}

		/// <summary>
		/// Currently, there will be always next turn (is not supposed to be called before every enemy is done playing its turn)
		/// </summary>
		public void NextEnemyTurn()
		{
			// When a pass is exhausted, enemies that called SkipEnemy during it get another pass;
			// the loop ends when none skipped or every one skipped again. Example: three enemies,
			// one skips, so a second pass holds one; if it skips again, 1 equals 1 and play moves
			// to TurnAction.
			if (_currentEnemyIndex >= _enemiesToPlay.Count)
			{
				if (_enemiesSkipped.Count == 0 || _enemiesSkipped.Count == _enemiesToPlay.Count)
				{
					_enemiesToPlay.Clear();
					_enemiesSkipped.Clear();

					NextGameState();
					return;
				}
				else
				{
					_currentEnemyIndex = 0;

					// to play is now enemies which were skipped before
					_enemiesToPlay.Clear();
					_enemiesToPlay.AddRange(_enemiesSkipped);
					_enemiesSkipped.Clear();
				}
			}

			// The index advances before TurnStart, so a TurnStart that calls NextEnemyTurn
			// straight back moves on to the next enemy.
			_currentEnemyIndex++;
			_enemiesToPlay[_currentEnemyIndex-1].TurnStart();
		}

		public void SkipEnemy(EnemyCharacter enemyCharacter)
		{
			_enemiesSkipped.Add(enemyCharacter);
		}

		public void EnemyDie(EnemyCharacter enemy)
		{
			_enemies.Remove(enemy);
			_difficultyIndex++;
		}

		private void PlayerTurn()
		{
			PlayerManager.Instance.PlayerCharacter.TurnStart();
			CardManager.Instance.TurnStart();
		}

		private void EnemyTurn()
		{
			_currentEnemyIndex = 0;
			// With no enemies, NextEnemyTurn finds 0 >= 0 with nothing skipped and moves straight
			// to TurnAction.
			_enemiesToPlay.AddRange(_enemies);

			NextEnemyTurn();
		}

		async private void TurnAction()
		{
			_currentRound++;

			int enemiesToSpawn = GetNumberOfEnemiesToSpawn();

			for (int i = 0; i < enemiesToSpawn; i++)
			{
				var enemyIn = _enemyCharacterPrefabs[Random.Range(0, _enemyCharacterPrefabs.Length)];
				var mapTile = MapManager.Instance.GetMapTileForSpawn(true);
				var enemy = Instantiate(enemyIn);
				enemy.Initialize((Vector2Int)mapTile);
				_enemies.Add(enemy);
				AudioManager.PlaySound("Spawn");

				// Delays come from TaskUtil so GoToMenu can end them at once.
				await TaskUtil.Delay(.2f);
			}

			await TaskUtil.Delay(1f);
			NextGameState();
		}

		public int GetNumberOfEnemiesToSpawn()
		{
			string debugState = "nothing";

			int enemiesToSpawn = 0;

			// how many enemies are tolerated on the map
			float tolerance = GetDifficultyValue(_enemyTolerance, _enemyToleranceIncrement);

			// Big wave
			if (_enemies.Count < tolerance)
			{
				enemiesToSpawn = Mathf.FloorToInt(GetDifficultyValue(_bigWaveSize, _bigWaveSizeIncrement));
				debugState = $"big wave ({enemiesToSpawn})";
				_smallWaveIndex = 0;
				_forceBigWave = false;
			}
			// Small wave
			else
			{
				// At or above tolerance, a forced big wave only blocks small waves; it spawns
				// nothing until the enemy count drops below tolerance.
				if (!_forceBigWave)
				{
					float smallWaveChance = GetDifficultyValue(_smallWaveChance, _smallWaveChanceIncrement);
					float random = Random.value;

					if (random < smallWaveChance)
					{
						enemiesToSpawn = 1;
						debugState = $"small wave";

						_smallWaveIndex++;
						// The streak must exceed a fresh draw of 2, 3 or 4, so forcing begins
						// between the third and fifth small wave since the last big wave.
						if (_smallWaveIndex > Random.Range(2, 5))
						{
							_forceBigWave = true;
						}
					}
				}
			}

			_debugGameStateText.text = 
				$"difficulty index: {_difficultyIndex}\n" +
				$"tolerance: {tolerance}\n" +
				$"Big wave size: {GetDifficultyValue(_bigWaveSize, _bigWaveSizeIncrement)}\n" +
				$"Small wave chance: {_smallWaveChance + _smallWaveChanceIncrement * _difficultyIndex}\n" +
				$"STATE: {debugState}\n" +
				$" small wave index: {_smallWaveIndex} | {(_forceBigWave ? "forcing" : "not forced")}";

			return enemiesToSpawn;
		}

		/// <summary>
		/// Example: initial 2, increment 0.5, difficulty index 3, round 4, fraction 0.25 gives 2 +
		/// 1.5 + 0.5 = 4, which a big wave floors to 4 enemies.
		/// </summary>
		private float GetDifficultyValue(float initialValue, float incrementValue)
			=> initialValue 
			+ incrementValue * _difficultyIndex
			+ incrementValue * _currentRound * _perRoundIncrementFraction;

		public void GoToMenu()
		{
			// Pending delays and tweens are ended and the player's coins added to progress before
			// scene index 0 loads.
			TaskUtil.Cancel();

			LeanTween.cancelAll();
			PlayerManager.Instance.AddCoinsToProgress();
			SceneManager.LoadScene(0);
		}
	}
}
