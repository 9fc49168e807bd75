/*
 * Grows a shadow from zero to a curve-driven size over a spawn period, then, once a further hold
 * period has passed, reports to the javelin minigame that it has maxed out. Init has to run first
 * because it sets the timing and scale that Update reads. The approach sound plays from Init until
 * the object is destroyed.
 */
using BELMEZA.Minigame;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class JavelinShadow : MonoBehaviour
    {
        [SerializeField] private AnimationCurve scaleCurve = null;
        private float startScale;
        private float timeOfSpawn;
        private float spawnTime;
        private float holdTime;
        private float timeOfMax;
        private MinigameTrackJavelin minigame;

        public void Init(MinigameTrackJavelin _minigame, float _spawnTime, float _holdTime, float _scale)
        {
            timeOfSpawn = Time.fixedTime;
            spawnTime = _spawnTime;
            timeOfMax = timeOfSpawn + spawnTime;
            minigame = _minigame;
            holdTime = _holdTime;
            AudioController.Play("Javelin_Approach");
            startScale = _scale;
            transform.localScale = Vector3.zero;
        }

        private void OnDestroy()
        {
            AudioController.Stop("Javelin_Approach");
        }

        void Update()
        {
            // This is progress through the spawn period, clamped to 0..1. For example, with
            // spawnTime 2 s and 1 s elapsed it is 0.5, so the scale is startScale times the curve
            // at 0.5.
            float timeRatio = (Time.fixedTime - timeOfSpawn) / spawnTime;

            timeRatio = Mathf.Clamp01(timeRatio);

            transform.localScale = Vector3.one * startScale * scaleCurve.Evaluate(timeRatio);

            // With spawnTime 2 and holdTime 1, the callback fires from 3 s after Init, and again
            // on every later Update while the object remains.
            if (Time.fixedTime > holdTime + timeOfMax)
            {
                OnReachedMax();
            }
        }

        private void OnReachedMax()
        {
            minigame.OnShadowMaxed(this);
        }
    }
}
