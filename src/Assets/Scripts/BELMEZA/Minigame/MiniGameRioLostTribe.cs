/*
 * Runs a trace-the-path minigame. InitGame picks one of several routes from the difficulty plus a
 * random offset, shows that route's intro path, and takes the destination collider with the same
 * index as the target. Each frame, UpdateGamePlay either waits for a press on the start collider
 * or continues the drag. While the button is held, touching the target wins. Staying on the path
 * polygon, or on the start collider, lays rotated line segments. Leaving both fails the game.
 * Releasing the button, or moving over UI, recycles all segments, and the player must press on the
 * start collider again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{

    public class MiniGameRioLostTribe : MiniGame
    {
		[Header("Lost Tribe - Hierarchy")] [SerializeField] private GameObject[] introPaths;
		[SerializeField] private GameObject startPosCollider;
		[SerializeField] private GameObject[] destPosColliders;
		[SerializeField] private PolygonCollider2D mainPathCollider;
		[SerializeField] private TouchCamera touchCamera;
		[SerializeField] private Transform segmentsParentContainer;
		
		[Header("Lost Tribe - Prefabs")] [SerializeField] private GameObject lineSegmentPrefab;


		[Header("Lost Tribe - Gameplay Tuning")] [SerializeField] private float segmentLength = 0.25f;
		/// <summary>
		/// These values index introPaths and destPosColliders. InitGame reads one entry chosen by
		/// the difficulty plus a random 0 or 1.
		/// </summary>
		[SerializeField] private int[] endPointsByDifficulty = { 2, 3, 0, 4, 1};

        GameObject targetDestPos;
            
        List<GameObject> spawnedLineSegments = new List<GameObject>();
		/// <summary>
		/// A pool of segment objects. Segments are taken from it while drawing and returned to it
		/// on release.
		/// </summary>
		RecycleStack recycledLineSegments = new RecycleStack();
		/// <summary>
		/// The squared length is compared with sqrMagnitude, which avoids a square root every
		/// frame.
		/// </summary>
		float segmentLengthSqr;

        bool isTouchedDown = false;
		/// <summary>
		/// This is where the next segment begins. It is set from the first hit on the start
		/// collider, then moved to the end of each placed segment.
		/// </summary>
		Vector3 lastSegmentEndPos;

        protected override void InitGame()
        {
            base.InitGame();

            this.segmentLengthSqr = this.segmentLength * this.segmentLength;
            // For example, difficulty 2.5 clamps to 1.5, which casts to 1. Adding Random.Range(0,
            // 2), which is 0 or 1, reads entry 1 or 2, so with the default table the route is 3 or
            // 0.
            int targetPathIdx = this.endPointsByDifficulty[ (int) (Mathf.Clamp(GameStateManager.Instance.Difficulty - 1.0f, 0.0f, 2.0f)) + 
                                                           Random.Range(0, 2)];
            for (int idx = 0; idx < this.introPaths.Length; idx++)
            {
                this.introPaths[idx].SetActive(idx == targetPathIdx);
            }
            // Both arrays share the route index, so destPosColliders must have an entry for every
            // value in endPointsByDifficulty.
            this.targetDestPos = this.destPosColliders[targetPathIdx];
        }

		protected override void OnPostGameDelay(bool success)
		{
			base.OnPostGameDelay(success);
			// Stops the paddle sound, which is started for each segment and may still be playing
			// when the game ends.
			AudioController.Stop("LostTribe_Paddle");
		}

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            if (!this.isTouchedDown)
            {
                this.CheckForTouchDown();
            }
            else
            {
                this.UpdateDrawing();
            }
        }

        void CheckForTouchDown()
        {
            // Drawing only begins when the press starts over the start collider. The hit point
            // anchors the first segment.
            if (Input.GetMouseButtonDown(0) && 
                this.touchCamera.CheckForTouchingGameObject(Input.mousePosition) == this.startPosCollider)
            {
                this.isTouchedDown = true;
				this.lastSegmentEndPos = this.touchCamera.lastTouchHitPos;
			}
        }

        void UpdateDrawing()
        {
            // Releasing the button and holding it over UI both go to the reset branch below.
            if (Input.GetMouseButton(0) && !ExtensionMethods.IsOverUI())
            {
                Vector3 mousePosNow = Input.mousePosition;

                GameObject touchingObj = this.touchCamera.CheckForTouchingGameObject(mousePosNow);

                // The target is tested before the path, so touching it wins even where it lies
                // outside mainPathCollider.
                if (touchingObj == this.targetDestPos)
                {
                    this.GameSucceeded();
                }
                else
                {
                    Vector3 worldTouchPos = this.touchCamera.Get3DPos(mousePosNow);
                    // Z is zeroed so that the overlap test and the distance are measured in the 2D
                    // plane of the path.
                    worldTouchPos.z = 0.0f;

                    // The start collider counts as on-path, so the drag can begin outside the
                    // polygon without failing.
                    if (touchingObj == this.startPosCollider ||
                        this.mainPathCollider.OverlapPoint(worldTouchPos))
                    {
                        Vector3 toVector = worldTouchPos - this.lastSegmentEndPos;
                        // With segmentLength 0.25 the threshold is 0.0625. A move of 0.3 (0.09
                        // squared) places a segment, while a move of 0.2 (0.04) does not. Because
                        // lastSegmentEndPos stays put, small moves add up across frames.
                        if (toVector.sqrMagnitude > this.segmentLengthSqr)
                        {
                            GameObject lineSegment = this.recycledLineSegments.RetrieveOrCreate(this.lineSegmentPrefab, true);
                            Transform lineSegmentTransform = lineSegment.transform;
                            lineSegmentTransform.SetParent(this.segmentsParentContainer);

                            lineSegmentTransform.localScale = Vector3.one;
                            // The segment is centered between the old and new end points, so its
                            // scale is expected to match about one segmentLength.
                            lineSegment.transform.position = ((worldTouchPos + this.lastSegmentEndPos) * 0.5f);
                            // Atan2(x, y) measures the angle from +Y, and negating it gives
                            // Unity's counter-clockwise Z rotation. For example, toVector (1, 0)
                            // gives 90, so the rotation is -90, which turns the segment's +Y
                            // toward +X.
                            float headingAngle = -(Mathf.Atan2( toVector.x, toVector.y) * Mathf.Rad2Deg);
                            lineSegment.transform.eulerAngles = new Vector3( 0.0f, 0.0f, headingAngle);
                            this.spawnedLineSegments.Add(lineSegment);

                            this.lastSegmentEndPos = worldTouchPos;

							AudioController.Play("LostTribe_Paddle");
                        }
                    }
                    else
                    {
                        // Any held position off both the path and the start collider fails
                        // immediately.
                        this.GameFailed();
                    }
                }
            }
            else
            {
                // Release resets the drag. All segments go back to the pool and the list is
                // cleared, so the next press starts a fresh line.
                this.isTouchedDown = false;
                for (int idx = 0; idx < this.spawnedLineSegments.Count; idx++)
                {
                    this.recycledLineSegments.Recycle(this.spawnedLineSegments[idx]);
                }
                this.spawnedLineSegments.Clear();
            }
        }
    }

}
