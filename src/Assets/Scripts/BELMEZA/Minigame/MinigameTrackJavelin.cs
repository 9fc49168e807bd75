/*
 * Runs a javelin-dodging minigame on a pseudo-depth field, where Rescale sets size from height and
 * draw order follows size. After a warmup, a shadow is spawned at the player's position, and only
 * one is live at a time. When it reaches its maximum, OnShadowMaxed removes it. If the player is
 * still within killDist the game fails; otherwise a javelin drops there and the next shadow is
 * scheduled. Holding the mouse moves the player toward the touched point and rescales it by
 * height. Surviving until time runs out is a win.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
	public class MinigameTrackJavelin : MiniGame
	{
		[SerializeField, Header("Track Javelin")]
		private TouchCamera touchCam;

		[SerializeField]
		private Transform spawnTransform;

		[SerializeField]
		private Javelin javelinPrefab;

		[SerializeField]
		private JavelinShadow javelinShadowPrefab;

		[SerializeField]
		private Utility.ScaledFloat shadowInterval;

		[SerializeField]
		private Utility.ScaledFloat shadowHoldTime;

	    [SerializeField]
		private Utility.ScaledFloat  timeBetweenSpawns;

		[SerializeField]
		private Utility.ScaledFloat warmupTime;

		[SerializeField]
		private float minScaleFactor;
		[SerializeField]
		private float maxScaleFactor;

		[SerializeField]
		private float minY;

		[SerializeField]
		private float maxY;

		[SerializeField, Header("Player")]
		private Animator characterAnim;

		[SerializeField]
		private float killDist;

		[SerializeField]
		private float playerMoveSpeed;

		private Vector3 playerTarget = Vector3.zero;

		SVGImporter.SVGRenderer[] playerRenderers;

		private int spawnCount;
		private int numSpawned;
		private Transform playerTrans;

		private float timeOfNextSpawn;

		private bool isSpawning;

		protected override void InitGame()
		{
			base.InitGame();

			playerTrans = characterAnim.transform;

			// The initial scale comes from the starting height, so the player fits the depth field
			// before moving.
			playerTrans.localScale = Vector3.one * Rescale(1f, playerTrans.position);
			playerRenderers = playerTrans.GetComponentsInChildren<SVGImporter.SVGRenderer>();

			shadowInterval.UpdateScaling(GameStateManager.Instance.Difficulty);
			shadowHoldTime.UpdateScaling(GameStateManager.Instance.Difficulty);
			timeBetweenSpawns.UpdateScaling(GameStateManager.Instance.Difficulty);
			warmupTime.UpdateScaling(GameStateManager.Instance.Difficulty);

			// Two spawns plus one per two difficulty levels, capped at four.
			spawnCount = (int)Mathf.Min(2 + Mathf.Floor( GameStateManager.Instance.Difficulty * 0.5f ), 4);
		}

		public override float GetGameTime()
		{
			// Warmup, then each spawn's shadow interval and hold, the gaps between spawns, and
			// half a second of slack. E.g. warmup 1, interval 1, hold 0.5, gap 0.5 and three
			// spawns give 1 + 4.5 + 1 + 0.5 = 7 s.
			return warmupTime.CurrentVal + (shadowInterval.CurrentVal + shadowHoldTime.CurrentVal) * spawnCount + timeBetweenSpawns.CurrentVal*(spawnCount-1) + 0.5f;
		}

		protected override void StartGame()
		{
			base.StartGame();

			timeOfNextSpawn = Time.fixedTime + warmupTime.CurrentVal;
		}

        protected override void Update()
        {
            base.Update();

             // Relies on InitGame having filled playerRenderers.
             foreach(SVGImporter.SVGRenderer renderer in playerRenderers)
           {
               // Sorting order follows scale, e.g. scale 1.2 gives 120, so larger sprites draw on
               // top.
               renderer.sortingOrder = (int)(playerTrans.localScale.x * 100);
           }
        }

		public override void UpdateGamePlay()
		{
			base.UpdateGamePlay();

			// isSpawning blocks a new shadow until the current one has turned into a javelin.
			if( Time.fixedTime > timeOfNextSpawn && !isSpawning && numSpawned < spawnCount)
			{
				SpawnShadow(playerTrans.position);
				numSpawned++;
			}

			if( Input.GetMouseButton(0) && !ExtensionMethods.IsOverUI() )
			{
                playerTarget = touchCam.Get3DPos(Input.mousePosition);
                playerTarget.z = playerTrans.position.z;
			}

			// Vector3.zero stands for no target yet, so the player stays put until the first
			// press.
			if( playerTarget != Vector3.zero )
			{
				playerTrans.position = Vector3.MoveTowards(playerTrans.position, playerTarget, playerMoveSpeed * Time.deltaTime );
				playerTrans.localScale = Vector3.one * Rescale(1f, playerTrans.position);
			}
		}

		private void SpawnShadow(Vector3 _pos)
		{
			isSpawning = true;

			JavelinShadow shadow = Instantiate(javelinShadowPrefab, _pos, Quaternion.identity, spawnTransform);
			shadow.Init( this, shadowInterval.CurrentVal, shadowHoldTime.CurrentVal,  Rescale(0.4f, _pos));
		}

		public void OnShadowMaxed(JavelinShadow _shadow)
		{
       		Vector3 spawnPos = _shadow.transform.position;
			Destroy(_shadow.gameObject);

			// Measured against the shadow's spot, which was the player's position when the shadow
			// spawned.
			if( Vector3.Distance(playerTrans.position, spawnPos) <= killDist )
			{
				GameFailed();
				return;
			}
	
			SpawnJavelin(spawnPos);
		}

		// player pos, spawn javelins
		private void SpawnJavelin(Vector3 _pos)
		{
			isSpawning = false;

			Javelin javelin = Instantiate(javelinPrefab, _pos, Quaternion.identity, spawnTransform);
			javelin.Init(_pos, Rescale(1f, _pos));

			// The next shadow is timed from the javelin drop, not from the previous shadow.
			timeOfNextSpawn = Time.fixedTime + timeBetweenSpawns.CurrentVal;
		}

		private float Rescale(float _defaultScale, Vector3 _inPos)
		{
			// The arguments to InverseLerp are reversed, so y at maxY gives minScaleFactor and y
			// at minY gives maxScaleFactor. E.g. minY -3, maxY 3, y 0 and factors 0.5 and 1.5 give
			// 1.
			float zeroToOne = Mathf.InverseLerp(maxY, minY, _inPos.y); // 0 is min scale and 1 is max

			return _defaultScale * Mathf.Lerp(minScaleFactor, maxScaleFactor, zeroToOne);
		}

		protected override void ShowOutroDefeat()
		{
			characterAnim.SetTrigger("Failed");
		}

		protected override void ShowOutroVictory()
		{
			characterAnim.SetTrigger("Success");
		}

		protected override bool TimeUpWasGameWon()
		{
			return true;
		}

		public override int GetScore()
		{
			return bIsVictory ? GetDefaultScore() : 0;
		}
	}
}
