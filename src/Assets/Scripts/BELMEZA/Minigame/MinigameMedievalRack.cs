/*
 * Runs a stretching minigame in which each limb pairs an animator layer, a rotatable circle and a
 * fill visual. Each rotation event adds progress toward a difficulty-scaled number of full turns,
 * and a limb that reaches 1 completes and sets its rotator to Stuck. Each gameplay frame scrubs
 * the Stretch animation of unfinished limbs and wins once no limb is below 1. Timeout loses.
 */
using BELMEZA.Utility;
using UnityEngine;
using System;

namespace BELMEZA.Minigame {
    [Serializable]
    public class LimbAndRotatorData {
        public string AnimLayerName;
        public RotatableCircle Rotator;
        public RackFillVisual FillVisual;
        private float requiredTurns;
        public float Progress { get; private set; }

        /// <summary>
        /// Init must run before any rotation so that requiredTurns is set when OnRotated divides by
        /// it.
        /// </summary>
        internal void Init(float reqTurns, TouchCamera camera) {
            requiredTurns = reqTurns;
            Progress = 0f;
            Rotator.OnRotatedDelegate += OnRotated;
        }

        internal void UpdateAnim(Animator anim) {
            int layerInd = anim.GetLayerIndex(AnimLayerName);
            // Progress is used as normalized time, so this limb's Stretch pose on its own layer
            // follows progress from 0 to 1.
            anim.Play("Stretch", layerInd, Progress);
        }

        void OnRotated(float amount) {
            // Either direction counts. With 2 required turns, a 180 degree turn adds 180 / 720 =
            // 0.25.
            Progress += Mathf.Abs(amount) / (360 * requiredTurns);
            FillVisual.SetFillAmount(Progress);

            // A full limb completes its rotator and sets its direction to Stuck.
            if(Progress >= 1f) {
                Rotator.Complete();
                Rotator.RotationDir = RotatableCircle.RotateDirection.Stuck;
            }
        }
    }

    public class MinigameMedievalRack : MiniGame {

        [Header("Rack Minigame")]
        [SerializeField] TouchCamera touchCamera;
        [SerializeField] Animator characterAnim;
        [SerializeField] ScaledFloat requiredTurns;

        [Header("Body Data")]
        [SerializeField] LimbAndRotatorData[] bodyData;

        protected override void InitGame() {
            base.InitGame();

            requiredTurns.UpdateScaling(GameStateManager.Instance.Difficulty);

            foreach(LimbAndRotatorData data in bodyData) {
                data.Init(requiredTurns.CurrentVal, touchCamera);
            }
        }

        public override void UpdateGamePlay() {
            base.UpdateGamePlay();

            bool done = true;
            foreach(LimbAndRotatorData data in bodyData) {
                // Only limbs still below 1 are scrubbed, and any such limb blocks success for this
                // frame.
                if(data.Progress < 1f) {
                    done = false;
                    data.UpdateAnim(characterAnim);
                }
            }

            if(done) {
                GameSucceeded();
            }
        }

        protected override bool TimeUpWasGameWon() {
            return false;
        }
    }
}
