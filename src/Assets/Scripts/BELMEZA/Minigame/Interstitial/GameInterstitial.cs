/*
 * Shows the between-rounds screen of a minigame: three life frames built from a weighted random
 * vehicle, a background prefab picked by round and minigame type, flag colours, score-boost
 * widgets and a total score that counts up. InitRound must run before Show uses the lives array,
 * and Show calls it itself on first use. Show stores the results and callback and arms two timers.
 * Update then animates the score, plays the lost-life kill after closeDelta and calls TryClose
 * after displayTime. TryClose either queues the extra-life ad popup and waits for its answer, or
 * calls Close straight away. Close hides the object and hands the stored results to onClose.
 */
using System;
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame
{
    public class GameInterstitial : MonoBehaviour
    {
        [Header("Hierarchy")]
        [SerializeField] private Transform lifeFramesContainer;
        [SerializeField] private Text txtTotalScore;
        [SerializeField] private Text txtLevelCompleteScore;
        [SerializeField] private Text txtScoreBoost;
        [SerializeField] private Transform backgroundParent;

        [SerializeField] private GameObject scoreBoostSticker;
        [SerializeField] private Text scoreBoostStickerText;
        [SerializeField] private Sprite[] scoreBoostSprites;

        [Header("Prefabs")]
        [SerializeField] private GameObject watchAdPopupImagePrefab;

        [Header("Tuning")]
        [SerializeField] private float displayTime = 1.3f;

        /// <summary>
        /// Flag objects recoloured in Show with the current minigame type's flag colour.
        /// </summary>
        [SerializeField] GameObject[] flags;

        private MinigameResults results;
        private bool initialised;
        /// <summary>
        /// Time.fixedTime after which Update plays the kill on the lost life; set in Show to now
        /// plus closeDelta.
        /// </summary>
        private float timeToClose = 0.0f;
        /// <summary>
        /// Despite its name, this only gates the one-off lost-life kill in Update; the actual close
        /// is driven by finishTime and closing.
        /// </summary>
        private bool wantsClose = false;
        /// <summary>
        /// Set by TryClose so Close runs once per Show; cleared again by Show and Restart.
        /// </summary>
        private bool closing = false;
        private OnCloseF onClose = null;
        private bool hideOnClose;

        /// <summary>
        /// For example, with the default displayTime of 1.3, a lost life is killed 0.3 s after Show
        /// and the screen closes at 1.3 s.
        /// </summary>
        private float closeDelta = 0.3f;
        private float finishTime = 0.0f;
        /// <summary>
        /// Score currently shown, which eases towards the manager's score in Update.
        /// </summary>
        private int currentScore = 0;

        /// <summary>
        /// Prefab that the current background instance was made from, compared in Show so that an
        /// unchanged prefab is reused and not rebuilt.
        /// </summary>
        private GameObject backgroundPrefab;
        private GameObject background;

        private InterstitialLifeUI[] lives;
        /// <summary>
        /// Static, so it survives across instances and rounds; InitRound leaves this def out of the
        /// pool so the same vehicle is not picked twice in a row, unless only one def exists.
        /// </summary>
        private static InterstitialLifeDef lastSelectedLife;
        
        
        public void InitRound(RoundStartParams startParams)
        {
            initialised = true;

            // trying something new w/ selecting the vehicle randomly:
            // - i'd rather have a random selector than a shuffled-then-enumerated list because i basically
            //   can guarantee that we'll never see the same vehicle (or 1/numVehicles distribution)
            var pool = new List<InterstitialLifeDef>();
            foreach (var def in Defs.misc.interstitialLifeDefs.Values)
            {
                if (def == lastSelectedLife && Defs.misc.interstitialLifeDefs.Count > 1)
                {
                    continue;
                }
                pool.Add(def);
            }
            
            // Weighted pick over the remaining defs, using each def's selectWeight.
            var vehicle = Helpers.GetWeightedRandom(pool, (item) => item.selectWeight);
            lastSelectedLife = vehicle;
            
            var vehicleGo = Resources.Load<GameObject>(vehicle.path);
            if (vehicleGo == null)
            {
                Debug.LogError($"failed to load interstitial life at '{vehicle.path}'");
                // Falls back to the def registered as "default" when the chosen def's resource
                // path does not load.
                vehicleGo = Resources.Load<GameObject>(Defs.misc.GetInterstitialLife("default").path);
            }

            Helpers.RemoveAllChildren(lifeFramesContainer);
            // Always three frames. With spacing s, the formula -(i - 1) * s puts frame 0 at world
            // x = +s, frame 1 at 0 and frame 2 at -s, keeping each prefab's own y and z.
            lives = new InterstitialLifeUI[3];
            for (int i = 0; i < 3; i++)
            {
                var go = Instantiate(vehicleGo, lifeFramesContainer);
                go.transform.position = new Vector3(-(i - 1) * vehicle.spacing, go.transform.position.y, go.transform.position.z);
                lives[i] = go.GetComponent<InterstitialLifeUI>();
                lives[i].Init(vehicle);
            }
        }

        public void Show(MinigameResults results, OnCloseF onClose = null, bool hideOnClose = true)
        {
            // going this route to make MinigameResults show on RoundSucceded and RoundFailed calls for more control
            if (!initialised)
            {
                // Lazy setup, so Show also works when no InitRound call came first.
                InitRound(MinigameManager.Instance.roundParams);
            }

            this.results = results;
            this.onClose = onClose;
            this.hideOnClose = hideOnClose;

            gameObject.SetActive(true);

            // Frames whose index is above the remaining Lives play their killed state. On a win,
            // the frame at index Lives does too. For example, with Lives = 1, frame 2 plays
            // killed, and frame 1 as well if the round was won. On a loss, frame 1 is instead
            // killed later in Update with its sound.
            for (int i = 0; i < lives.Length; i++)
            {
                var life = lives[i];
                if (i > GameStateManager.Instance.Lives)
                {
                    life.PlayKilled();
                }
                if (results.won && (i == GameStateManager.Instance.Lives))
                {
                    life.PlayKilled();
                }
            }

            var prefab = GetBackgroundPrefab();

            // setup background. if it's the same then just use the old one, else destroy old one and create new one
            if (backgroundPrefab != prefab)
            {
                if (background != null)
                {
                    Destroy(background);
                }

                backgroundPrefab = prefab;
                background = Instantiate(backgroundPrefab, backgroundParent);
            }

            closing = false;
            wantsClose = true;
            // Both timers use Time.fixedTime, so they are measured against the same clock that
            // Update checks.
            finishTime = Time.fixedTime + displayTime;
            timeToClose = Time.fixedTime + closeDelta;

            // show scoreboost widget if necessary
            txtScoreBoost.transform.parent.gameObject.SetActive(results.scoreMultiplier > 1.0f);

            if (results.levelScoreBoostMultiplier > 1f)
            {
                scoreBoostSticker.SetActive(true);
                scoreBoostStickerText.text = "x" + results.levelScoreBoostMultiplier.ToString("#.#");
                // need to make sure this is inbounds (1-3x can map to 1-5)
                int spriteIdx = (int)((results.levelScoreBoostMultiplier - 1f) / 2f * scoreBoostSprites.Length);
                if (spriteIdx < 0 || spriteIdx >= scoreBoostSprites.Length)
                {
                    Debug.LogWarning($"score boost index {spriteIdx} is out of range of {scoreBoostSprites.Length}");
                }
                spriteIdx = Mathf.Clamp(spriteIdx, 0, scoreBoostSprites.Length - 1);
                scoreBoostSticker.GetComponent<SpriteRenderer>().sprite = scoreBoostSprites[spriteIdx];
            }
            else
            {
                scoreBoostSticker.SetActive(false);
            }

            SetFlagColors(flags, Defs.minigames.GetType(results.minigameType).flagColor);

            // Runs one Update straight away so the score texts are filled before the first frame
            // is drawn.
            Update();
        }

        /// <summary>
        /// Uses the results stored by the last Show, so calling this before any Show has no results
        /// to read.
        /// </summary>
        public GameObject GetBackgroundPrefab()
        {
            return GetBackgroundPrefab(this.results.roundType, this.results.minigameType);
        }

        public static void SetFlagColors(GameObject[] flags, Color color)
        {
            foreach (var flag in flags)
            {
                SetFlagColor(flag, color);
            }
        }

        /// <summary>
        /// Checks an SVGRenderer, then a MeshRenderer, then a SkinnedMeshRenderer, and the first
        /// one found takes the colour. Reading Renderer.material gives that renderer its own
        /// material instance, so other users of the shared material keep their colour. Returns
        /// false and logs a warning if none of the three is present.
        /// </summary>
        public static bool SetFlagColor(GameObject flag, Color color)
        {
            var svg = flag.GetComponent<SVGRenderer>();
            if (svg != null)
            {
                svg.color = color;
                return true;
            }

            var mesh = flag.GetComponent<MeshRenderer>();
            if (mesh != null)
            {
                mesh.material.color = color;
                return true;
            }

            var skinnedMesh = flag.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMesh != null)
            {
                skinnedMesh.material.color = color;
                return true;
            }

            Debug.LogWarning($"failed to set flag color on {flag.name}");
            return false;
        }

        public static string GetBackgroundResource(RoundType roundType, MinigameType minigameType)
        {
            // QuickPlay and DumbestOfTheDumb rounds share one background whatever the minigame.
            // Every other round uses the minigame type's enum name, for example
            // "Interstitial/Interstitial_Extreme".
            if (roundType == RoundType.QuickPlay || roundType == RoundType.DumbestOfTheDumb)
            {
                return "Interstitial/Interstitial_DumbestOfTheDumb";
            }

            return "Interstitial/Interstitial_" + minigameType.ToString();
        }

        public static GameObject GetBackgroundPrefab(RoundType roundType, MinigameType minigameType)
        {
            var resource = GetBackgroundResource(roundType, minigameType);
            var prefab = Resources.Load<GameObject>(resource);
            if (prefab == null)
            {
                Debug.LogError($"failed to load interstitial background at {resource}");
                // A failed load falls back to the Extreme minigame's background for a normal
                // round.
                prefab = Resources.Load<GameObject>(GetBackgroundResource(RoundType.Normal, MinigameType.Extreme));
            }
            return prefab;
        }

        private void Update()
        {
            // The displayed scores come from the manager's current results, not from the results
            // passed to Show; those are used only for the win check.
            var res = MinigameManager.Instance.currentResults;
            var lastScore = currentScore;
            // Eases 20% of the remaining gap each frame and rounds up, so it cannot stall below
            // the target. For example, 0 → 20 → 36 towards 100, and at 99 the step gives 99.2,
            // which rounds up to 100.
            currentScore = Mathf.CeilToInt(Mathf.Lerp(currentScore, res.currentScore, 0.2f));
            txtTotalScore.text = currentScore.ToString();
            txtLevelCompleteScore.text = res.bonusLevelScore.ToString();
            txtScoreBoost.text = res.bonusScoreBoost.ToString();
            
            // Starts the tick sound only while the score rises and the sound isn't already
            // playing, so the ticks don't stack.
            if (lastScore < currentScore && !AudioController.IsPlaying("UI_SFX_ScoreTick"))
            {
                AudioController.Play("UI_SFX_ScoreTick");
            }

            // Once finishTime is zeroed, this test stays true on every later frame, so the closing
            // flag inside TryClose is what stops a second close.
            if (Time.fixedTime > finishTime)
            {
                finishTime = 0.0f;
                TryClose();
            }
            
            if (wantsClose && Time.fixedTime > timeToClose)
            {
                wantsClose = false;

                // On a loss, the frame at index Lives is killed with its def's sound. IsValidIndex
                // skips this when Lives is outside 0..2.
                if (results.won == false && lives.IsValidIndex(GameStateManager.Instance.Lives))
                {
                    var life = lives[GameStateManager.Instance.Lives];
                    life.Kill();
                    AudioController.Play(life.def.audio);
                }
            }
        }

        /// <summary>
        /// Resets the counter so the next count-up starts from 0, and clears closing so a later
        /// TryClose can run.
        /// </summary>
        public void Restart()
        {
            currentScore = 0;
            closing = false;
        }
        
        private Dictionary<string,object> GetStats()
        {
            return AddStats(new Dictionary<string, object>());
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present, so each call needs a dictionary
        /// that does not hold these four keys yet.
        /// </summary>
        private Dictionary<string,object> AddStats(Dictionary<string,object> props)
        {
            props.Add("minigame", MinigameManager.Instance.currentMinigame.def.name);
            props.Add("current_score", GameStateManager.Instance.Score);
            props.Add("lives_remaining", GameStateManager.Instance.Lives);
            props.Add("difficulty", GameStateManager.Instance.Difficulty);

            return props;
        }

        private void TryClose()
        {
            if (closing)
            {
                return;
            }

            closing = true;

            // The callback's bool is ignored, so a confirmed ad and a cancelled popup both end in
            // Close. Close is deferred until the popup answers.
            var ok = TryShowExtraLifePopup(confirmed => {
                    Close();
                });
            if (!ok)
            {
                Close();
            }
        }

        /// <summary>
        /// The stored onClose gets the results from the last Show. The object stays active when
        /// hideOnClose is false.
        /// </summary>
        public void Close()
        {
            if (hideOnClose)
            {
                gameObject.SetActive(false);
            }

            if (onClose != null)
            {
                onClose(results);
            }
        }

        /// <summary>
        /// Returns true only if a popup was queued, and in that case onComplete will carry the
        /// answer. The popup is skipped for QuickPlay rounds, missing managers or popup controller,
        /// any lives left, no rewarded ad ready, or a round that has reached the configured popup
        /// limit.
        /// </summary>
        private bool TryShowExtraLifePopup(Action<bool> onComplete)
        {
            if (MinigameManager.Instance.roundType == RoundType.QuickPlay)
            {
                return false;
            }

            if (GameStateManager.Instance == null)
            {
                return false;
            }

            if (GameAccessors.Instance == null || GameAccessors.Instance.PopupController == null)
            {
                return false;
            }

            if (GameStateManager.Instance.Lives != 0)
            {
                return false;
            }

            var canDisplayRaAd = Analytics.CanWatchRewardedAd() &&
                Analytics.IsAdReady(Constants.Analytics.kAdForExtraLife);
            if (!canDisplayRaAd)
            {
                return false;
            }

            // check max popups
            var maxExtraLifePopups = Analytics.config.GetInt("max_extra_life_popups_per_round");

            if (GameStateManager.Instance.NumExtraLifePopupsShown >= maxExtraLifePopups)
            {
                return false;
            }

            // Counted as soon as the popup is queued, before the player answers, so a cancel still
            // uses up one of the allowed popups.
            GameStateManager.Instance.NumExtraLifePopupsShown += 1;
            
            var message = "Do you want to watch an ad for an extra life?";
            var confirm = "SURE";

            var info = new PopupMessageBase.PopupInfo(string.Empty, watchAdPopupImagePrefab, message, confirm, PopupWindowContainer.PopupIDs.ExtraLife);
            
            var stats = new Dictionary<string, object>();
            // Shared by both callbacks below, each of which adds its "confirmed" flag before
            // logging.
            AddStats(stats);

            info.confirmCallback = () =>
            {
                stats.Add("confirmed", true);
                Analytics.LogEvent(Constants.Analytics.kEvExtraLifePopup, stats);
                Analytics.ShowRewardedAd(Constants.Analytics.kAdForExtraLife,
                    Constants.RewardedAdArea.kNormalExtraLife,
                    Constants.Analytics.kRewardExtraLife, 1, true, null,
                    (_scope, _reward, _timedOut) => {
                        // onComplete runs from the rewarded ad's completion callback, not when the
                        // popup button is pressed, so the interstitial stays up while the ad
                        // plays.
                        onComplete(true);
                        Observers.game.Dispatch<GameObserver.ExtraLifePopup>(new GameObserver.ExtraLifePopup {
                            roundParams = MinigameManager.Instance.roundParams });
                    });
            };
            info.cancelCallback = () =>
            {
                stats.Add("confirmed", false);
                Analytics.LogEvent(Constants.Analytics.kEvExtraLifePopup, stats);
                onComplete(false);
            };

            GameAccessors.Instance.PopupController.PopupOrQueue(info);

            return true;
        }

        /// <summary>
        /// Signature of the callback that Close invokes with the stored results.
        /// </summary>
        public delegate void OnCloseF(MinigameResults results);
    }
}
