/*
 * Runs a wheel-spin minigame with no timer or score. The player spins, and after a delay a random
 * roll decides win or loss; on a win it also picks a weighted prize. InitGame builds the prize
 * table from inspector data and overrides the weights and win ratio with remote config values. It
 * also forces a win once the stored count of consecutive losses reaches a configured limit. OnSpin
 * starts the wheel, UpdateGamePlay rolls, KnifeHitBoard stops the wheel on the outcome,
 * OutroUpdate starts the outro after a delay, and ButtonOkayPressed grants the prize. The loss
 * streak is kept in PlayerPrefs; a win resets it and a loss increases it.
 */
using BELMEZA.Utility;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame {
    public class MinigameWheelOfMisfortune : MiniGame {
        [Serializable]
        private class PrizeData {
            public int Weight;
            public float ZRotation;
            public string VictoryText;
        }

        [Serializable]
        private class PrizeDataDict {
            public WOMPrizes Prize;
            public float ZRotation;
            public int Weight = 1;
            [TextArea]
            public string VictoryText = string.Empty;
        }

        [Header("Wheel Of Misfortune")]
        [SerializeField] private Transform wheelPivot;
        [SerializeField] private float wheelRotationSpeed;
        [SerializeField] private Animator characterAnim;

        [Space]
        [SerializeField] private GameObject knifeVictory;
        [SerializeField] private GameObject knifeFail;
        [SerializeField] private float knifeSpawnDelay;
        [SerializeField] private float knifeToOutroDelay;

        [Space]
        [SerializeField] private Animator outroAnim;
        [SerializeField] private Animator postGameUI;
        [SerializeField] private Text speechText;
        [TextArea]
        [SerializeField] private string failText;

        [Space]
        [SerializeField] private PrizeDataDict[] prizeData;
        [SerializeField] private LanguageToObjectWrapper[] LanguageIntroText;
        
        private const int maxTokenBeforeZeroWeight = 10;

        private Dictionary<WOMPrizes, PrizeData> prizeWeights;
        /// <summary>
        /// Serialized, but SetupUpsightValues overwrites it from config before any roll.
        /// </summary>
        [SerializeField] private float winRatio;
        private float timeToOutro;
        private bool hasSpunWheel;
        private float knifeSpawnTime;
        private bool forcedWin;

        private bool shouldWheelSpin = true;
        private WOMPrizes selectedPrize;

        protected override void InitGame() {
            base.InitGame();
            AudioController.Play("WOMF_Appear");
            AudioController.StopCategory("Music", 0.3f);
            prizeWeights = new Dictionary<WOMPrizes, PrizeData>();
            SetupUpsightValues();

            int consecLosses = PlayerPrefs.GetInt("consecutiveLosses", 0);
            if(consecLosses >= Analytics.config.GetInt("WOM_max_consecutive_loss")) {
                forcedWin = true;
            }

            for(int i = 0; i < LanguageIntroText.Length; i++) {
                LanguageIntroText[i].Screens.SetActive(false);
            }

            // GetTitleText returns null when no entry matches the current language, so
            // LanguageIntroText needs an entry for every language in use.
            GetTitleText(LocManager.Instance.CurrentLanguage).SetActive(true);
        }

        protected override void StartGame() {
            base.StartGame();
            postGameUI.gameObject.SetActive(false);
            HUDManager.instance.HideProgress();

            characterAnim.SetTrigger("Spin");

            PlayGenericBackTrack();
        }

        public override float GetGameTime() {
            // Returns an effectively endless duration, so the outcome comes from the spin rather
            // than from a timer.
            return 1e7f;
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            if(hasSpunWheel) {
                SpinWheel();

                // The roll happens once knifeSpawnTime has passed. A forced win still draws a
                // random number first, because RollForVictory is evaluated before forcedWin.
                if(Time.fixedTime > knifeSpawnTime) {
                    bool success = false;

                    if(RollForVictory() || forcedWin) {
                        selectedPrize = GetPrize();
                        GameSucceeded();
                        success = true;
                    }
                    else {
                        GameFailed();
                        success = false;
                    }

                    // On a loss, selectedPrize is not set, so the dispatched prize stays at its
                    // default, None.
                    SaveState.minigame.daily.numWOMSpins.value += 1;
                    SaveState.minigame.total.numWOMSpins.value += 1;
                    Observers.minigame.Dispatch(new MinigameObserver.SpinWheelOfMisfortune {
                        prize = selectedPrize,
                        success = success
                    });
                }
            }
        }

        public override int GetDefaultScore() {
            return 0;
        }

        public override float GetScoreBoostMultiplier() {
            return 1.0f;
        }

        public override int GetScore() {
            return 0;
        }

        public void OnSpin() {
            // Ignores repeat presses, so one game gets one spin.
            if(hasSpunWheel) {
                return;
            }

            StopGenericBackTrack();
            hasSpunWheel = true;
            knifeSpawnTime = Time.fixedTime + knifeSpawnDelay;
            outroAnim.SetTrigger("SpinStart");
            AudioController.Play("Carousel_Music");
            AudioController.Play("WOMF_SpinWheel");
        }

        public override void OutroUpdate() {
            SpinWheel();
            // shouldWheelSpin only turns false in KnifeHitBoard, so the outro waits for the knife
            // hit plus knifeToOutroDelay.
            if(!shouldWheelSpin && Time.fixedTime > timeToOutro) {
                outroAnim.SetTrigger("Outro");
            }
        }

        public void OutroZoomOver() {
            postGameUI.gameObject.SetActive(true);
            postGameUI.Play("On", 0, 0);

            PlayGenericBackTrack();
        }

        public void ButtonOkayPressed() {
            postGameUI.Play("Off", 0, 0);

            RewardPrize();
        }

        private void SpinWheel() {
            if(shouldWheelSpin) {
                wheelPivot.rotation *= Quaternion.Euler(0, 0, wheelRotationSpeed * Time.deltaTime);
            }
        }

        public void KnifeHitBoard() {
            shouldWheelSpin = false;
            AudioController.Play("WOMF_Knife_WheelHit");
            AudioController.Stop("Carousel_Music");
            AudioController.Stop("WOMF_SpinWheel");

            if(!bIsVictory) {
                wheelPivot.rotation = Quaternion.identity; //reset rotation
                characterAnim.SetTrigger("Fail");
                AudioController.Play("WOMF_Knife_HitChar");
            }
            else {
                // Snaps the wheel to the selected prize's stored angle.
                wheelPivot.rotation = Quaternion.Euler(0, 0, prizeWeights[selectedPrize].ZRotation);
                characterAnim.SetTrigger("Success");
            }
            timeToOutro = Time.fixedTime + knifeToOutroDelay;
        }

        protected override void ShowOutroVictory() {
            knifeVictory.SetActive(true);
            speechText.text = LocManager.Instance.Get(LocManager.Categories.Overworld, prizeWeights[selectedPrize].VictoryText);
            AudioController.Play("WOMF_Win");
            AudioController.Stop("Carousel_Music");
            AudioController.Stop("WOMF_SpinWheel");

            PlayerPrefs.SetInt("consecutiveLosses", 0);
            PlayerPrefs.Save();
        }

        protected override void ShowOutroDefeat() {
            knifeFail.SetActive(true);
            speechText.text = LocManager.Instance.Get(LocManager.Categories.Overworld, failText);
            AudioController.Play("WOMF_Lose");
            AudioController.Stop("Carousel_Music");
            AudioController.Stop("WOMF_SpinWheel");

            PlayerPrefs.SetInt("consecutiveLosses", PlayerPrefs.GetInt("consecutiveLosses", 0) + 1);
            PlayerPrefs.Save();
        }

        private bool RollForVictory() {
            // Float Random.Range can return either end of the range. A winRatio of 0.3 wins about
            // 30% of rolls, and a ratio of 0 or less never wins.
            return UnityEngine.Random.Range(0f, 1f) < winRatio;
        }

        private WOMPrizes GetPrize() {
            int totalWeight = 0;
            foreach(PrizeData wp in prizeWeights.Values) {
                totalWeight += wp.Weight;
            }

            // Int Random.Range excludes its upper bound, so roll runs from 1 to totalWeight. For
            // example, with Life 2, Tokens 0, Spin 1 and Character 1, totalWeight is 4. A roll of
            // 3 goes 3-2=1, 1-0=1, 1-1=0 and returns Spin. A zero weight never brings roll down to
            // zero, so such prizes are never picked.
            int roll = UnityEngine.Random.Range(0, totalWeight) + 1;
            foreach(KeyValuePair<WOMPrizes, PrizeData> wp in prizeWeights) {
                roll -= wp.Value.Weight;
                if(roll <= 0) {
                    return wp.Key;
                }
            }
            // Reached when no entry brings roll to zero, as when every weight is zero.
            Debug.LogError("Reward could not be found");
            return WOMPrizes.Life;
        }

        private void SetupUpsightValues() {
            foreach(var data in prizeData) {
                // Add throws on a duplicate Prize, and the four lookups below throw if Life,
                // Tokens, Spin or Character is missing from prizeData.
                prizeWeights.Add(data.Prize, new PrizeData());
                prizeWeights[data.Prize].ZRotation = data.ZRotation;
                prizeWeights[data.Prize].Weight = data.Weight;
                prizeWeights[data.Prize].VictoryText = data.VictoryText;
            }
            // Remote config replaces the inspector weights of these four prizes, so only their
            // ZRotation and VictoryText come from the inspector.
            prizeWeights[WOMPrizes.Life].Weight = Analytics.config.GetInt("WOM_life_weight");
            prizeWeights[WOMPrizes.Tokens].Weight = Analytics.config.GetInt("WOM_token_weight");
            prizeWeights[WOMPrizes.Spin].Weight = Analytics.config.GetInt("WOM_spin_weight");
            prizeWeights[WOMPrizes.Character].Weight = Analytics.config.GetInt("WOM_character_weight");
            winRatio = Analytics.config.GetFloat("WOM_win_ratio");

            CheckZeroWeights();
        }

        private void CheckZeroWeights() {
            // important to do this after setting everything from upsight
            if(Unlockables.character.IsAllUnlocked()) { // Remove weight if all have been unlocked
                prizeWeights[WOMPrizes.Character].Weight = 0;
            }

            // More than 10 tokens, that is 11 or more, takes tokens out of the prize pool.
            if(Inventory.Currencies.Get(Inventory.CurrencyTypes.Tokens) > maxTokenBeforeZeroWeight) {
                prizeWeights[WOMPrizes.Tokens].Weight = 0;
            }
        }

        private void RewardPrize() {
            GameStateManager.Instance.RewardWOMPrize(selectedPrize);
        }

        private GameObject GetTitleText(LocManager.Languages _lang) {
            for(int i = 0; i < LanguageIntroText.Length; i++) {
                if(LanguageIntroText[i].Language == _lang) {
                    return LanguageIntroText[i].Screens;
                }
            }
            return null;
        }

        public enum WOMPrizes {
            None,
            Life,
            Tokens,
            Spin,
            Character
        }
    }
}
