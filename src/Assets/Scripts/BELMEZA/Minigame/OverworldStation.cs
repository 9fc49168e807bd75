using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace BELMEZA
{
    namespace Minigame
    {
        [RequireComponent(typeof(Node))]
        public class OverworldStation : TouchableObject
        {
            public const int TotalStations = 11;
            public const int StationShieldsToEarnToken = 6; //when the player has shields for this many stations, they get a token

            [SerializeField]
            StationType stationType;
            public StationType StationType { get { return stationType; } }
            public bool activeGeoPin { get; private set; }
            [SerializeField]
            Animator geoPinAnimator;
            [SerializeField]
			Animator stationButtonAnimator;

            [SerializeField]
            GameObject shieldHierarchy;
            [SerializeField]
            Animator shieldAnimator;

            [SerializeField]
            GameObject starsContainer;

            [SerializeField]
            GameObject achievementMarker;

            private Node stationNode;
            float trainDestDelayTimer;
            bool hasTrainDestDelay = false;

            protected override void Awake()
            {
                base.Awake();

                stationNode = GetComponent<Node>();
                geoPinAnimator.Play("StartOn");
            }

            private void Start()
            {
                if (starsContainer == null && stationType != StationType.DumbestOfTheDumb)
                {
                    Debug.Log(string.Format("Failed to find stars container for station {0}", stationType));
                }
            }

            private void OnEnable()
            {
                if(OverworldLogic.Instance.lastStationDestination == this)
                    SetActiveGeoPin(true);

                Observers.system.Listen<SystemObserver.AchievementComplete>(this, ev => { UpdateAchievementMarker(); });
                Observers.game.Listen<GameObserver.StationStarHighscore>(this, ev => { UpdateStars(); });

                UpdateStars();
                UpdateAchievementMarker();
            }

            private void OnDisable()
            {
                Observers.RemoveAll(this);
            }

            private void UpdateStars()
            {
                if (starsContainer == null)
                    return;

                int highscore = Unlockables.station.GetStarsHighscore(stationType);
                if (highscore == -1)
                {
                    starsContainer.SetActive(false);
                }
                else
                {
                    starsContainer.SetActive(true);
                    
                    for (int i = 0; i < 3; i++)
                    {
                        Transform locked = starsContainer.transform.Find(string.Format("Star_Locked ({0})", i + 1));
                        Transform unlocked = starsContainer.transform.Find(string.Format("Star_Unlocked ({0})", i + 1));
                        bool hidden = i >= highscore;
                        locked.gameObject.SetActive(hidden);
                        unlocked.gameObject.SetActive(!hidden);
                    }
                }
            }

            private void UpdateAchievementMarker()
            {
                if (achievementMarker == null)
                    return;

                achievementMarker.SetActive(false);

                foreach (Achievement a in Unlockables.achievements.allActiveList)
                {
                    if (a.IsComplete())
                        continue;
                    if (a.def.location != stationType)
                        continue;

                    achievementMarker.SetActive(true);
                }
            }


            protected override void OnInteract()
            {
                base.OnInteract();
                SetActiveGeoPin(true);
                AudioController.Play("UI_Select_Station");
                if (OverworldLogic.Instance.lastStationDestination == this)
                {
                    trainDestDelayTimer = .4f;
                    hasTrainDestDelay = true;
                }
                else
                {
                    OverworldLogic.SetTrainDestination(stationNode);
                }
            }

            public void RefreshShield(bool _kidsMode)
            {
                if (shieldHierarchy == null || shieldAnimator == null)
                    return;

                if (_kidsMode)
                {
                    shieldHierarchy.SetActive(false);
                }
                else
                {
                    //handle shield animation
                    if (shieldAnimator != null)
                    {
                        string stationShieldKey = SaveState.ToStationKey(stationType, "shieldActive");
                        int shieldState = SaveState.GetInt(stationShieldKey, 0);
                        if (shieldState > 0)
                        {
                            shieldAnimator.gameObject.SetActive(true);
                            if (shieldState == 1)
                            {
                                StartCoroutine(WaitThenPlayShieldPulseAnim());
                                SaveState.Save(stationShieldKey, 2);
                            }
                        }
                        else
                        {
                            shieldAnimator.gameObject.SetActive(false);
                        }
                    }
                    shieldHierarchy.SetActive(true);
                }
            }

            void Update()
            {
                if (hasTrainDestDelay)
                    UpdateTrainDelayTimer(Time.deltaTime);
            }

            void UpdateTrainDelayTimer(float dt)
            {
                trainDestDelayTimer -= dt;
                if (trainDestDelayTimer > 0)
                    return;

                if (OverworldLogic.Instance.lastStationDestination == this)
                {
                    OverworldLogic.SetTrainDestination(stationNode);
                    hasTrainDestDelay = false;
                }
            }

            IEnumerator WaitThenPlayShieldPulseAnim()
            {
                yield return new WaitForSeconds(0.5f);
                shieldAnimator.SetTrigger("Pulse");

                if (StationUnlockables.GetTotalShieldCount() >= StationShieldsToEarnToken)
                {
                    yield return new WaitForSeconds(1.5f);
                    MapController.Instance.popupController.PopupOrQueue(new PopupMessageBase.PopupInfo(string.Empty,
                        null, string.Empty, string.Empty, PopupWindowContainer.PopupIDs.AllShieldsReward, AllShieldsRewardCollected, null));
                }
            }

			void AllShieldsRewardCollected()
			{
				Inventory.Currencies.Add(Inventory.CurrencyTypes.Tokens, 3);
				Inventory.Save();
				Analytics.LogEvent(Constants.Analytics.kEvCollectShieldsReward);
				ResetAllShields();
			}

			public static void ResetAllShields()
			{
				for (int s = 0; s < TotalStations; s++)
					SaveState.Save(SaveState.ToStationKey((StationType)s, "shieldActive"), 0);
				SaveState.Flush();

				if (RailNetworkManager.Instance)
					RailNetworkManager.Instance.RefreshAllStationsShields();
			}

			public void SetActiveGeoPin(bool enabled)
            {
                geoPinAnimator.Play(enabled ? "On" : "Off");
				if (enabled)
					stationButtonAnimator.SetTrigger("Touched");
                activeGeoPin = enabled;
            }
        }
    }
}
