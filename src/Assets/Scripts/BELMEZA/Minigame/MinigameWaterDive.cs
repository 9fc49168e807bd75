/*
 * Runs a hold-and-release dive: a press starts HoldingDown, where held time accumulates and
 * trajectory preview markers follow it. Release plays the release animation and waits in Releasing
 * until OnCharLeftBoard starts Diving. The dive follows a path whose horizontal reach grows with
 * held time. Once progress passes 1, the game succeeds if the diver's X is within
 * successPosAccuracy of the pool's, and fails otherwise.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameWaterDive : MiniGame
    {
        public enum DiveStates
        {
            PreDive,
            HoldingDown,
            Releasing,
            Diving,
            Success,
            Fail
        }

        [SerializeField]
        private float lineSegmentDist = 0.1f;
        [SerializeField]
        private int maxLineSegments = 20;
        [Range(0, 1)]
        [SerializeField]
        private float lineSegmentStart = 0.25f;

        [SerializeField]
        private Utility.ScaledFloat poolScaledXOffset = new Utility.ScaledFloat(0, 0.5f, 0.5f);
        [Header("Water Dive - Tuning")]
        [SerializeField]
        private float poolBaseXOffset;
        [SerializeField]
        private float diveEndYOffset = 0.5f;
        [SerializeField]
        private Utility.ScaledFloat diveSpeed = new Utility.ScaledFloat(1f, 1.7f);
        [SerializeField]
        private Utility.ScaledFloat horizPower = new Utility.ScaledFloat(5f, 10f, 10f);
        [SerializeField]
        private AnimationCurve diveVerticalTrajectory;
        [SerializeField]
        private float successPosAccuracy = 0.25f;
        [SerializeField]
        private float diveRotationStart = -80f;
        [SerializeField]
        private float diveRotationEnd = -180f;
        [SerializeField]
        private AnimationCurve diveRotationCurve;

        [Header("Water Dive - Hierarchy")]
        [SerializeField]
        private Animator poolAnim;
        [SerializeField]
        private Transform poolPivot;
        [SerializeField]
        private Animator characterPreDive;
        [SerializeField]
        private Transform characterDivingPivot;
        [SerializeField]
        private Transform characterFailPivot;

        [Header("Water Dive - Trajectory Line")]
        [SerializeField]
        private GameObject lineSegmentParent;
        [SerializeField]
        private GameObject lineSegmentPrefab;

        public DiveStates diveState { get; private set; }

        private float heldTime;
        private Transform[] lineSegments;
        private float lineSegmentDistSqr;

        private float diveProgress;
        private Vector3 diveStartPos;
        private float diveEndPosY;
        private Vector3 diveEulerAngles;

        protected override void InitGame()
        {
            base.InitGame();

            poolScaledXOffset.UpdateScaling(GameStateManager.Instance.Difficulty);
            // The pool is shifted by the base offset plus a random amount up to the
            // difficulty-scaled offset, so the target distance varies per round.
            poolPivot.localPosition += new Vector3(poolBaseXOffset + UnityEngine.Random.Range(0f, poolScaledXOffset.CurrentVal), 0f, 0f);

            diveSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
            horizPower.UpdateScaling(GameStateManager.Instance.Difficulty);

            // Squaring this lets the preview loop compare sqrMagnitude without taking a square
            // root.
            lineSegmentDistSqr = lineSegmentDist * lineSegmentDist;
            diveProgress = 0f;
            // The start position is captured once, before any dive, and every trajectory point is
            // measured from it.
            diveStartPos = characterDivingPivot.transform.position;
            diveEndPosY = poolPivot.position.y + diveEndYOffset;
            diveEulerAngles = Helpers.Vec3Zero;

            // A fixed set of maxLineSegments markers is created once and reused. Markers that are
            // not needed are deactivated rather than destroyed.
            lineSegments = new Transform[maxLineSegments];
            for (int i = 0; i < lineSegments.Length; ++i)
            {
                lineSegments[i] = GameObject.Instantiate(lineSegmentPrefab, lineSegmentParent.transform).transform;
            }

            SetDiveState(DiveStates.PreDive);
        }

        private void SetDiveState(DiveStates _diveState)
        {
            diveState = _diveState;

            // Visibility follows the state: the preview shows only while holding, the diving pivot
            // only while diving, and the fail pivot only after failing.
            lineSegmentParent.SetActive(diveState == DiveStates.HoldingDown);
            characterDivingPivot.gameObject.SetActive(diveState == DiveStates.Diving);
            characterFailPivot.gameObject.SetActive(diveState == DiveStates.Fail);

            switch (diveState)
            {
                case DiveStates.PreDive:
                    break;
                case DiveStates.HoldingDown:
                    characterPreDive.SetTrigger("Hold");
                    heldTime = 0f;
                    break;
                case DiveStates.Releasing:
                    characterPreDive.SetTrigger("Release");
                    break;
                case DiveStates.Diving:
                    UpdateLineSegmentPositions();
                    // This advances one step right away, so the newly activated diving pivot is
                    // placed on the trajectory.
                    UpdateGamePlay();
                    break;
                case DiveStates.Success:
                    poolAnim.SetTrigger("Success");
                    GameSucceeded();
                    break;
                case DiveStates.Fail:
                    // The fail pivot takes the diving pivot's last position, so the failure pose
                    // appears where the dive ended.
                    characterFailPivot.position = characterDivingPivot.position;
                    GameFailed();
                    break;
            }
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            switch (diveState)
            {
                case DiveStates.PreDive:
                    if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
                    {
                        SetDiveState(DiveStates.HoldingDown);
                    }
                    break;
                case DiveStates.HoldingDown:
                    // Being over UI also keeps the hold going, so only releasing the button away
                    // from UI moves on to Releasing.
                    if (Input.GetMouseButton(0) || ExtensionMethods.IsOverUI())
                    {
                        heldTime += Time.deltaTime;
                        UpdateLineSegmentPositions();
                    }
                    else
                    {
                        SetDiveState(DiveStates.Releasing);
                    }
                    break;
                case DiveStates.Releasing:
                    //Controlled by an animation event
                    break;
                case DiveStates.Diving:
                    // Progress grows by diveSpeed per second, so a dive takes about 1 / diveSpeed
                    // seconds; at 1.7 that is roughly 0.59 s.
                    diveProgress += diveSpeed.CurrentVal * Time.deltaTime;
                    characterDivingPivot.transform.position = GetDivePos(diveProgress);

                    float curvePos = diveRotationCurve.Evaluate(diveProgress);
                    // The angle blends from diveRotationStart to diveRotationEnd by the curve
                    // value. With the defaults -80 and -180, a curve value of 0.5 gives -130
                    // degrees.
                    diveEulerAngles.z = diveRotationStart * (1f - curvePos) + diveRotationEnd * curvePos;
                    characterDivingPivot.transform.localEulerAngles = diveEulerAngles;

                    if (diveProgress > 1f)
                    {
                        // The local X positions of the diving pivot and the pool pivot are
                        // compared against successPosAccuracy. This is judged once, on the first
                        // frame progress exceeds 1.
                        if (Mathf.Abs(characterDivingPivot.localPosition.x - poolPivot.localPosition.x) < successPosAccuracy)
                        {
                            SetDiveState(DiveStates.Success);
                        }
                        else
                        {
                            SetDiveState(DiveStates.Fail);
                        }
                    }
                    break;
                case DiveStates.Success:
                case DiveStates.Fail:
                    //Do nothing
                    break;
                default:
                    throw new UnityException("Unhandled state " + diveState);
            }
        }

        private void UpdateLineSegmentPositions()
        {
            // Markers start at lineSegmentStart along the path rather than at the diver. They stop
            // at progress 1 or when every marker is used.
            float curProgress = lineSegmentStart;

            int curLineSegment = 0;
            while (curLineSegment < maxLineSegments && curProgress < 1f)
            {
                lineSegments[curLineSegment].gameObject.SetActive(true);
                Vector3 newPos;
                Vector3 lastPos;

                newPos = GetDivePos(curProgress);
                lineSegments[curLineSegment++].position = newPos;
                lastPos = newPos;

                // Progress steps by 0.001 until the path point is at least lineSegmentDist from
                // the last marker. Markers are therefore spaced by distance rather than by
                // progress, about 0.1 units apart with the default.
                while (true)
                {
                    newPos = GetDivePos(curProgress) - lastPos;
                    if (newPos.sqrMagnitude >= lineSegmentDistSqr)
                    {
                        break;
                    }
                    curProgress += (0.001f);
                }
            }
            // Hides markers left over from a longer earlier preview.
            while (curLineSegment < maxLineSegments)
            {
                lineSegments[curLineSegment++].gameObject.SetActive(false);
            }
        }

        private Vector3 GetDivePos(float _progress)
        {
            // X grows linearly with progress, reaching heldTime × horizPower beyond the start at
            // progress 1; for example, 0.5 s held at power 10 gives 5 units. Y is startY minus
            // (endY − startY) times the curve value, so a curve value of 0 keeps the start height
            // and −1 lands at diveEndPosY.
            return new Vector3(diveStartPos.x + heldTime * horizPower.CurrentVal * _progress,
                               diveStartPos.y - (diveEndPosY - diveStartPos.y) * diveVerticalTrajectory.Evaluate(_progress),
                               0f);
        }

        public void OnCharLeftBoard()
        {
            // This is valid only while Releasing; from any other state it throws instead of
            // changing state.
            if (diveState != DiveStates.Releasing)
            {
                throw new UnityException(string.Concat("Current diveState is ", diveState, ", expected 'Releasing'"));
            }
            SetDiveState(DiveStates.Diving);
        }
    }
}
