/*
 * Base component for a timed minigame that an outside manager drives by calling SetState,
 * UpdateGamePlay, PostUpdateGamePlay and OutroUpdate, and by polling IsIntroOver and IsOutroOver;
 * subclasses fill in the virtual hooks. Each state change first toggles that state's configured
 * show/hide objects and may show the title, then does the HUD, audio and hook work for that state,
 * then rebinds animation-event relays on child objects. Those relays can end the intro, end the
 * outro, report success or failure, or ask for the outro. While in play, the remaining time counts
 * down each frame, and at zero TimeUpWasGameWon decides the result; GetScore then scales the
 * default award by the time left or used. Init supplies the definition, round type and minigame
 * type that later states read.
 */
using UnityEngine;
using System.Collections.Generic;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{

public abstract class MiniGame : MonoBehaviour
{

    #region Constants
    /// <summary>
    /// Base award that GetScore multiplies by a factor clamped to 1..2, so a win scores between 100
    /// and 200 unless GetDefaultScore is overridden.
    /// </summary>
    public const int kDefaultScoreAward = 100;
    #endregion

    #region Public Variables
    /// <summary>
    /// Set only in Awake (to NoLoaded) and in SetState.
    /// </summary>
    public MinigameStates state { get; private set;}

    /// <summary>
    /// Supplied by Init; its name goes into the analytics properties, so Init must run before those
    /// are built.
    /// </summary>
    public MinigameDef def {get; private set;}
    #endregion

    /// <summary>
    /// Set by Init; it chooses between SafetyDifficulty and Difficulty for the backing track, and
    /// it hides the pause button for Safety rounds.
    /// </summary>
    RoundType roundType;
    /// <summary>
    /// Set by Init; WheelOfMisfortune hides the pause button when PreGameDelay is entered.
    /// </summary>
    MinigameType minigameType;

    /// <summary>
    /// Entering this state calls ShowTitle; the default is PreGameDelay.
    /// </summary>
    [Header("Title")]
    [SerializeField] MinigameStates stateToShowTitle = MinigameStates.PreGameDelay;
    /// <summary>
    /// Seconds the title stays up before Update hides it; this is ignored when hideTitleOnTap is
    /// set.
    /// </summary>
    [SerializeField] float titleDisplayTime = 2.0f;
    [SerializeField] Animator descriptionText; // Reference to the description text.
    string gameDescription = string.Empty; // The description text stored for later.
    string gameTitle = string.Empty; // The title text stored for later.
    /// <summary>
    /// When true, Update skips the timed hide, and a left click or tap that is not over UI hides
    /// the title during UpdateGamePlay.
    /// </summary>
    [SerializeField] bool hideTitleOnTap=false; // Should the title be hidden when the player taps?

    [Header("Gameplay")]
    [SerializeField] public float PreGameTime = 1.5f;    // time prior to the game starting
    [SerializeField] public float PostGameTime = 1.0f;   // time after the game is complete

    /// <summary>
    /// StartGame rescales this by the current difficulty, and GetGameTime returns its CurrentVal as
    /// the round length.
    /// </summary>
    public ScaledFloat TotalGameTime; // how long the minigame will run
    /// <summary>
    /// Reset to GetGameTime() in StartGame and reduced by Time.deltaTime in each UpdateGamePlay; it
    /// can drop below zero.
    /// </summary>
    protected float miniGameTimeRemaining; // amount of time remaining for the round to complete

    [Header("Animations")]
    [SerializeField] protected GameObject introAnim;
    /// <summary>
    /// Entries must not be null: Awake toggles each one, and the outro indexes into the array.
    /// </summary>
    [SerializeField] protected GameObject []successAnims;
    [SerializeField] protected GameObject []failAnims;
    /// <summary>
    /// Per-state lists of objects to activate and deactivate when that state is entered; the first
    /// entry whose State matches is used.
    /// </summary>
    [SerializeField] List<MinigameHideData> minigameHideData;
    /// <summary>
    /// When above zero, the victory outro ends after this many seconds, and any success animations
    /// are skipped.
    /// </summary>
    [SerializeField] float overrideOutroVictoryTime;
    /// <summary>
    /// When above zero, the defeat outro ends after this many seconds, and any fail animations are
    /// skipped.
    /// </summary>
    [SerializeField] float overrideOutroFailTime;
    /// <summary>
    /// Only ever set to true in this class; the manager reads it through IsIntroOver.
    /// </summary>
    bool bIsIntroOver = false;
    /// <summary>
    /// Only ever set to true in this class; the manager reads it through IsOutroOver.
    /// </summary>
    bool bIsOutroOver = false;

    /// <summary>
    /// Set when an override outro time applies; OutroUpdate then calls SetOutroOver once
    /// Time.fixedTime passes outroEndTime.
    /// </summary>
    bool overridingOutro = false;
    float outroEndTime = 0.0f;

    /// <summary>
    /// Recorded when Success or Fail is entered, and read later to pick the outro and to score.
    /// </summary>
    protected bool bIsVictory = false;
    /// <summary>
    /// Time.fixedTime captured on entering InPlay.
    /// </summary>
    protected float timeMinigameStarted;

    // TIMING STUFF
    float timeToHideTitle;
    /// <summary>
    /// Keeps ShowTitle and HideTitle from acting twice; timeToHideTitle is an absolute
    /// Time.fixedTime value.
    /// </summary>
    bool isTitleVisible = false;

    /// <summary>
    /// When true, entering ShowingIntro starts the difficulty-matched backing track; otherwise that
    /// track is stopped.
    /// </summary>
    [Header("Global Audio")]
    [SerializeField] bool playGenericBackTrack = true;
    /// <summary>
    /// Audio event names passed to AudioController; in SetState the start, intro, fail, success and
    /// game-start names are only played when they are non-null.
    /// </summary>
    [SerializeField] string audioStart;
    [SerializeField] string audioStop;
    [SerializeField] string audioFail;
    [SerializeField] string audioSuccess;
    [SerializeField] string audioIntro;
    [SerializeField] string audioGameStart;
    [SerializeField] string audioOutroSuccess;
    [SerializeField] string audioOutroFail;

    /// <summary>
    /// The started delegate runs on entering InPlay, after StartGame; the finished delegate runs
    /// from GameSucceeded or GameFailed, after OnGameComplete.
    /// </summary>
    public delegate void OnMinigameStarted();
    public delegate void OnMinigameFinished(bool wasSuccessful);

    public OnMinigameStarted OnMinigameStartedDelegate;
    public OnMinigameFinished OnMinigameFinishedDelegate;

    #region Parameter interface
    /// <summary>
    /// Measured on the same fixedTime clock as timeMinigameStarted, so it is zero at the moment
    /// InPlay is entered.
    /// </summary>
    public float TimeSinceGameStarted
    {
        get{ return Time.fixedTime - timeMinigameStarted;}
    }
    #endregion

    // Minigame Title

    protected void ShowTitle()
    {
        // A second call while the title is visible does not extend its hide time.
        if(isTitleVisible)
            return;

        // The timer and flag are set before the null check, so the flag is still cleared later
        // even when no description text is assigned.
        timeToHideTitle = Time.fixedTime + titleDisplayTime;
        isTitleVisible = true;

        if(descriptionText == null)
        {
            Debug.LogError("Description Text Not Set");
            return;
        }

        descriptionText.gameObject.SetActive(true);
    }

    /// <summary>
    /// A normal hide leaves the object active and lets the "Hide" trigger animate it out; an
    /// immediate hide deactivates the object first.
    /// </summary>
    protected void HideTitle(bool _immediate=false)
    {
        if(!isTitleVisible)
            return;

        isTitleVisible = false;

        if(descriptionText == null)
        {
            Debug.LogError("Description Text Not Set");
            return;
        }

        if(_immediate)
            descriptionText.gameObject.SetActive(false);

        descriptionText.SetTrigger("Hide");
    }

    /// <summary>
    /// Only stores the values and changes no state, so it can be called before the first SetState.
    /// </summary>
    public void Init(MinigameDef def, RoundType roundType, MinigameType minigameType)
    {
        this.def = def;
        this.minigameType = minigameType;
        this.roundType = roundType;

    }


    protected virtual void Awake()
    {
        state = MinigameStates.NoLoaded;

        if(descriptionText!=null)
        {
            descriptionText.gameObject.SetActive(false);
        }

        // isTitleVisible starts false, so this call returns at once.
        HideTitle();

        // Force Animations to be created at load time
        foreach(GameObject failAnim in failAnims)
        {
            failAnim.SetActive(true);
            failAnim.SetActive(false);
        }

        foreach(GameObject successAnim in successAnims)
        {
            successAnim.SetActive(true);
            successAnim.SetActive(false);
        }
    }

    void Start()
    {
        //Turn on Audio
        if(audioStart != null)
            AudioController.Play(audioStart);

        // Binds any relays that are already active before the first state change.
        BindUpNotifies();
    }


    // Common State Machine Process
    public void SetState(MinigameStates _state)
    {
        // Setting the current state again is ignored, so hooks, audio and show/hide lists do not
        // repeat.
        if(_state == state)
            return;

        state = _state;

        // Visibility is applied first, so the title and state handlers see the objects already
        // shown or hidden.
        ShowHideState();

        if(state == stateToShowTitle)
            ShowTitle();

        switch(state)
        {
            case MinigameStates.NotStarted:
                // Touch gestures are reset before the subclass's InitGame runs.
                TouchGestures.instance.ResetGestures();
                InitGame();
            break;

            case MinigameStates.ShowingIntro:
            {
                // When there is no intro object, this reaches SetIntroOver and
                // MinigameManager.RefreshMinigameState while still inside SetState.
                ShowIntro();
                //Turn on Audio
                if(audioIntro != null)
                    AudioController.Play(audioIntro);

                if(playGenericBackTrack)
                    PlayGenericBackTrack();
                else
                    StopGenericBackTrack();
            }
            break;

            case MinigameStates.PreGameDelay:
                if(GameStateManager.Instance.GameGlobals.debugHideUI)
                {
                    PanelManager.Instance.DisableScreen(PanelID.GameHUD);
                }
                else
                {
                    PanelManager.Instance.EnableScreen(PanelID.GameHUD);
                    // The pause button is hidden for Safety rounds and for WheelOfMisfortune.
                    HUDManager.instance.SetPauseButtonVisible(roundType != RoundType.Safety && minigameType != MinigameType.WheelOfMisfortune);
                }

                OnPreGameDelay();

            break;

            case MinigameStates.InPlay:
                // The progress bar starts full, and the start time is captured before StartGame
                // and the started delegate run.
                HUDManager.instance.SetProgressBar(1.0f);
                HUDManager.instance.ShowProgress();
                timeMinigameStarted = Time.fixedTime;
                StartGame();
                if(OnMinigameStartedDelegate != null)
                    OnMinigameStartedDelegate();

                //Turn on Audio
                if(audioGameStart != null)
                    AudioController.Play(audioGameStart);
                break;

            case MinigameStates.PostGameDelayVictory:
                OnPostGameDelay(true);
            break;

            case MinigameStates.PostGameDelayDefeat:
                OnPostGameDelay(false);
            break;

            case MinigameStates.Success:
            {
                // Hidden immediately, so the title does not linger over the result.
                bIsVictory = true;
                HideTitle(true);

                AudioController.Play("Generic_Success");

                //Turn on Audio
                if(audioSuccess != null)
                    AudioController.Play(audioSuccess);

                //Turn off audio start
                if(audioStart != null)
                    AudioController.Stop(audioStart);
                //Turn off audio intro
                if(audioIntro != null)
                    AudioController.Stop(audioIntro);
            }
            break;

            case MinigameStates.Fail:
            {
                bIsVictory = false;
                HideTitle(true);

                AudioController.Play("Generic_Fail");
                
                //Turn on Audio
                if(audioFail != null)
                    AudioController.Play(audioFail);

                //Turn off audio start
                if(audioStart != null)
                    AudioController.Stop(audioStart);
                //Turn off audio intro
                if(audioIntro != null)
                    AudioController.Stop(audioIntro);
            }
            break;

            case MinigameStates.ShowingOutro:
                //Turn off audio game
                AudioController.Stop(audioGameStart);
                HUDManager.instance.HideProgress();
                PanelManager.Instance.DisableScreen(PanelID.GameHUD);
                // If neither Success nor Fail was entered, bIsVictory keeps its last value, which
                // starts false, and the defeat outro plays.
                if(bIsVictory)
                {
                    ShowOutroVictory();
    
                    AudioController.Play(audioOutroSuccess);
                }
                else
                {
                    ShowOutroDefeat();
    
                    AudioController.Play(audioOutroFail);
                }

                
                break;

            default:
                break;

        }

        // GetComponentsInChildren skips inactive children by default, so rebinding after every
        // change picks up relays on objects that this transition activated.
        BindUpNotifies();
    }

    /// <summary>
    /// Animator.Update(0) applies the animator's current state at once, so a newly shown object
    /// starts in its animated pose.
    /// </summary>
    void ShowHideState()
    {
        MinigameHideData minigameHideDataObj = null;
        if(GetMinigameHideData(ref minigameHideDataObj, state))
        {
            foreach(GameObject showObj in minigameHideDataObj.showObjects)
            {
                showObj.SetActive(true);

                Animator objectAnimator = showObj.GetComponent<Animator>();
                if(objectAnimator != null)
                {
                    objectAnimator.Update(0.0f);
                }
            }

            foreach(GameObject hideObj in minigameHideDataObj.hideObjects)
            {
                hideObj.SetActive(false);
            }
        }
    }

    protected virtual void InitGame()
    {
    }

    protected virtual void ShowIntro()
    {
        // if this object doesn't have an intro, then set an intro over,
        // this is meant to allow a transition into a fast win state
        if(introAnim == null)
        {
            // Taking this path lets a minigame without an intro go straight on.
            SetIntroOver();
        }
        else
        {
            // Show the Intro
            introAnim.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Reached either from ShowIntro or from a relay's IntroFinished event; it asks the manager to
    /// re-evaluate the state.
    /// </summary>
    protected void SetIntroOver()
    {
        // Move to the next state
        bIsIntroOver = true;
        if(introAnim != null)
        {
            introAnim.SetActive(false);
        }

        MinigameManager.Instance.RefreshMinigameState();

    }

    public bool IsIntroOver()
    {
        return bIsIntroOver;
    }


    protected virtual void StartGame()
    {
        // Scaling is updated before the time is read, so the round length reflects the current
        // difficulty. An override that skips base leaves miniGameTimeRemaining at 0, which ends
        // the game on the first PostUpdateGamePlay.
        TotalGameTime.UpdateScaling(GameStateManager.Instance.Difficulty);

        // Setup the time
        miniGameTimeRemaining = GetGameTime();

    }

    // State Control
    public virtual void UpdateGamePlay()
    {
        // Advance the time remaining
        miniGameTimeRemaining -= Time.deltaTime;

        if(hideTitleOnTap)
        {
           // Mouse button 0 also registers touches, and taps over UI are ignored.
           if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
            HideTitle();
        }
    }

    /// <summary>
    /// Example: with a 5 s game, once the frame deltas add up past 5 s the time is ≤ 0; by default
    /// TimeUpWasGameWon returns false, so running out of time counts as failure.
    /// </summary>
    public virtual void PostUpdateGamePlay()
    {
        // Are we out of time?
        if(miniGameTimeRemaining <= 0.0f)
        {
            if (!TimeUpWasGameWon())
            {
                GameFailed();
            }
            else
            {
                GameSucceeded();
            }
        }
    }

    /// <summary>
    /// Only a timed override ends the outro here; otherwise a relay's OutroFinished event calls
    /// SetOutroOver.
    /// </summary>
    public virtual void OutroUpdate()
    {
        // If we need to auto-finish the outro
        if(overridingOutro)
        {
            if(Time.fixedTime > outroEndTime)
            {
                SetOutroOver();
            }
        }
    }

    protected virtual void Update()
    {
        // Check the Title Time Elapsed
        if(!hideTitleOnTap)
        {
            // Before any ShowTitle call, timeToHideTitle is 0 and this is true every frame, but
            // HideTitle returns early while the title is not visible.
            if(Time.fixedTime >= timeToHideTitle)
                HideTitle();
        }
    }

    public float GetTimeRemaining()
    {
        return miniGameTimeRemaining;
    }

    /// <summary>
    /// A zero-length game gives 0 rather than dividing by zero. Example: 3 s left of 10 gives 0.3;
    /// after a time-out the ratio can be negative.
    /// </summary>
    public float GetTimeRemainingRatio()
    {
        if (GetGameTime() == 0.0f)
            return 0.0f;
        return miniGameTimeRemaining / GetGameTime();
    }

    private Dictionary<string, object> CreateGameAnalyticsProps()
    {
        return AddGameAnalyticsProps(new Dictionary<string, object>());
    }

    /// <summary>
    /// Dictionary.Add throws if the passed dictionary already holds one of these keys.
    /// </summary>
    private Dictionary<string, object> AddGameAnalyticsProps(Dictionary<string, object> existingProps)
    {
        existingProps.Add("minigame", def.name);
        existingProps.Add("current_score", GameStateManager.Instance.Score);
        existingProps.Add("lives_remaining", GameStateManager.Instance.Lives);
        existingProps.Add("difficulty", GameStateManager.Instance.Difficulty);
        return existingProps;
    }

    /// <summary>
    /// Runs the same end path as a real finish: the hook, then the finished delegate.
    /// </summary>
    public void DebugFinishGame(bool succeed)
    {
        if (succeed)
        {
            GameSucceeded();
        }
        else
        {
            GameFailed();
        }
    }

    /// <summary>
    /// Override this to return true for games won by surviving the clock; that also flips the
    /// scoring rule in GetScore.
    /// </summary>
    protected virtual bool TimeUpWasGameWon()
    {
        return false;
    }

    /// <summary>
    /// Does not change state itself; it calls the hook, then notifies the delegate.
    /// </summary>
    protected virtual void GameSucceeded()
    {
        OnGameComplete(true);

        if(OnMinigameFinishedDelegate!=null)
            OnMinigameFinishedDelegate(true);
    }

    protected virtual void GameFailed()
    {
        OnGameComplete(false);
        if(OnMinigameFinishedDelegate!=null)
            OnMinigameFinishedDelegate(false);
    }

    protected virtual void OnGameComplete(bool success)
    {

    }

    /// <summary>
    /// Must return a valid index into successAnims.
    /// </summary>
    protected virtual int SelectVictoryAnim()
    {
        return 0;
    }

    /// <summary>
    /// Precedence: a positive override time wins over animations; with neither, the outro ends at
    /// once.
    /// </summary>
    protected virtual void ShowOutroVictory()
    {
        // if this object doesn't have an victory anim, then set an victory over,
        // this is meant to allow a transition into a fast victory state
        if (successAnims.Length <= 0 && overrideOutroVictoryTime <= 0.0f)
        {
            SetOutroOver();
        }
        else if (overrideOutroVictoryTime>0.0f)
        {
            overridingOutro = true;
            outroEndTime = Time.fixedTime + overrideOutroVictoryTime;
        }
        else
        {
            int animIndex = SelectVictoryAnim();
            GameObject SuccessAnim = successAnims[animIndex];
            // Show the victory animation
            SuccessAnim.SetActive(true);
            
            // Forces the chosen animation's first pose at once, as in ShowHideState.
            Animator objectAnimator = SuccessAnim.GetComponent<Animator>();
            if(objectAnimator != null)
            {
                objectAnimator.Update(0.0f);
            }
        }
    }

    protected virtual void ShowOutroDefeat()
    {
        // if this object doesn't have an defeat anim, then set an defeat over,
        // this is meant to allow a transition into a fast defeat state
        if (failAnims.Length <= 0 && overrideOutroFailTime <= 0.0f)
        {
            SetOutroOver();
        }
        else if (overrideOutroFailTime>0.0f)
        {
            overridingOutro = true;
            outroEndTime = Time.fixedTime + overrideOutroFailTime;
        }
        else
        {
            // Must return a valid index into failAnims.
            int animIndex = SelectDefeatAnim();
            GameObject FailAnim = failAnims[animIndex];
            // Show the defeat animation
            FailAnim.SetActive(true);

            Animator objectAnimator = FailAnim.GetComponent<Animator>();
            if(objectAnimator != null)
            {
                objectAnimator.Update(0.0f);
            }
        }
    }

    protected virtual int SelectDefeatAnim()
    {
        return 0;
    }

    /// <summary>
    /// Reached from an outro animation relay, from OutroUpdate's timer, or directly when there is
    /// no outro; the audio stop only runs when an AudioController instance exists.
    /// </summary>
    protected void SetOutroOver()
    {
        // Move to the next state
        bIsOutroOver = true;

        if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
        {
            //Turn off all audio in case it's still looping
            AudioController.Stop(audioStart);
            AudioController.Stop(audioStop);
            AudioController.Stop(audioFail);
            AudioController.Stop(audioSuccess);
            AudioController.Stop(audioIntro);
            AudioController.Stop(audioGameStart);
            AudioController.Stop(audioOutroSuccess);
            AudioController.Stop(audioOutroFail);
        }
    }

    public bool IsOutroOver()
    {
        return bIsOutroOver;
    }

    protected virtual void OnPreGameDelay()
    {
    }

    protected virtual void OnPostGameDelay(bool success)
    {
    }

    public virtual void PostGameDelayUpdate()
    {
        
    }

    // Make the instigator move to the post game delay
    protected void ShowOutro()
    {
        // Passes the request to the manager; this is also bound to the relays' ShowOutro event.
        MinigameManager.Instance.ShowOutro();
        
    }

    protected void BindUpNotifies()
    {
        // Only active children are found, which is why SetState calls this again after each
        // change.
        AnimEventRelay[] animEventRelays = GetComponentsInChildren<AnimEventRelay>();

        foreach (var relay in animEventRelays)
        {
            relay.RegisterCallback(SetIntroOver, AnimationRelayEvents.IntroFinished);
            relay.RegisterCallback(SetOutroOver, AnimationRelayEvents.OutroFinished);
            relay.RegisterCallback(GameFailed, AnimationRelayEvents.GameFailed);
            relay.RegisterCallback(GameSucceeded, AnimationRelayEvents.GameSucceeded);
            relay.RegisterCallback(ShowOutro, AnimationRelayEvents.ShowOutro);
        }
    }

    /// <summary>
    /// Linear search that takes the first entry matching the state; on a miss it sets the out value
    /// to null and returns false.
    /// </summary>
    bool GetMinigameHideData(ref MinigameHideData outMinigameHideData, MinigameStates state)
    {
        for(int i=0; i<minigameHideData.Count; i++)
        {
            if(minigameHideData[i].State == state)
            {
                outMinigameHideData = minigameHideData[i];
                return true;
            }
        }

        outMinigameHideData = null;
        return false;
    }

    /// <summary>
    /// Override to supply a length other than the scaled TotalGameTime.
    /// </summary>
    public virtual float GetGameTime()
    {
        return TotalGameTime.CurrentVal;
    }

    protected void PlayGenericBackTrack()
    {
        // Difficulty plus one, clamped to 1..8, picks the track. Example: Difficulty 2 plays
        // "Music_Speed_3", and Difficulty 12 plays "Music_Speed_8".
        int difficulty = 1;
        if(roundType == RoundType.Safety)
            difficulty = Mathf.Clamp(GameStateManager.Instance.SafetyDifficulty + 1, 1, 8);
        else
            difficulty = (int)Mathf.Clamp(GameStateManager.Instance.Difficulty + 1, 1, 8);

        // Play the correct background track
        if(!AudioController.IsPlaying("Music_Speed_" + difficulty))
        {
            // Turn off other music speed tracks
            for(int i = 1; i <= 8; i++)
            {
                AudioController.Stop("Music_Speed_" + i);
            }
        }
        else
            return;

        AudioController.Play("Music_Speed_" + difficulty);
    }

    /// <summary>
    /// Stops only the track that matches the current difficulty, not every speed track.
    /// </summary>
    protected void StopGenericBackTrack()
    {
        int difficulty = 1;
        if(roundType == RoundType.Safety)
            difficulty = Mathf.Clamp(GameStateManager.Instance.SafetyDifficulty + 1, 1, 8);
        else
            difficulty = (int)Mathf.Clamp(GameStateManager.Instance.Difficulty + 1, 1, 8);

        AudioController.Stop("Music_Speed_" + difficulty);
    }

    public virtual int GetDefaultScore()
    {
        return kDefaultScoreAward;
    }

    public virtual float GetScoreBoostMultiplier()
    {
        // Example: a score of 150 with a default of 100 gives 1.5; a loss scores 0 and gives 1.
        return Mathf.Max((float)GetScore() / GetDefaultScore(), 1.0f);
    }

    public virtual int GetScore()
    {
        // Example: a normal game won with 3 s left of 10 gives 1.3, scoring 130; a time-up game
        // ends with a ratio of about 0 or below, giving about 2, clamped to 200.
        if (bIsVictory)
        {
            float scoreMultiplier = 1;
            float timeRemainingRatio = GetTimeRemainingRatio();
            if (TimeUpWasGameWon())
            {
                scoreMultiplier = 1 + (1 - timeRemainingRatio);
            }
            else
            {
                scoreMultiplier = 1 + timeRemainingRatio;
            }
           
            scoreMultiplier = Mathf.Clamp(scoreMultiplier, 1, 2);
            return Mathf.RoundToInt(GetDefaultScore() * scoreMultiplier);
        }
        else
            return 0;
    }
};
}
