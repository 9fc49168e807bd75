/*
 * Runs one round of minigames as a persistent singleton: it builds a queue of up to seven minigame
 * definitions, loads each prefab through a MinigameLoadItem, instantiates it and drives it through
 * a per-frame state machine from intro to outro. StartRound must come first, since it stores the
 * round parameters, builds the default set and fills the queue; ShowWithNextMinigame then plays
 * each following entry. Update steps the queued loads and calls RefreshMinigameState, and
 * SetMinigameState re-enters RefreshMinigameState, so several states can pass in one frame.
 * EndMinigame snapshots results, removes the finished queue head, refills the queue when needed
 * and reports through observers and the round callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RailStationDefs;

namespace BELMEZA.Minigame {
    [RequireComponent(typeof(LocNotifier))]
    public class MinigameManager : MonoBehaviour {
        public delegate void OnPauseExitF ();
        public delegate void OnMinigameLoadedF(MinigameDef def, MiniGame miniGame);
        public delegate void OnMinigameFinishedF(MinigameResults results);

        /// <summary>
        /// Wraps one queued definition: it loads the prefab async or sync, instantiates a single
        /// MiniGame from it and tears it down again. Once Destroy has run on a created minigame,
        /// the item is marked destroyed and its Update does nothing.
        /// </summary>
        public class MinigameLoadItem {
            public delegate void OnPrefabLoadedF();
            public readonly MinigameDef def;
            private readonly DebugLogging logger;

            public MinigameLoadItem(MinigameDef def, DebugLogging logger) {
                this.def = def;
                this.logger = logger;
                asyncRequest = null;
                destroyed = false;
                // Seven-second guard on async loads, stepped manually in Update; when it
                // completes, LoadPrefab switches to a synchronous load.
                asyncTimeout = new UTimer(7f);
                asyncTimeout.autoLoop = false;
                // Stopped at construction so it only counts while an async request is pending.
                asyncTimeout.Stop();
            }

            public MiniGame minigame { get; private set; }

            public ResourceRequest asyncRequest { get; private set; }

            public bool destroyed { get; private set; }

            public OnPrefabLoadedF onPrefabLoaded;

            private bool loaded;
            private GameObject loadedPrefab;
            private UTimer asyncTimeout;

            /// <summary>
            /// A second async call while a request is pending returns early, so the timeout handler
            /// is attached once per request. A sync call clears asyncRequest and loads at once,
            /// which is also how the timeout handler finishes a stalled load.
            /// </summary>
            public void LoadPrefab(bool async = true) {
                if (loaded) return;

                if (async) {
                    if (asyncRequest != null) return;
                    asyncRequest = Resources.LoadAsync<GameObject>(def.GetResourcePath());
                    logger.Log(string.Format("loading minigame '{0}' ASYNC", def.id));
                    asyncTimeout.onComplete += () => {
                        logger.Log(string.Format("async minigame load failed for '{0}'. this should never happen though", def.id));
                        LoadPrefab(false);
                    };
                    asyncTimeout.Start();
                }
                else {
                    asyncRequest = null;
                    SetLoadedPrefab(Resources.Load<GameObject>(def.GetResourcePath()));
                    logger.Log(string.Format("loaded minigame '{0}' SYNC", def.id));
                }
            }

            /// <summary>
            /// Sets the prefab and the loaded flag before raising onPrefabLoaded, so a listener
            /// that calls Create or GetPrefab sees the prefab already stored.
            /// </summary>
            void SetLoadedPrefab(GameObject prefab) {
                loadedPrefab = prefab;
                loaded = true;
                if (onPrefabLoaded != null) onPrefabLoaded();
            }

            void OnLoadAsyncPrefab(GameObject prefab) {
                logger.Log(string.Format("loaded minigame '{0}' ASYNC", def.id));
                SetLoadedPrefab(prefab);
                // Stops the timeout after the load so its handler cannot start a second,
                // synchronous load.
                asyncTimeout.Stop();
                asyncRequest = null;
            }

            /// <summary>
            /// Polls the async request once per frame; the manager calls this for every queued item
            /// even while the game is paused, so loads keep progressing.
            /// </summary>
            public void Update() {
                if (destroyed) return;
                asyncTimeout.Step(Time.deltaTime);
                if (!loaded && asyncRequest != null && asyncRequest.isDone) {
                    OnLoadAsyncPrefab(asyncRequest.asset as GameObject);
                }
            }

            /// <summary>
            /// Returns the prefab by the fastest available route: already loaded, a finished async
            /// request collected now, or a blocking synchronous load. It therefore returns a prefab
            /// even when the async load is still running.
            /// </summary>
            public GameObject GetPrefab() {
                if (loaded) return loadedPrefab;
                if (asyncRequest != null && asyncRequest.isDone) {
                    OnLoadAsyncPrefab(asyncRequest.asset as GameObject);
                    return loadedPrefab;
                }
                LoadPrefab(false);
                return loadedPrefab;
            }

            /// <summary>
            /// Only one instance is made per item; repeated calls return the same MiniGame until
            /// Destroy clears it.
            /// </summary>
            public MiniGame Create(RoundType roundType, MinigameType minigameType) {
                if (minigame != null) return minigame;

                var prefab = GetPrefab();
                if (prefab == null) {
                    Debug.LogError(string.Format("Failed to create minigame prefab for {0}", def.id));
                    return null;
                }
                // Parented under the manager so the minigame shows and hides with it.
                var gameObj = Instantiate(prefab, MinigameManager.Instance.transform);
                minigame = gameObj.GetComponent<MiniGame>();
                minigame.Init(def, roundType, minigameType);
                minigame.gameObject.SetActive(true);
                return minigame;
            }

            /// <summary>
            /// Passing instant uses DestroyImmediate so the old minigame is gone before the next
            /// one is created in the same frame. After Destroy, Helpers.ClearMemory is called and
            /// the item is marked destroyed.
            /// </summary>
            public void Destroy(bool instant = false) {
                if (destroyed) return;

                // With nothing instantiated the item is left as it was, not marked destroyed, and
                // can still be used.
                if (minigame == null) {
                    return;
                }

                if (instant) {
                    GameObject.DestroyImmediate(minigame.gameObject);
                }
                else {
                    GameObject.Destroy(minigame.gameObject);
                }
                minigame = null;

                loadedPrefab = null;
                destroyed = true;
                asyncRequest = null;
                Helpers.ClearMemory();

                logger.Log(string.Format("destroyed minigame {0}", def.id));
            }
        }

        DebugLogging logger = new DebugLogging(DebugLogging.DebugTypes.None);
        public static MinigameManager Instance;

        public MinigameType minigameType;

        /// <summary>
        /// Head of the list is the minigame being played or next to play; EndMinigame removes it
        /// when that minigame finishes.
        /// </summary>
        List<MinigameLoadItem> minigamesQueue;
        const int kNumQueuedGames = 7; // how many are pre-loaded at any given time for rapid kickoff.
        bool roundStarted;
        MinigameLoadItem currentLoadItem;

        bool activeMinigameSuccess;         // whether last minigame has completed successfully.
        bool minigameOutroActive;           // if we should show success/fail outro before minigame finishes.
        public RoundType roundType { get { return roundParams.roundType; } }
        public MinigameSet currentMinigameSet { get; private set; }
        public int NumMinigamesPlayed { get; private set; }
        public int NumRoundsPlayedThisSession { get; private set; }
        MinigameSet defaultMinigameSet;

        public MiniGame currentMinigame { get; private set; }
        public MinigameDef currentMinigameDef { get { return currentMinigame != null ? currentMinigame.def : null; } }
        public MinigameResults currentResults { get; private set; }

        public bool active { get { return gameObject.activeSelf; } }
        public float TimePlaying { get { return timePlaying; } }
        public MinigameStates State {
            get {
                if (!currentMinigame) return MinigameStates.NoLoaded;
                return currentMinigame.state;
            }
        }

        OnMinigameLoadedF onMinigameLoaded;

        float postGameTimeRemaining;
        float preGameTimeRemaining;
        bool shownGameHUD;

        float timePlaying;

        /// <summary>
        /// Listener actions per state, filled by RegisterEventListener and run by TriggerCallbacks;
        /// the keys are created in SetupCallbacks.
        /// </summary>
        Dictionary<MinigameStates, List<Action>> minigameCallbacks;

        public int numMinigamesPlayedSinceInterstitial { get; private set; }
        public RoundStartParams roundParams { get; private set; }

        /// <summary>
        /// A second instance destroys itself, so the first one stays the singleton across scene
        /// loads. The interstitial listener resets the count of minigames played since the last
        /// interstitial.
        /// </summary>
        void Awake() {
            if (Instance != null) {
                GameObject.Destroy(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);

            minigamesQueue = new List<MinigameLoadItem>();
            SetupCallbacks();

            Observers.system.Listen<SystemObserver.OnRefreshInterstitial>(this, ev => {
                numMinigamesPlayedSinceInterstitial = 0;
            });
        }

        void OnDestroy() {
            Observers.RemoveAll(this);
        }

        /// <summary>
        /// Queued loads are stepped before the pause check, so prefabs keep loading while the game
        /// is paused. Time and state only advance when unpaused and a minigame exists.
        /// </summary>
        void Update() {
            for (var i = 0; i < minigamesQueue.Count; i++) {
                minigamesQueue[i].Update();
            }

            if (GameStateManager.Instance.paused) return;
            if (currentMinigame == null) return;

            timePlaying += Time.deltaTime;

            if (HUDManager.instance != null && State == MinigameStates.InPlay) {
                if (!GameStateManager.Instance.GameGlobals.debugHideUI) {
                    Panel panel = PanelManager.Instance.Get(PanelID.GameHUD);
                    // shownGameHUD is only reset in StartRound, so the disable-then-enable of the
                    // HUD panel happens once per round, on the first InPlay frame.
                    if (!shownGameHUD) {
                        PanelManager.Instance.DisableScreen(PanelID.GameHUD);
                        PanelManager.Instance.EnableScreen(PanelID.GameHUD);
                        shownGameHUD = true;
                    }

                    if (minigameType == MinigameType.WheelOfMisfortune)
                        HUDManager.instance.HideProgress();
                    else {
                        HUDManager.instance.ShowProgress();
                        HUDManager.instance.SetProgressBar(currentMinigame.GetTimeRemainingRatio());
                    }

                    // The pause button is hidden in Safety rounds and for WheelOfMisfortune, which
                    // also hides the progress bar.
                    HUDManager.instance.SetPauseButtonVisible(roundType != RoundType.Safety && minigameType != MinigameType.WheelOfMisfortune);
                }
            }

            RefreshMinigameState();
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void Show() {
            gameObject.SetActive(true);
        }

        public void ClearMinigameQueue() {
            minigamesQueue.Clear();
        }

        public void RestartRound() {
            StartRound(roundParams);
        }

        /// <summary>
        /// Resets the per-round counters, builds the queue and starts its first entry at once.
        /// </summary>
        public void StartRound(RoundStartParams startParams) {
            // roundParams has to be set before BuildDefaultMinigameSet, because roundType reads it
            // and the default pool depends on it. In the same way, minigameType is assigned before
            // the default set reads it.
            roundParams = startParams;
            roundStarted = true;

            shownGameHUD = false;

            minigameType = startParams.minigameType;
            onMinigameLoaded = null;

            BuildDefaultMinigameSet();
            SetMinigameSet(startParams.minigameSet);

            if (GameAccessors.Instance != null) {
                GameAccessors.Instance.GameInterstitial.InitRound(startParams);
            }

            timePlaying = 0;
            NumMinigamesPlayed = 0;
            NumRoundsPlayedThisSession++;

            SaveState.minigame.daily.numConsecutiveWins.value = 0;
            // Assumes the queue has at least one entry; an empty queue makes this index throw.
            StartMinigame(minigamesQueue[0]);

            Observers.game.Dispatch(new GameObserver.MinigameRoundStarted() { startParams = startParams });
        }

        void AssertRoundStarted() {
            if (!roundStarted) {
                Debug.LogError("Minigame round has not started yet, you shouldn't be calling this");
            }
        }

        public void RestartActiveMinigame() {
            ShowWithNextMinigame();
        }

        /// <summary>
        /// Shows the MinigameManager, throwing in the next minigame in the queue
        /// </summary>
        public void ShowWithNextMinigame(OnMinigameLoadedF onMinigameLoaded = null) {
            // The optional callback replaces any earlier one and runs once the next minigame is
            // instantiated. If the manager is still visible, the running minigame is ended first;
            // that removes it from the queue, so index 0 is then the following one.
            AssertRoundStarted();
            this.onMinigameLoaded = onMinigameLoaded;
            if (active) {
                logger.Log("MinigameManager is already active when showing next minigame! this is not advised...");
                EndMinigame();
            }
            StartMinigame(minigamesQueue[0]);
        }

        /// <summary>
        /// Starts loading the queue head in the background so a later ShowWithNextMinigame finds it
        /// ready; returns false only when the queue is empty.
        /// </summary>
        public bool TryLoadNextMinigameAsync() {
            if (minigamesQueue.Count == 0) return false;
            minigamesQueue[0].LoadPrefab(true);
            return true;
        }

        /// <summary>
        /// Closes the MinigameManager, calling the callback with results as defined when this minigame was started.
        /// </summary>
        public void EndMinigame() {
            bool earlyExit = minigameOutroActive == false;  // if minigameOutroActive is true, we never exited early!
            // Results are built before the load item is destroyed, because the constructor reads
            // currentMinigame.
            currentResults = new MinigameResults(activeMinigameSuccess, earlyExit, GameStateManager.Instance, this);

            if (activeMinigameSuccess == false) {
                SaveState.minigame.daily.numConsecutiveWins.value = 0;
            }
            else {
                SaveState.minigame.daily.numConsecutiveWins.value++;
            }
            NumMinigamesPlayed++;
            numMinigamesPlayedSinceInterstitial++;

            Observers.game.Dispatch(new GameObserver.MinigameComplete() { results = currentResults });

            // Destroyed immediately and then removed as the queue head. The queue is refilled only
            // when it is now empty or there is no set, and never in single-minigame rounds.
            currentLoadItem.Destroy(true);
            currentLoadItem = null;
            minigamesQueue.RemoveAt(0);

            // If we're now out of minigames OR current set doesn't exist, get a new one!            
            if (!roundParams.singleMinigameRound && ShouldRefreshMinigameSet()) {
                SetMinigameSet(currentMinigameSet);
            }

            // NOW CLEAN UP
            Close();

            // Saving and analytics run after Close, and the round's finished callback runs last,
            // so it sees the stored stats and a hidden manager.
            currentResults.Save();
            currentResults.LogAnalytics();

            if (roundParams.onMinigameFinished != null) {
                roundParams.onMinigameFinished(currentResults);
            }
        }

        /// <summary>
        /// The first report from the minigame only records the outcome and enters Success or Fail,
        /// which starts the post-game delay and outro. A second report while the outro is active
        /// ends the minigame at once. Because minigameOutroActive is set here, EndMinigame reports
        /// earlyExit as false only after this first report.
        /// </summary>
        void OnMinigameComplete(bool success) {
            // If the minigame ends by itself (not via early pause exit), proceed with results.
            if (minigameOutroActive) {
                EndMinigame();
            }
            else {
                activeMinigameSuccess = success;
                minigameOutroActive = true;
                if (success)
                    SetMinigameState(MinigameStates.Success);
                else
                    SetMinigameState(MinigameStates.Fail);
            }
        }

        /// <summary>
        /// Called when the player taps the pause menu's close button.
        /// </summary>
        public void PauseExit() {
            // Safety rounds end the minigame normally, with results, before leaving. Every round
            // type then runs onPauseExit, closes, and dispatches RoundComplete with null results.
            if (currentMinigame == null)
                return;

            if (roundType == RoundType.Safety) {
                PanelManager.Instance.DisableScreen(PanelID.Pause);
                EndMinigame();
            }

            if (roundParams.onPauseExit != null) {
                roundParams.onPauseExit();
            }

            Close();
            OnEndRound();
        }

        public void OnEndRound(MinigameRoundResults results = null) {
            logger.Log("round ended!");
            if (results != null) {
                results.Save();
                results.LogAnalytics();
            }
            Observers.game.Dispatch(new GameObserver.RoundComplete() { results = results });
        }

        /// <summary>
        /// Hides the manager, destroys any remaining load item, restores 60 fps and turns off the
        /// game HUD.
        /// </summary>
        void Close() {
            Hide();

            if (currentLoadItem != null) {
                currentLoadItem.Destroy();
                currentLoadItem = null;
            }

            Application.targetFrameRate = 60;

            PanelManager.Instance.DisableScreen(PanelID.GameHUD);
            LocNotifier.instance.RefreshAllLocalizedText();
        }

        #region MINIGAME STATE
        /// <summary>
        /// Runs one step of the state machine. Transitions made through SetMinigameState call back
        /// into this method, so a single frame can pass through several states, for example Success
        /// to PostGameDelayVictory to PostGameDelay.
        /// </summary>
        public void RefreshMinigameState() {
            switch (State) {
                case MinigameStates.NoLoaded:

                    break;

                case MinigameStates.NotStarted:
                    // The completion handler is attached once, while the minigame is in
                    // NotStarted; each new minigame instance gets its own subscription.
                    currentMinigame.OnMinigameFinishedDelegate += (bool success) => {
                        OnMinigameComplete(success);
                    };

                    // and off we go!
                    SetMinigameState(MinigameStates.ShowingIntro);
                    break;

                case MinigameStates.ShowingIntro:
                    // when intro is done, go to next state
                    if (currentMinigame.IsIntroOver()) {
                        preGameTimeRemaining = currentMinigame.PreGameTime;
                        SetMinigameState(MinigameStates.PreGameDelay);
                    }
                    break;

                // The countdown goes down by frame time. With a PreGameTime of 0.5 at 60 fps it
                // takes about 30 frames, and InPlay starts on the first frame where the remaining
                // time is at or below zero.
                case MinigameStates.PreGameDelay:
                    if (preGameTimeRemaining <= 0){
                        // off we go!
                        SetMinigameState(MinigameStates.InPlay);
                    }
                    else {
                        preGameTimeRemaining -= Time.deltaTime;
                    }
                    break;

                case MinigameStates.InPlay:
                    if (GameStateManager.Instance.paused) {
                        break;
                    }

                    TriggerCallbacks(MinigameStates.InPlay);
                    currentMinigame.UpdateGamePlay();
                    // UpdateGamePlay can finish the minigame and change state, and
                    // PostUpdateGamePlay then runs only if play is still going.
                    if (State == MinigameStates.InPlay) {
                        currentMinigame.PostUpdateGamePlay();
                    }
                    break;

                case MinigameStates.Success:
                    // Success and Fail both load the post-game delay from the minigame and pass
                    // through their own delay state into the shared PostGameDelay.
                    postGameTimeRemaining = currentMinigame.PostGameTime;
                    SetMinigameState(MinigameStates.PostGameDelayVictory);
                    break;

                case MinigameStates.Fail:
                    postGameTimeRemaining = currentMinigame.PostGameTime;
                    SetMinigameState(MinigameStates.PostGameDelayDefeat);
                    break;

                // PostGameDelayUpdate runs every frame of the delay, including the frame that
                // moves on to ShowingOutro.
                case MinigameStates.PostGameDelay:
                    // when this delay is over, go to next state
                    currentMinigame.PostGameDelayUpdate();
                    if (postGameTimeRemaining <= 0) {
                        SetMinigameState(MinigameStates.ShowingOutro);
                    }
                    else {
                        postGameTimeRemaining -= Time.deltaTime;
                    }
                    break;

                case MinigameStates.ShowingOutro:
                    currentMinigame.OutroUpdate();
                    if (currentMinigame.IsOutroOver()) {
                        EndMinigame();
                    }
                    break;
            }
        }

        /// <summary>
        /// Kind of a hack to end the game and show outro early.
        /// </summary>
        public void ShowOutro() {
            // Clears the post-game timer and jumps straight to the outro, skipping whatever states
            // come between.
            postGameTimeRemaining = 0f;
            SetMinigameState(MinigameStates.ShowingOutro);
        }

        /// <summary>
        /// Pushes the state to the minigame, runs the side effects and callbacks for that state,
        /// then refreshes the state machine immediately. Safety rounds raise the safety bonus on
        /// success and reset it on failure.
        /// </summary>
        void SetMinigameState(MinigameStates state) {
            currentMinigame.SetState(state);

            switch (state) {
                case MinigameStates.Success:
                    if (roundType == RoundType.Safety) {
                        GameStateManager.Instance.IncreaseSafetyBonus();
                    }
                    // trigger callbacks AFTER logic above is processed, in case callbacks look at state.
                    TriggerCallbacks(state);
                    break;
                case MinigameStates.Fail:
                    if (roundType == RoundType.Safety) {
                        GameStateManager.Instance.ResetSafetyBonus();
                    }
                    // trigger callbacks AFTER logic above is processed, in case callbacks look at state.
                    TriggerCallbacks(state);
                    break;
                case MinigameStates.ShowingIntro:
                case MinigameStates.PreGameDelay:
                case MinigameStates.ShowingOutro:
                case MinigameStates.PostGameDelay:
                    TriggerCallbacks(state);
                    break;
                // Both delay variants are mapped at once to PostGameDelay, so callbacks only ever
                // fire for the shared state.
                case MinigameStates.PostGameDelayDefeat:    // just use the one delay state for both
                    SetMinigameState(MinigameStates.PostGameDelay);
                    break;
                case MinigameStates.PostGameDelayVictory:   // just use the one delay state for both
                    SetMinigameState(MinigameStates.PostGameDelay);
                    break;
                // Entering play fires the one-shot Started callbacks; the InPlay callbacks fire
                // each frame from RefreshMinigameState instead.
                case MinigameStates.InPlay:
                    TriggerCallbacks(MinigameStates.Started);
                    break;
            }

            // This re-entry is what lets one call run several transitions in a row.
            RefreshMinigameState();
        }
        
        #endregion MINIGAME STATE

        bool ShouldRefreshMinigameSet() {
            return minigamesQueue.Count == 0 || currentMinigameSet == null;
        }

        /// <summary>
        /// A null or empty set falls back to the default set, so BuildDefaultMinigameSet must have
        /// run first, as StartRound ensures.
        /// </summary>
        public void SetMinigameSet(MinigameSet newSet) {
            if (newSet == null || newSet.minigames.Count == 0) {
                newSet = defaultMinigameSet;
            }
            currentMinigameSet = newSet;
            SetMinigameSet(newSet.minigames, newSet.order);
        }

        void SetMinigameSet(List<MinigameDef> minigames, MinigameOrder order) {
            // Works on a copy, so shuffling does not reorder the set's own list. Orders other than
            // WeightedRandom keep the list order.
            var shuffledList = new List<MinigameDef>(minigames);
            if (order == MinigameOrder.WeightedRandom) {
                Helpers.WeightedShuffle(shuffledList, OnGetMinigameWeight);
            }

            minigamesQueue.Clear();
            // Only the first kNumQueuedGames entries are queued: 12 definitions give 7 queued
            // items, and 3 give 3.
            int numGamesToQueue = Mathf.Min(shuffledList.Count, kNumQueuedGames);
            for (int i = 0; i < numGamesToQueue; i++) {
                minigamesQueue.Add(new MinigameLoadItem(shuffledList[i], logger));
            }
            if (minigamesQueue.Count == 0) {
                logger.LogError("No minigames found in queue!");
            }
        }

        /// <summary>
        /// Debug rounds use the single definition named in the game globals. QuickPlay and
        /// DumbestOfTheDumb pool ten minigame types. Every other round type uses the current
        /// minigameType. The result is always shuffled by weight.
        /// </summary>
        void BuildDefaultMinigameSet() {
            var defaults = new List<MinigameDef>();

            // fill it in!
            switch (roundType) {
                case RoundType.Debug:
                    var debugId = GameStateManager.Instance.GameGlobals.debugGameId;
                    defaults.Add(Defs.minigames.Get(debugId));
                    break;
                case RoundType.QuickPlay:
                case RoundType.DumbestOfTheDumb:
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Extreme));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Medieval));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Outdoors));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Rio));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Track));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Space));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Water));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Winter));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.School));
                    defaults.AddRange(Defs.minigames.GetMinigames(MinigameType.Train));
                    break;

                default:
                    defaults.AddRange(Defs.minigames.GetMinigames(minigameType));
                    break;
            }
            defaultMinigameSet = new MinigameSet() {
                minigames = defaults,
                order = MinigameOrder.WeightedRandom
            };
        }

        /// <summary>
        /// Weight function passed to Helpers.WeightedShuffle. It returns 0 for the definition now
        /// playing, or for the last results' definition when none is playing, and otherwise starts
        /// from def.weight.
        /// </summary>
        float OnGetMinigameWeight(MinigameDef def) {
            // avoid repeating the same minigame twice in a row.
            if ((currentMinigameDef ?? currentResults?.def) == def) return 0f;

            // compute a de-weighting based on whether we've played this recently.
            var numGamesDecay = Analytics.config.GetInt("num_minigame_version_decay_games");
            var numRoundsDecay = Analytics.config.GetInt("num_minigame_version_decay_rounds");

            var weight = def.weight;
            var decay = 0f;
            if (numGamesDecay > 0) {
                decay *= Mathf.Max(1f - (NumMinigamesPlayed / (float)numGamesDecay), 0f);
            }
            if (numRoundsDecay > 0) {
                var roundsPlayed = Instance.NumRoundsPlayedThisSession;
                decay *= Mathf.Max(1f - (roundsPlayed / (float)numRoundsDecay), 0f);
            }
            weight += decay;
            return weight;
        }

        /// <summary>
        /// Resets the outcome flags and sets the frame rate from the definition; a value of 0 or
        /// below means 60. It destroys the previous load item immediately, then starts the new one.
        /// If an async load is still running, the start waits for onPrefabLoaded.
        /// </summary>
        void StartMinigame(MinigameLoadItem loadItem) {
            activeMinigameSuccess = false;
            minigameOutroActive = false;

            // Showing the minigame manager owns fade transitions for now
            Show();

            // default is 60fps. will be set to desired level if specified.
            var fps = 60;
            if (loadItem.def != null) {
                fps = loadItem.def.fps > 0 ? loadItem.def.fps : 60;
            }
            Application.targetFrameRate = fps;

            if (currentLoadItem != null) {
                currentLoadItem.Destroy(true);
            }
            currentLoadItem = loadItem;

            if (loadItem.asyncRequest != null && !loadItem.asyncRequest.isDone) {
                logger.Log(string.Format("waiting for minigame '{0}' async load before starting...", loadItem.def.id));
                loadItem.onPrefabLoaded += () => {
                    OnStartMinigame(loadItem);
                };
            } else {
                OnStartMinigame(loadItem);
            }
        }

        /// <summary>
        /// When Create fails, the method returns with the state still NoLoaded, so Update does
        /// nothing further. The one-shot loader callback runs before the round's callback. Setting
        /// NotStarted immediately subscribes to completion and moves into the intro.
        /// </summary>
        void OnStartMinigame(MinigameLoadItem loadedItem) {
            currentMinigame = loadedItem.Create(roundType, minigameType);
            if (currentMinigame == null) {
                Debug.LogError(string.Format("Failed to start minigame with minigame '{0}'", loadedItem.def.id));
                return;
            }

            logger.Log(string.Format("showing minigame '{0}'", currentLoadItem.def.id));

            if (onMinigameLoaded != null)
                onMinigameLoaded(loadedItem.def, currentMinigame);

            if (roundParams.onMinigameLoaded != null)
                roundParams.onMinigameLoaded(loadedItem.def, currentMinigame);

            SetMinigameState(MinigameStates.NotStarted);

            Observers.game.Dispatch(new GameObserver.MinigameStarted() { roundParams = roundParams, minigame = currentMinigame});
        }

        #region MINIGAME CALLBACKS

        /// <summary>
        /// Adds each non-null action from the listener to its state's list. The same listener
        /// registered twice runs twice, and DeregisterEventListener removes one copy per call.
        /// </summary>
        public void RegisterEventListener(MinigameEventListener evtListener) {            
            if (!evtListener) {
                return;
            }

            RegisterStateToAction(MinigameStates.ShowingIntro, evtListener.GetMinigameIntro());
            RegisterStateToAction(MinigameStates.PreGameDelay, evtListener.GetMinigamePreGame());
            RegisterStateToAction(MinigameStates.Started, evtListener.GetMinigameStarted());
            RegisterStateToAction(MinigameStates.InPlay, evtListener.GetMinigameUpdate());
            RegisterStateToAction(MinigameStates.PostGameDelay, evtListener.GetMinigamePostGame());
            RegisterStateToAction(MinigameStates.Success, evtListener.GetMinigameSuccess());
            RegisterStateToAction(MinigameStates.Fail, evtListener.GetMinigameFailed());
            RegisterStateToAction(MinigameStates.ShowingOutro, evtListener.GetMinigameOutro());


            RegisterStateToAction(MinigameStates.Paused, evtListener.GetPaused());
            RegisterStateToAction(MinigameStates.Unpaused, evtListener.GetUnpaused());
        }

        public void DeregisterEventListener(MinigameEventListener evtListener) {
            if (!evtListener) {
                return;
            }

            DeregisterStateToAction(MinigameStates.ShowingIntro, evtListener.GetMinigameIntro());
            DeregisterStateToAction(MinigameStates.PreGameDelay, evtListener.GetMinigamePreGame());
            DeregisterStateToAction(MinigameStates.Started, evtListener.GetMinigameStarted());
            DeregisterStateToAction(MinigameStates.InPlay, evtListener.GetMinigameUpdate());
            DeregisterStateToAction(MinigameStates.PostGameDelay, evtListener.GetMinigamePostGame());
            DeregisterStateToAction(MinigameStates.Success, evtListener.GetMinigameSuccess());
            DeregisterStateToAction(MinigameStates.Fail, evtListener.GetMinigameFailed());
            DeregisterStateToAction(MinigameStates.ShowingOutro, evtListener.GetMinigameOutro());

            DeregisterStateToAction(MinigameStates.Paused, evtListener.GetPaused());
            DeregisterStateToAction(MinigameStates.Unpaused, evtListener.GetUnpaused());
        }

        /// <summary>
        /// Indexes directly, so the state must be one of the keys created in SetupCallbacks.
        /// </summary>
        void RegisterStateToAction(MinigameStates state, Action act) {
            if (act != null) {
                minigameCallbacks[state].Add(act);
            }
        }

        void DeregisterStateToAction(MinigameStates state, Action act) {
            if (act != null) {
                minigameCallbacks[state].Remove(act);
            }            
        }

        /// <summary>
        /// Creates an empty list for every state a listener can register for; states without a key,
        /// such as NotStarted, are skipped by TriggerCallbacks.
        /// </summary>
        void SetupCallbacks () {
            minigameCallbacks = new Dictionary<MinigameStates, List<Action>>();
            minigameCallbacks.Add(MinigameStates.ShowingIntro, new List<Action>());
            minigameCallbacks.Add(MinigameStates.PreGameDelay, new List<Action>());
            minigameCallbacks.Add(MinigameStates.InPlay, new List<Action> ());
            minigameCallbacks.Add(MinigameStates.PostGameDelay, new List<Action>());
            minigameCallbacks.Add(MinigameStates.Success, new List<Action>());
            minigameCallbacks.Add(MinigameStates.Fail, new List<Action>());
            minigameCallbacks.Add(MinigameStates.ShowingOutro, new List<Action>());
            minigameCallbacks.Add(MinigameStates.Started, new List<Action>());
            minigameCallbacks.Add(MinigameStates.Paused, new List<Action>());
            minigameCallbacks.Add(MinigameStates.Unpaused, new List<Action>());
        }

        /// <summary>
        /// Runs the actions in registration order. A callback must not register or deregister an
        /// action for the state being triggered, since changing a List during foreach throws.
        /// </summary>
        void TriggerCallbacks(MinigameStates state) {
            if (minigameCallbacks.ContainsKey(state)) {
                var callbacks = minigameCallbacks[state];

                foreach (var cb in callbacks) {
                    cb();
                }
            }
        }

        /// <summary>
        /// Maps the pause flag to the Paused or Unpaused callbacks. It does not change the
        /// manager's state machine, which reads the pause flag from GameStateManager itself.
        /// </summary>
        public void OnGamePaused(bool _paused) {
            if (_paused) {
                TriggerCallbacks(MinigameStates.Paused);
            }
            else {
                TriggerCallbacks(MinigameStates.Unpaused);
            }
        }

        #endregion MINIGAME CALLBACKS
    }
}
