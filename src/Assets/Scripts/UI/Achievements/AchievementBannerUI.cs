/*
 * Shows one shared achievement popup banner. Show activates it, plays the "Open" animation and a
 * sound, and starts a countdown. Update counts down and then starts the "Close" animation.
 * OnFinishedClose hides the banner, resets the timer and runs the callback stored by Show.
 * Close(true) skips the animation and goes straight to OnFinishedClose.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AchievementBannerUI : MonoBehaviour {

    public static AchievementBannerUI Instance { get; private set; }

    [SerializeField]
    private float duration;
    private OnHiddenF OnHidden;

    private Animator animator;
    private float closeTimer;
    private bool closing;

	// Use this for initialization
	void Awake () {
        // A second banner destroys itself, so Instance keeps pointing at the first one created.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        animator = GetComponent<Animator>();
        Instance = this;
		// The banner stays hidden until Show activates it.
		gameObject.SetActive(false);
	}

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
	
    public void Show(Achievement achievement, OnHiddenF onHidden = null)
    {
        Show(achievement, duration, onHidden);
    }

    public void Show(Achievement achievement, float duration, OnHiddenF onHidden = null)
    {
        gameObject.SetActive(true);
        animator.Play("Open");
		AudioController.Play("Reward_Popup");
        closeTimer = duration;
        closing = false;
        // Each Show replaces any earlier callback, so only the most recent caller is notified when
        // the banner hides.
        OnHidden = onHidden;
    }

    public void Close(bool instant = false)
    {
        if(instant)
        {
            OnFinishedClose();
            return;
        }

        animator.Play("Close");
        closing = true;
    }
	
	// Update is called once per frame
	void Update () {

        // The countdown pauses while the close animation plays, so Close is not restarted every
        // frame.
        if (closing || !gameObject.activeSelf)
            return;

        closeTimer -= Time.deltaTime;
        if(closeTimer < 0)
        {
            Close();
        }
    }

    // Called from the last animation frame of close
    public void OnFinishedClose()
    {
        gameObject.SetActive(false);
        closeTimer = 0;
        closing = false;

        // The callback runs after the state reset, so it may call Show again straight away.
        if (OnHidden != null)
            OnHidden();
    }

    public delegate void OnHiddenF();
}
