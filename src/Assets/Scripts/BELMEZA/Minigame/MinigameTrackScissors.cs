/*
 * Runs a tapping race minigame. The two side runners drift outward and grow with elapsed time,
 * while the player's runner grows in step with the number of taps. Runner animators are frozen in
 * InitGame, where each runner's start position, scale and renderer are recorded, and set running
 * in StartGame. Reaching tapRequirement taps wins, and running out of time is a loss. Each frame,
 * draw order is set from scale so that larger runners appear in front.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
public class MinigameTrackScissors : MiniGame
{
    [SerializeField]
    private GameObject leftRunner;
    [SerializeField]
    private GameObject rightRunner;
    [SerializeField]
    private GameObject characterRunner;

    [SerializeField]
    private float runnerMaxScale;
    [SerializeField]
    private float runnerMaxX;

    [SerializeField]
    private AnimationCurve lerpCurve;

    /// <summary>
    /// Captured once, so every frame interpolates from the same origin rather than from the
    /// previous frame's values.
    /// </summary>
    public class RunnerData
    {
        public float startX;
        public float startScale;

        public SVGImporter.SVGRenderer renderer;

        public RunnerData(float _startX, float _startScale, SVGImporter.SVGRenderer _renderer)
        {
            startX = _startX;
            startScale = _startScale;
            renderer = _renderer;
        }
    }

    private int currentClicks;

	// how many clicks required to win
    [SerializeField]
	private float tapRequirement = 35;
    private RunnerData runnerLeftStartData;
    private RunnerData runnerRightStartData;
    private RunnerData runnerMiddleStartData;

    protected override void InitGame()
    {
        base.InitGame();


        // Speed 0 holds each runner's animation still until StartGame.
        leftRunner.GetComponent<Animator>().speed = 0;
        rightRunner.GetComponent<Animator>().speed = 0;
        characterRunner.GetComponent<Animator>().speed = 0;

        runnerLeftStartData = new RunnerData(leftRunner.transform.position.x, leftRunner.transform.localScale.x, leftRunner.GetComponentInChildren<SVGImporter.SVGRenderer>());
        runnerRightStartData = new RunnerData(rightRunner.transform.position.x, rightRunner.transform.localScale.x, rightRunner.GetComponentInChildren<SVGImporter.SVGRenderer>());
        runnerMiddleStartData = new RunnerData(characterRunner.transform.position.x, characterRunner.transform.localScale.x, characterRunner.GetComponentInChildren<SVGImporter.SVGRenderer>());
    }

    protected override void StartGame()
    {

        base.StartGame();
        leftRunner.GetComponent<Animator>().speed = 1;
        rightRunner.GetComponent<Animator>().speed = 1;
        characterRunner.GetComponent<Animator>().speed = 1;
    }

    protected override bool TimeUpWasGameWon()
    {
        return false;
    }

    public override void UpdateGamePlay()
    {
        base.UpdateGamePlay();

        // Click counter is used instead of held timer for flexibility.
        if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
        {
            currentClicks++;
        }
       

        if (currentClicks >= tapRequirement)
        {
            GameSucceeded();
            // Returning skips the rest of the frame's runner updates once the game is won.
            return;
        }

        float value = 1 - GetTimeRemainingRatio();
        // Elapsed progress is multiplied by the curve's value at that point, e.g. 0.5 with a curve
        // value of 0.8 gives 0.4.
        value *= lerpCurve.Evaluate(value);

        // Interpolate left runner
        leftRunner.transform.position = new Vector3(Mathf.Lerp(runnerLeftStartData.startX, runnerLeftStartData.startX - runnerMaxX, value), leftRunner.transform.position.y, leftRunner.transform.position.z);

        // Interpolate right runner
        rightRunner.transform.position = new Vector3(Mathf.Lerp(runnerRightStartData.startX, runnerRightStartData.startX + runnerMaxX, value), rightRunner.transform.position.y, rightRunner.transform.position.z);

        // The side runners use the same eased time value to move runnerMaxX apart and to scale
        // from their start scale toward runnerMaxScale.
        float scaleValue = Mathf.Lerp(runnerLeftStartData.startScale, runnerMaxScale, value);
        leftRunner.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);

        scaleValue = Mathf.Lerp(runnerRightStartData.startScale, runnerMaxScale, value);
        rightRunner.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);

        float clickValue = currentClicks / tapRequirement;
        clickValue *= lerpCurve.Evaluate(clickValue);
        scaleValue = Mathf.Lerp(runnerMiddleStartData.startScale, runnerMaxScale, clickValue);
        // Covers 10% of the remaining gap each frame, so the player's runner grows smoothly rather
        // than jumping on each tap.
        characterRunner.transform.localScale = Vector3.Lerp(characterRunner.transform.localScale, new Vector3(scaleValue, scaleValue, scaleValue), 0.1f);


        // Draw order is scale times 100, truncated, e.g. scale 0.85 gives 85.
        runnerLeftStartData.renderer.sortingOrder = (int)(leftRunner.transform.localScale.x * 100);
        runnerRightStartData.renderer.sortingOrder = (int)(rightRunner.transform.localScale.x * 100);
        runnerMiddleStartData.renderer.sortingOrder = (int)(characterRunner.transform.localScale.x * 100);
    }
  }
}
