/*
 * Runs a climbing game where the player taps nodes to make a character jump up a randomly built
 * tree, while a second character climbs its own tree on a timer. InitGame builds both trees with
 * GetRandomBranches and GenerateWorld, derives the time limit from path length and difficulty, and
 * hooks the landing callbacks. The loop is NodeTapped sending the character to the next point,
 * CharacterLanded advancing currentJumpHeight, and SetCharacterJumpHeight revealing the next node
 * or calling GameSucceeded past the last one. The camera eases towards cameraTargetHeight, which
 * NodeTapped raises whenever the next point would sit above the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BELMEZA.Minigame
{
	public class MinigameOutdoorsClimbing : MiniGame
	{
		[SerializeField] Transform spawnRoot;

		[Header("Forground Tree")]
		[SerializeField] ClimbingCharacter character;
		[SerializeField] float characterSpeed = 25;
		[SerializeField] BELMEZA.Utility.ScaledFloat warmupTime;
		[SerializeField] BELMEZA.Utility.ScaledFloat timeBufferPerBranch;
		[SerializeField] float heightBetweenBranches;
		[SerializeField] float spawnX;
		[SerializeField] float nodeHeightOffset;
		[SerializeField] float cameraMoveSpeed;
		[SerializeField] float cameraHeightIncrement;

		[Header("Monkey Tree")]
		[SerializeField] ClimbingCharacter monkeyCharacter;
		[SerializeField] float monkeyWarmup;
		[SerializeField] float monkeyDelay;
		[SerializeField] float monkeyHeightBetweenBranches;
		[SerializeField] float monkeySpawnX;
		[SerializeField] float monkeyNodeHeightOffset;

		[Header("Prefabs")]
		[SerializeField] ClimbingBranch[] branchPrefabs;
		[SerializeField] ClimbingBranch[] monkeyBranchPrefabs;
		[SerializeField] ClimbingIndicator climbingIndicatorPrefab;

		[SerializeField] TouchCamera touchCamera;
		List<Vector3> monkeyTargetPoints;
		List<Vector3> targetPoints;
		List<ClimbingIndicator> nodes;
		/// <summary>
		/// Starts at -1 so the first SetMonkeyJumpHeight(0) sends the monkey from its start point 0
		/// to point 1.
		/// </summary>
		int monkeyJumpHeight = -1;
		float totalTime;
		float totalDistance;
		uint jumpCount;
		float outroJumpDelay;
		float cameraTargetHeight;
		int currentJumpHeight;
		float timeOfMonkeyJump;

		Vector3 initialCameraPos = Vector3.zero;

		protected override void InitGame ()
		{
			base.InitGame ();

			int min = 5;
			int max = 7;
			// Five jumps plus one per two difficulty levels, capped at seven: difficulty 3 gives 5
			// + 1 = 6, difficulty 6 gives 8, which is clamped to 7.
			int jumps = min + Mathf.FloorToInt(GameStateManager.Instance.Difficulty * 0.5f);
			jumpCount = (uint)Mathf.Min (jumps, max);
			ClimbingBranch[] branches = new ClimbingBranch[0];
			GetRandomBranches (ref branches, jumpCount, branchPrefabs);
			GenerateWorld(branches, heightBetweenBranches, spawnX, true, nodeHeightOffset, out targetPoints, out nodes);
			// Must be read here, because the monkey's GenerateWorld call below resets
			// totalDistance to the monkey path's length.
			float distance = totalDistance;

			ClimbingBranch[] monkeyBranches = new ClimbingBranch[0];
			GetRandomBranches(ref monkeyBranches, jumpCount + 2, monkeyBranchPrefabs);
			List<ClimbingIndicator> monkeyNodes;
			GenerateWorld(monkeyBranches, monkeyHeightBetweenBranches, monkeySpawnX, false, monkeyNodeHeightOffset, out monkeyTargetPoints, out monkeyNodes);

			timeBufferPerBranch.UpdateScaling(GameStateManager.Instance.Difficulty);
			warmupTime.UpdateScaling(GameStateManager.Instance.Difficulty);
			// Travel time is floored to whole seconds: a 130-unit path at speed 25 gives 5.2, so
			// 5. The buffer adds one slot per jump between branches; jumpCount is at least 5, so
			// the unsigned subtraction cannot wrap.
			float moveTime = Mathf.Floor(distance / characterSpeed);
			float bufferTime = timeBufferPerBranch.CurrentVal * (jumpCount - 1u);
			totalTime = moveTime + bufferTime + warmupTime.CurrentVal;

			// Both characters start on point 0, and every jump targets the index one above the
			// current height.
			character.transform.position = targetPoints[0];
			character.OnCharacterLandedDelegate += CharacterLanded;
			character.Init (this, characterSpeed, spawnX);

			monkeyCharacter.transform.position = monkeyTargetPoints[0];
			monkeyCharacter.OnCharacterLandedDelegate += MonkeyLanded;
			monkeyCharacter.Init(this, characterSpeed, monkeySpawnX);
			timeOfMonkeyJump = Time.fixedTime + monkeyWarmup;
			cameraTargetHeight = touchCamera.transform.position.y;

			// Reveals nodes[1], the first tappable node; nodes[0] stays hidden because the
			// character already stands there.
			SetCharacterJumpHeight (0);
			// Stored so both outros can put the camera back after it has followed the climb.
			initialCameraPos = touchCamera.transform.position;
		}

		/// <summary>
		/// Stacks one instance per prefab upward from y = 0 at _spawnX, records each landing point,
		/// and optionally spawns a hidden indicator per point. It also overwrites totalDistance
		/// with the summed distance between consecutive points.
		/// </summary>
		void GenerateWorld(ClimbingBranch[] _branches, float _heightBetweenBanches, float _spawnX, bool _spawnNodes, float _nodeHeightOffset, out List<Vector3> _outPoints, out List<ClimbingIndicator> _outIndicators)
		{
			_outPoints = new List<Vector3>();
			_outIndicators = new List<ClimbingIndicator>();

			totalDistance = 0;
			Vector3 lastPoint = Vector3.zero;
			bool alwaysOnRight = ExtensionMethods.RandomBool();
			// The list holds one true and three false. It is reshuffled every third branch and
			// read at i % 3, so each group of three branches has at most one true.
			List<bool> alwaysOnRightList = new List<bool>(){true, false, false, false};
			alwaysOnRightList.RandomizeList();

			for (int i = 0; i < _branches.Length; i++) 
			{
				if (i % 3 == 0) 
				{
					alwaysOnRightList.RandomizeList ();
				}
				ClimbingBranch branch = Instantiate (_branches[i], new Vector3 (_spawnX, _heightBetweenBanches * (i)), Quaternion.identity, spawnRoot);

				bool alwaysRight = alwaysOnRightList [(i % 3)];
				// A false entry mirrors the branch when the flag is set and then flips the flag,
				// so consecutive false entries alternate sides. A true entry leaves the flag
				// alone, so that branch lands on the same side as the one before it.
				if (!alwaysRight) 
				{
					if (alwaysOnRight) 
					{
						branch.transform.localScale = new Vector3 (-branch.transform.localScale.x, branch.transform.localScale.y, branch.transform.localScale.z);
					}
					alwaysOnRight = !alwaysOnRight;
				} 
				else 
				{
					if (!alwaysOnRight) 
					{
						branch.transform.localScale = new Vector3 (-branch.transform.localScale.x, branch.transform.localScale.y, branch.transform.localScale.z);
					}
				}

				_outPoints.Add (branch.GetTargetLocation () + new Vector3 (0, _nodeHeightOffset, 0));
				// Only the player's tree gets indicators; the monkey's indicator list stays empty.
				if (_spawnNodes) {
					// Indicators share the index of their target point, which NodeTapped and
					// SetCharacterJumpHeight rely on.
					ClimbingIndicator indicator = GameObject.Instantiate (climbingIndicatorPrefab, _outPoints [i], Quaternion.identity, spawnRoot);
					indicator.Hide ();
					indicator.OnClickedDelegate += NodeTapped;
					indicator.touchCamera = touchCamera;

					_outIndicators.Add (indicator);
				}

				// Seeds lastPoint on the first branch so the first step adds zero distance.
				if (lastPoint == Vector3.zero)
					lastPoint = _outPoints [i];
				totalDistance += Vector3.Distance (lastPoint, _outPoints[i]);
				lastPoint = _outPoints [i];
			}
		}

		protected override void Update() 
		{
			base.Update ();
			// Once the 0.15 s set by GameSucceeded has passed, this keeps aiming the character
			// above the camera's current height by cameraHeightIncrement.
			if (state == MinigameStates.PostGameDelay && Time.fixedTime > outroJumpDelay) 
			{
				character.SetTargetLocation (new Vector3 (spawnX, touchCamera.transform.position.y + cameraHeightIncrement, character.transform.position.z));
			}
		}

		public override void UpdateGamePlay ()
		{
			base.UpdateGamePlay ();

			// if camera out of place
			Vector3 targetCameraLocation = new Vector3(touchCamera.transform.position.x, cameraTargetHeight, touchCamera.transform.position.z);
			// The camera moves only while more than 0.3 units from its target, at cameraMoveSpeed
			// units per second.
			if (Vector3.Distance(touchCamera.transform.position, targetCameraLocation) > 0.3f)
			{
				touchCamera.transform.position = Vector3.MoveTowards(touchCamera.transform.position, targetCameraLocation, cameraMoveSpeed * Time.deltaTime);
			}

			// The monkey jumps only when its scheduled time has passed and it has finished its
			// previous move; MonkeyLanded sets the next time.
			if (Time.fixedTime > timeOfMonkeyJump && monkeyCharacter.ClimbingState == ClimbingCharacter.ClimingState.Idle) 
			{
				SetMonkeyJumpHeight (monkeyJumpHeight + 1);
			}
		}

		void NodeTapped()
		{
			Vector3 nextLocation = targetPoints [currentJumpHeight + 1];
			character.SetTargetLocation (nextLocation);

			// Builds the visible area of the orthographic camera, shrunk by 10 units vertically.
			// With orthographicSize 8 the view is 16 high, the box 6, so its top is 3 units above
			// the camera centre.
			float screenAspect = (float)Screen.width / Screen.height;
			float cameraHeight = touchCamera.GetComponent<Camera> ().orthographicSize * 2.0f;
			Bounds bounds = new Bounds(touchCamera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight - 10, 0));
			if (nextLocation.y > bounds.max.y) 
			{
				cameraTargetHeight += cameraHeightIncrement;
			}
		}

		void SetCharacterJumpHeight(int _height)
		{
			currentJumpHeight = _height;
			// If a node exists above the new height it is shown. Otherwise the character is on the
			// last point, and success is only reported while still in play.
			if(nodes.IsValidIndex(currentJumpHeight + 1))
				nodes[currentJumpHeight + 1].Show();
			else if(state == MinigameStates.InPlay)
				GameSucceeded();
		}

		void SetMonkeyJumpHeight(int _height)
		{
			monkeyJumpHeight = _height;
			// Past the last point the monkey is given no target and stays where it is.
			if (monkeyTargetPoints.IsValidIndex(monkeyJumpHeight + 1))
				monkeyCharacter.SetTargetLocation(monkeyTargetPoints[monkeyJumpHeight + 1]);
		}

		public override float GetGameTime ()
		{
			return totalTime;
		}

		/// <summary>
		/// Picks prefabs at random with repeats allowed; the passed-in array is replaced by a new
		/// one of length _number.
		/// </summary>
		void GetRandomBranches(ref ClimbingBranch[] _outBranches, uint _number, ClimbingBranch[] _fromPrefabs)
		{
			_outBranches = new ClimbingBranch[_number];
			for(uint i = 0; i < _number; ++i)
			{
				_outBranches[i] = _fromPrefabs.GetRandomInArray ();
			}
		}

		public void CharacterLanded()
		{
			SetCharacterJumpHeight (currentJumpHeight + 1);
		}

		public void MonkeyLanded()
		{
			// The next jump waits monkeyDelay plus up to 0.7 s extra.
			timeOfMonkeyJump = Time.fixedTime + monkeyDelay + UnityEngine.Random.Range(0f, 0.7f); // the random adds a little less predictability
		}

		protected override void ShowOutroDefeat ()
		{
			base.ShowOutroDefeat ();
			touchCamera.transform.position = initialCameraPos;
		}

		protected override void ShowOutroVictory ()
		{
			base.ShowOutroVictory ();
			touchCamera.transform.position = initialCameraPos;
		}

		protected override void GameSucceeded ()
		{
			base.GameSucceeded ();
			outroJumpDelay = Time.fixedTime + 0.15f;
		}

		protected override void GameFailed ()
		{
			// PostGameTime is set to zero before, not after, the base failure handling runs.
			PostGameTime = 0;
			base.GameFailed ();
		}
	}
}
