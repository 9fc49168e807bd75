/*
 * Keeps one persistent game-wide object that owns the current game state, player stats, pause and
 * mute settings, and moves the player between scenes as the state changes. SetGameState maps each
 * state to a scene and either loads it directly, travels through a transition scene, or, when the
 * scene is unchanged, runs StateChangeLogic at once; after a load, StateChangeLogic shows the
 * matching screen. Minigame, interstitial, speed-up and game-over screens call back into this
 * object, so a round loops InMinigame → Interstitial → (Faster) → InMinigame until lives run out.
 * Lives, score, multiplier and difficulty are reset together by ResetStats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BELMEZA.Minigame;

/// <summary>
/// Manages global game state
/// </summary>
public class GameStateManager : MonoBehaviour {
    /// <summary>
    /// Callback type for SetGameState callers; it runs when the requested state's logic runs.
    /// </summary>
    public delegate void OnGameStateChanged();
    /// <summary>
    /// Set on every SetGameState that changes state, even to null, and never cleared, so it also
    /// fires on any later StateChangeLogic call until the next state change replaces it.
    /// </summary>
    private OnGameStateChanged onStateChanged;

    /// <summary>
    /// Static so it is shared across scenes; it holds the last value passed to ToggleAudioMuted,
    /// even when no audio controller existed to apply it.
    /// </summary>
    static public bool AudioMuted = false;

    /// <summary>
    /// Both counters are zeroed by ResetStats, so they count per run, not per install.
    /// </summary>
    public int NumExtraLifePopupsShown;
    /// <summary>
    /// Incremented once per extra-life reward, whatever quantity that reward adds to Lives.
    /// </summary>
    public int NumExtraLives;

    // References
    public MinigameWheelOfMisfortune.WOMPrizes LastWOMPrize { get; set; }

    // Accessors
    static GameStateManager instance;
    /// <summary>
    /// Set only from Awake, so the first instance to wake stays the one every other class reaches.
    /// </summary>
    static public GameStateManager Instance {
        get { return instance; }
        private set {
            instance = value;
        }
    }

    /// <summary>
    /// Public for other scripts but hidden in the Inspector; Init and Update overwrite it from the
    /// saved pledge day.
    /// </summary>
    [HideInInspector]
    public bool pledgedToday = true;      // cache flag; will reset when we get there.
    
    /// <summary>
    /// Only SetGameState writes this, and it does so before any scene load starts.
    /// </summary>
    public GameState GameState { get; private set; }
    public int Lives { get; private set; }
    public int Score { get; private set; }
    public int SafetyBonus { get; private set; }
    public int SafetyDifficulty { get; private set; }
    public float ScoreMultiplier { get; private set; }
    public float Difficulty { get; private set; }

    public GameGlobals GameGlobals { get; private set; }

    // The increase of difficulty per game speed up
    public float DifficultyPerFaster { get; private set; }

    // The numer of games to play before game gets faster
    public int GamesBetweenFaster { get; private set; }
    /// <summary>
    /// Read by OnInterstitialFinished as the speed-up period for DumbestOfTheDumb rounds; the next
    /// one is for QuickPlay and GamesBetweenFaster covers every other round type.
    /// </summary>
    public int GamesBetweenFasterDOTD { get; private set; }
    public int GamesBetweenFasterQuickPlay { get; private set; }

    /// <summary>
    /// Backing field for paused; only SetPaused writes it through the private setter.
    /// </summary>
    public bool _paused = false;
    public bool paused {
        get { if(_paused) { return true; } return false; }
        private set { _paused = value; }
    }

    /// <summary>
    /// Non-null only while a seamless travel runs; Update pumps it each frame and FinishedTravel
    /// clears it.
    /// </summary>
    public SeamlessTravelRequest TravelRequest { get; private set; }
    /// <summary>
    /// Holds the results GameOver built so StateChangeLogic can hand them to the game-over screen
    /// after the scene switch.
    /// </summary>
    MinigameRoundResults endRoundResults;

    //For preserving where the train was etc between seamless transitions
    public OverworldTrain.SavedTrainData SavedTrainData { get; set; }

    //date when the player recorded a pledge today.
    int lastDayPledged;

    /// <summary>
    /// A duplicate in a newly loaded scene destroys itself, so Init runs once per app launch and
    /// the first instance survives loads.
    /// </summary>
    void Awake() {
        if(Instance == null) {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);

            Init();
        }
        else if(Instance != this) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Checks the calendar day every frame so the pledge flag clears at the first frame after the
    /// day changes, even mid-session.
    /// </summary>
    void Update() {
        int curDay = System.DateTime.Now.DayOfYear;
        if (curDay != lastDayPledged)
        {
            lastDayPledged = curDay;
            pledgedToday = false;
            SaveState.Save("lastDayPledged", 0);
            SaveState.Flush();
        }

        // The travel request has no update loop of its own; loading only advances while this call
        // is made.
        if(TravelRequest != null) {
            TravelRequest.UpdateLoading();
        }
        // Unscaled time keeps the analytics clock running while Time.timeScale is 0 during pause.
        Analytics.Update(Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Order matters: GameGlobals must load before ResetStats, which reads its starting lives,
    /// score and difficulty.
    /// </summary>
    void Init() {
        //restore the current status of the pledge.
        lastDayPledged = SaveState.GetInt("lastDayPledged", 0);
        // True only when the saved day-of-year equals today's, so a fresh install (saved 0) starts
        // unpledged.
        pledgedToday = (System.DateTime.Now.DayOfYear == lastDayPledged);


        Application.targetFrameRate = 60; // Fix to 60 FPS
        PushNotifs.Init();

        Analytics.LogEvent(Constants.Analytics.kEvGameStart);

        // Rewards can arrive at any time, so this handler may change lives or the multiplier
        // mid-round.
        Analytics.onReceiveReward += Analytics_onReceiveReward;

        // For loading some in-game stuff...
        GameGlobals = Resources.Load<GameGlobals>("GameGlobals");
        ResetStats();
        MetaSystem.Load();

        // Difficulty
        DifficultyPerFaster = Analytics.config.GetFloat("difficulty_ramp");
        GamesBetweenFaster = Analytics.config.GetInt("games_between_faster");
        GamesBetweenFasterDOTD = Analytics.config.GetInt("games_between_faster_DOTD");
        GamesBetweenFasterQuickPlay = Analytics.config.GetInt("games_between_faster_quick_play");

        // Play audio manually
        ResetAudioMutedToDefault();
        
        if (Unlockables.Instance != null) {
        }

        // Each round start logs its type and current stats, then requests the extra-life and
        // interstitial ads so they are ready before the round ends.
        Observers.game.Listen<GameObserver.MinigameRoundStarted>(this, (GameObserver.MinigameRoundStarted ev) => {
            var startParams = ev.startParams;
            Analytics.LogEvent(string.Format(Constants.Analytics.kEvRoundBegin, startParams.minigameType.ToString().ToLower()), new Dictionary<string, object> {
                {"type", startParams.minigameType.ToString()},
                {"round_type", startParams.roundType.ToString()},
                {"score_multiplier", ScoreMultiplier},
                {"difficulty", Difficulty},
                {"safety_bonus", SafetyBonus},
            });

            Analytics.PrepareBillboardContent(Constants.Analytics.kAdForExtraLife);
            Analytics.PrepareBillboardContent(Constants.Analytics.kAdInterstitial);
        });
    }

    /// <summary>
    /// Reward IDs not listed here fall through the switch and change nothing.
    /// </summary>
    void Analytics_onReceiveReward(UpsightReward reward) {
        switch(reward.productIdentifier) {
        case "quick_play_extra_life":
        case "extra_life":
            Lives += reward.quantity;
            NumExtraLives++;
            break;
        case "score_multiplier":
            // Adds only the bonus part of the configured multiplier, so it stacks: with a config
            // of 2, one reward makes 1→2 and a second makes 2→3.
            ScoreMultiplier += Analytics.config.GetFloat("score_multiplier") - 1f;
            break;
        case "token":
            Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, reward.quantity);
            Inventory.Save();
            break;
        }
    }

    /// <summary>
    /// Runs after every Awake, so the intro state is set once the singleton and its config exist,
    /// then other systems are told initialisation is done.
    /// </summary>
    void Start() {
        // No state registered yet
        SetGameState(GameState.Intro, false);

        // Initialized!
        Observers.game.Dispatch(new GameObserver.GameInitialised());
    }

    /// <summary>
    /// Static so callers need no null check; it reports false before the singleton exists.
    /// </summary>
    public static bool IsInOverworldScene() {
        if(Instance == null) return false;

        return (Instance.GameState == GameState.Overworld);
    }

    /// <summary>
    /// Setting the current state again returns before onChange is stored, so that callback never
    /// runs.
    /// </summary>
    public void SetGameState(GameState gameState, bool _seamless = false, bool _requirePledge = true, OnGameStateChanged onChange = null) {
        if(GameState == gameState) return; // No change

        GameState = gameState;
        onStateChanged = onChange;

        // Switch scenes based on game state
        string prevScene = SceneManager.GetActiveScene().name; // Current scene
        string newScene = string.Empty;

        // The four in-round states share the "Game" scene, so moving between them reuses the
        // loaded scene and only swaps screens.
        switch(GameState) {
        case GameState.Intro:
            newScene = "Intro";
            AudioController.Play("Music_Title");
            break;
        case GameState.Overworld:
            newScene = "Overworld";
            AudioController.Stop("Music_Title");
            break;
        case GameState.Interstitial:
            newScene = "Game";
            break;
        case GameState.InMinigame:
            newScene = "Game";
            break;
        case GameState.Faster:
            newScene = "Game";
            break;
        case GameState.GameOver:
            newScene = "Game";
            break;
        case GameState.Shop:
            newScene = "Shop";
            break;
        }

        // Same scene means no load event will come, so the state logic must run immediately
        // instead.
        if(prevScene != newScene) {
            // The game scene to go to
            if(_seamless) {
                // An unpledged player passes through the pledge scene as the transition; otherwise
                // the loading scene is used and told to switch over immediately.
                if (_requirePledge == true && pledgedToday == false)
                {
                    SeamlessTravelTo(newScene, GameGlobals.PledgeScene);
                }
                else
                {
                    SeamlessTravelTo(newScene, GameGlobals.LoadingScene, true);
                }
            }
            else {
                SwitchScene(newScene);
            }
        } else {
            StateChangeLogic();
        }
    }

    /// <summary>
    /// Returns false without loading when asked for the current scene; SetGameState has already
    /// checked this, so the guard matters for other callers.
    /// </summary>
    bool SwitchScene(string newScene) {
        string prevScene = SceneManager.GetActiveScene().name; // Current scene

        if(prevScene == newScene) {
            // Cannot switch to the same scene as currently
            return false;
        }

        // Subscribed before LoadScene so the handler catches this load; it then runs
        // StateChangeLogic once the new scene's objects exist.
        SceneManager.activeSceneChanged += OnSceneChanged;
        SceneManager.LoadScene(newScene);

        // First garbage collection to clean everything
        System.GC.Collect();

        // Re-do the audio muted
        ResetAudioMutedToDefault();

        return true;
    }
    /// <summary>
    /// Unsubscribes itself so each SwitchScene produces exactly one StateChangeLogic call.
    /// </summary>
    void OnSceneChanged(Scene oldScene, Scene newScene) {
        StateChangeLogic();
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }

    /// <summary>
    /// Clears any previous request first, so a same-scene call leaves TravelRequest null and Update
    /// stops pumping it.
    /// </summary>
    SeamlessTravelRequest SeamlessTravelTo(string _scene, string _transitionScene, bool _transitionImmediately = false) {
        TravelRequest = null;

        if(_scene == SceneManager.GetActiveScene().name) {
            return null;
        }
        TravelRequest = new SeamlessTravelRequest(_transitionScene, _scene, _transitionImmediately);
        TravelRequest.FinishedLoadingDest += DestinationLoaded;
        TravelRequest.TravelFinished += FinishedTravel;
        TravelRequest.Start();

        return TravelRequest;
    }
    /// <summary>
    /// Runs the state logic as soon as the destination is loaded, before the transition scene has
    /// finished, so screens are set up under the transition.
    /// </summary>
    void DestinationLoaded(SeamlessTravelRequest _request) {
        StateChangeLogic();

        // Re-do the audio muted
        ResetAudioMutedToDefault();
    }
    /// <summary>
    /// The minigame manager is shown only at the end of travel, so the minigame appears after the
    /// transition is gone.
    /// </summary>
    void FinishedTravel(SeamlessTravelRequest _request) {
        if(GameState == GameState.InMinigame) {
            MinigameManager.Instance.Show();
        }

        // Re-do the audio muted
        ResetAudioMutedToDefault();

        TravelRequest = null;
    }

    /// <summary>
    /// Restores run stats from GameGlobals and drops stored results; the safety bonus and
    /// difficulty ramp config are untouched.
    /// </summary>
    void ResetStats() {
        Lives = GameGlobals.Lives;
        Score = GameGlobals.Score;
        ScoreMultiplier = 1f;
        Difficulty = GameGlobals.Difficulty;
        endRoundResults = null;

        NumExtraLifePopupsShown = 0;
        NumExtraLives = 0;

        //ths is the *ONLY* place we should call Restart. nothing else.
        GameAccessors.Restart();
    }

    /// <summary>
    /// Maps difficulty through sqrt(d/4) to blend two values: with min 10, max 20, d = 1 gives t =
    /// 0.5 and 15; d = 4 reaches 20; d = 16 gives t = 2 and 30, past max. Negative d gives NaN.
    /// </summary>
    public static float ScaleDifficulty(float minVal, float maxVal, float _difficulty) {
        // A source for scaling down difficulty: http://gamedev.stackexchange.com/questions/89758/have-a-game-difficulty-ramp
        float t = Mathf.Pow(_difficulty * 0.25f, 0.5f);//originally just difficulty. seems to get hard too quickly

        // Generic function: minVal * (1 - x) + maxVal * x where t -> x
        return minVal * (1f - t) + maxVal * t;
    }

    /// <summary>
    /// Called by the interstitial screen when it finishes; decides between the wheel, game over, a
    /// speed-up screen, or the next minigame.
    /// </summary>
    void OnInterstitialFinished(MinigameResults results) {
        if(Lives <= 0) {
            if (GameAccessors.Instance.GameInterstitial != null) {
                GameAccessors.Instance.GameInterstitial.gameObject.SetActive(false);
            }
            bool isKidsMode = SaveState.GetBool("isKidsMode");
            // Out of lives in a DumbestOfTheDumb round outside kids mode gives one wheel spin
            // instead of ending; the set is replaced so only the wheel loads next.
            if(!isKidsMode && results.roundType == RoundType.DumbestOfTheDumb) {
                MinigameManager.Instance.SetMinigameSet(new MinigameSet() {
                    minigames = Defs.minigames.GetMinigames(MinigameType.WheelOfMisfortune)
                });
                MinigameManager.Instance.minigameType = MinigameType.WheelOfMisfortune;
                ShowNextMinigame();
            }
            else {
                GameOver();
            }
        }
        else {
            // gamesBetweenFaster must be nonzero, since % by zero throws.
            int gamesBetweenFaster;
            switch(results.roundType) {
            case RoundType.DumbestOfTheDumb:
                gamesBetweenFaster = GamesBetweenFasterDOTD;
                break;
            case RoundType.QuickPlay:
                gamesBetweenFaster = GamesBetweenFasterQuickPlay;
                break;
            default:
                gamesBetweenFaster = GamesBetweenFaster;
                break;
            }

            // Make the game faster, but not after the first game!
            if(MinigameManager.Instance.NumMinigamesPlayed % gamesBetweenFaster == 0) {
                Difficulty += DifficultyPerFaster;
                SetGameState(GameState.Faster);
            }
            else {
                ShowNextMinigame();
            }
        }
    }

    /// <summary>
    /// The state becomes InMinigame only once the next minigame has loaded, and the caller's
    /// callback runs after that state change.
    /// </summary>
    void ShowNextMinigame(MinigameManager.OnMinigameLoadedF onMinigameLoaded = null) {
        MinigameManager.Instance.ShowWithNextMinigame((MinigameDef def, BELMEZA.Minigame.MiniGame minigame) => {
            SetGameState(GameState.InMinigame);
            if(onMinigameLoaded != null) {
                onMinigameLoaded(def, minigame);
            }
        });
    }

    /// <summary>
    /// Moves straight to the next minigame without touching lives or score.
    /// </summary>
    public void QuickPlayKeepGoing() {
        MinigameManager.Instance.Hide(); // shown again over the game over (EnableMinigameHack), it holds no minigame to end
        ShowNextMinigame();
    }

    /// <summary>
    /// Without given results, builds them from the current stats and manager, so game-over always
    /// has something to display.
    /// </summary>
    void GameOver(MinigameRoundResults results = null) {
        if(results == null) {
            // No results given, create new to encompass overall stats
            results = new MinigameRoundResults(this, MinigameManager.Instance);
        }

        // The manager ends its round before the state switch, and the results are stored so the
        // game-over screen gets them in StateChangeLogic.
        MinigameManager.Instance.OnEndRound(results);

        endRoundResults = results;
        SetGameState(GameState.GameOver);
    }

    /// <summary>
    /// Speed-up screen callback; difficulty was already raised before this screen was shown.
    /// </summary>
    void OnFasterFinished() {
        ShowNextMinigame();
    }

    /// <summary>
    /// The wheel's outcome is handled by RewardWOMPrize, so its finish is ignored here.
    /// </summary>
    public void OnMinigameFinished(MinigameResults results) {
        if(results.minigameType == MinigameType.WheelOfMisfortune) return;

        // Preloading starts only while lives remain, so the load can overlap the interstitial.
        if(Lives > 0) {
            MinigameManager.Instance.TryLoadNextMinigameAsync();
        }

        SetGameState(GameState.Interstitial);
    }

    /// <summary>
    /// Ends the wheel minigame and reruns the current state's logic, which hides interstitial,
    /// speed-up and game-over screens, before applying the prize.
    /// </summary>
    public void RewardWOMPrize(MinigameWheelOfMisfortune.WOMPrizes _prize) {
        MinigameManager.Instance.EndMinigame();
        StateChangeLogic();

        Dictionary<string, object> reward = new Dictionary<string, object>();
        reward.Add("reward", _prize.ToString());

        switch(_prize) {
        case MinigameWheelOfMisfortune.WOMPrizes.None:
            GameOver();
            break;
        // Clearing the type and set returns the next minigame to the normal rotation instead of
        // another wheel.
        case MinigameWheelOfMisfortune.WOMPrizes.Life:
            Lives++;

            MinigameManager.Instance.minigameType = MinigameType.None;
            MinigameManager.Instance.SetMinigameSet(null);
            ShowNextMinigame();
            break;
        // Saves and logs the finished run, then resets all stats so play continues as a brand-new
        // run.
        case MinigameWheelOfMisfortune.WOMPrizes.Spin:
            var results = new MinigameRoundResults(this, MinigameManager.Instance);
            results.Save();
            results.LogAnalytics();

            ResetStats();

            MinigameManager.Instance.minigameType = MinigameType.None;
            MinigameManager.Instance.SetMinigameSet(null);
            ShowNextMinigame();
            break;
        case MinigameWheelOfMisfortune.WOMPrizes.Tokens:
            Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, 1);
            Inventory.Save();
            GameOver();
            break;
        // Attaches the next score-locked character to the game-over results when one remains; with
        // none left, this plays out like a plain game over.
        case MinigameWheelOfMisfortune.WOMPrizes.Character:
            var gameOverResults = new MinigameRoundResults(this, MinigameManager.Instance);
            var charDef = Unlockables.character.GetNextScoreLocked();
            if(charDef != null) {
                gameOverResults.AddUnlockedWOMCharacter(charDef);
                reward.Add("reward_character", charDef.type);
            }
            GameOver(gameOverResults);
            break;
        }

        // Logged for every prize after its handling, including the character type when one was
        // granted.
        Analytics.LogEvent(Constants.Analytics.kEvWOMEnd, reward);
    }

    /// <summary>
    /// Has no lower bound; OnInterstitialFinished treats zero or less as out of lives.
    /// </summary>
    public void RemoveLife() {
        Lives--;
    }

    public void GainLife() {
        Lives++;
    }

    public void SetStats(int lives, int score) {
        Lives = lives;
        Score = score;
    }

    /// <summary>
    /// The multiplier is applied and rounded per call, using Mathf.RoundToInt's round-half-to-even:
    /// 5 × 1.5 = 7.5 adds 8, 3 × 1.5 = 4.5 adds 4.
    /// </summary>
    public void AddScore(int amount) {
        Score += Mathf.RoundToInt(amount * ScoreMultiplier);
    }

    /// <summary>
    /// Runs after any scene load or directly for same-scene changes; it expects GameAccessors and
    /// MinigameManager instances to exist for the in-game states.
    /// </summary>
    void StateChangeLogic() {
        if(onStateChanged != null) {
            onStateChanged();
        }

        // Operate based on game states
        switch(GameState) {
        case GameState.Intro:
            break;
        // Arriving in the overworld starts the next run with fresh stats.
        case GameState.Overworld:
            // Reset stats
            ResetStats();
            break;
        // Each in-game state activates its own screen and deactivates the others, so only one of
        // interstitial, speed-up, game over or minigame is visible.
        case GameState.Interstitial:
            Analytics.areaTracker.Enter("game");
            MinigameManager.Instance.gameObject.SetActive(false);
            GameAccessors.Instance.FasterScreen.gameObject.SetActive(false);
            GameAccessors.Instance.GameInterstitial.Show(MinigameManager.Instance.currentResults, OnInterstitialFinished);
            GameAccessors.Instance.GameOver.gameObject.SetActive(false);
            break;
        case GameState.InMinigame:
            Analytics.areaTracker.Enter("game");
            GameAccessors.Instance.FasterScreen.gameObject.SetActive(false);
            GameAccessors.Instance.GameInterstitial.gameObject.SetActive(false);
            GameAccessors.Instance.GameOver.gameObject.SetActive(false);
            break;
        case GameState.Faster:
            MinigameManager.Instance.gameObject.SetActive(false);
            GameAccessors.Instance.GameInterstitial.gameObject.SetActive(false);
            GameAccessors.Instance.FasterScreen.Show(OnFasterFinished);
            GameAccessors.Instance.GameOver.gameObject.SetActive(false);
            break;
        case GameState.GameOver:
            MinigameManager.Instance.gameObject.SetActive(false);
            GameAccessors.Instance.GameInterstitial.gameObject.SetActive(false);
            GameAccessors.Instance.FasterScreen.gameObject.SetActive(false);
            GameAccessors.Instance.GameOver.Show(endRoundResults, PlayAgain, ReturnToOverworld);
            break;
        }
    }

    /// <summary>
    /// When an interstitial ad is allowed, restarting waits for the ad's callback, which restarts
    /// whether or not it timed out.
    /// </summary>
    public void PlayAgain() {
        Action _PlayAgain = () => {
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist()) {
                AudioController.StopAll(0f);
            }
            RestartGame();
        };

        if (Analytics.CanWatchInterstitial(true)) {
            Analytics.ShowInterstitialAd(null, (scope, timedOut) => {
                _PlayAgain();
            });
        } else {
            _PlayAgain();
        }
    }
    
    /// <summary>
    /// An optional reward is applied after stats are reset, so it adds to fresh values instead of
    /// being wiped.
    /// </summary>
    public void RestartGame(UpsightReward postReward = null) {
        ResetStats();

        if(postReward != null) {
            Analytics.ApplyReward(postReward);
        }
        
        MinigameManager.Instance.RestartRound();
    }

    /// <summary>
    /// Leaves the "game" tracking area first, then travels seamlessly to the overworld without the
    /// pledge scene, after an ad when one is allowed.
    /// </summary>
    public void ReturnToOverworld() {
        Analytics.areaTracker.Exit("game");
        if(Analytics.CanWatchInterstitial(true)) {
            Analytics.ShowInterstitialAd(null, (scope, timedOut) => {
                SetGameState(GameState.Overworld, _seamless: true, _requirePledge: false);
            });
        }
        else SetGameState(GameState.Overworld, true, false);
    }

    // Easy testing via play in Unity
    void FigureOutStateDebug() {
        // Get current scene
        string scene = SceneManager.GetActiveScene().name;

        // Find what state to put the game in based on scene
        if(scene == "Intro") {
            // Maps the active scene's name to a state; the Game scene starts a round directly
            // using the debug round and minigame types in GameGlobals.
            SetGameState(GameState.Intro, false);
        }
        else if(scene == "Game") {
            MinigameManager.Instance.StartRound(new RoundStartParams() {
                roundType = GameGlobals.debugRoundType,
                minigameType = GameGlobals.debugMinigameType,
                onMinigameFinished = OnMinigameFinished
            });
        }
        else if(scene == "Overworld") {
            SetGameState(GameState.Overworld, false);
        }
        else if(scene == "Shop") {
            SetGameState(GameState.Shop, false);
        }
        else {
            Debug.LogError("Unhandled scene: "+scene+" in Game state manager. Game state will not be set correctly.");
        }
    }

    /// <summary>
    /// Range with ints excludes the max, so each call adds 40 to 64 and raises the safety
    /// difficulty by one.
    /// </summary>
    public void IncreaseSafetyBonus() {
        SafetyDifficulty++;
        SafetyBonus += UnityEngine.Random.Range(40, 65);
    }

    public void ResetSafetyBonus() {
        SafetyDifficulty = 0;
        SafetyBonus = 0;
    }

    /// Used to toggle whole of the game audio muted
    public static void ToggleAudioMuted(bool _muted) {
        // The flag is stored before the controller check, so the setting is kept even when it
        // can't be applied yet.
        AudioMuted = _muted;

        if(AudioController.Instance == null) {
            return;
        }

        // Mute/unmute all audio
        AudioController.SetGlobalVolume(_muted == true ? 0f : 1f);
    }

    /// Will pull the data off the save state for audio
    public static void ResetAudioMutedToDefault() {
        // Any saved value other than 1, including the default 0, means unmuted.
        bool muted = (SaveState.GetInt("AudioMuted", 0) == 1);

        ToggleAudioMuted(muted);
        Debug.Log("Reset setting muted to: "+muted);
    }

    /// Set the default muting of the game. ie "Reset Settings"
    public static void SetDefaultAudioMuted(bool _muted) {
        // Nothing is saved when no audio controller exists, so the stored default only changes
        // while audio can be set.
        if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist() == false) {
            Debug.LogError("Trying to toggle the global audio but no Audio Controller was found");
            return;
        }
        ToggleAudioMuted(_muted);

        // Save default
        SaveState.Save("AudioMuted", _muted == true ? 1 : 0);
        SaveState.Flush();
    }

    public static bool GetAudioMuted() {
        return AudioMuted;
    }

    /// <summary>
    /// Focus events pause only while a minigame runs on the game HUD with a pause panel available,
    /// and then the pause panel is shown.
    /// </summary>
    public void SetPaused(bool _paused, bool _fromFocus = false) {
        if(_fromFocus) {
            pausedFromFocus = _paused;

            if(_paused && PanelManager.Instance != null && PanelManager.Instance.IsScreenEnabled(PanelID.GameHUD)
                && PanelManager.Instance.DoesScreenExist(PanelID.Pause) != false
                && MinigameManager.Instance != null && MinigameManager.Instance.currentMinigame != null) {
                PanelManager.Instance.SwitchToScreen(PanelID.GameHUD, PanelID.Pause);
                paused = true;
            }

            // Regaining focus while the pause panel holds the game keeps it frozen until the
            // player unpauses.
            if(!_paused && paused) {
                return;
            }
        }
        else {
            paused = _paused;
        }

        // Time scale 0 freezes scaled-time gameplay, and audio fades out or back in over 0.2
        // seconds.
        if(_paused) {
            Time.timeScale = 0f;
            AudioController.PauseAll(0.2f);
        }
        else {
            Time.timeScale = 1f;
            AudioController.UnpauseAll(0.2f);
        }

        if(MinigameManager.Instance != null) {
            MinigameManager.Instance.OnGamePaused(_paused);
        }
    }

    public void TogglePaused() {
        SetPaused(!paused);
    }

    bool pausedFromFocus;

    /// <summary>
    /// Both focus loss and app pause go through the same focus path, so either one can raise the
    /// pause panel.
    /// </summary>
    void OnApplicationFocus(bool focus) {
        SetPaused(!focus, true);
    }
    void OnApplicationPause(bool pause) {
        SetPaused(pause, true);
    }
}
