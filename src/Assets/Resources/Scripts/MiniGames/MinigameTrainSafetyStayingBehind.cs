/*
 * Drives a row of beans that step on randomized idle delays. The first bean to begin a forward
 * step with currentStep 3 or more loses the game, and surviving to time up wins. InitGame scales
 * the delay ranges and animation speed by Difficulty and hooks each bean's step events.
 * OnStepBegin records the failing bean and freezes the rest, and OnStepComplete then fires the
 * train. ShowDeathAnim, ShowDeathIdleAnims and ShowBloodSplat act on that recorded bean, so they
 * assume a failure has already happened.
 */
using BELMEZA.Utility;
using System.Collections;
using UnityEngine;

namespace BELMEZA.Minigame {
    public class MinigameTrainSafetyStayingBehind : MiniGame {
        [SerializeField] private StayingBehindBean[] beans;
        [SerializeField] private ScaledFloat initialIdleDelayMin;
        [SerializeField] private ScaledFloat idleDelayMin;
        [SerializeField] private ScaledFloat initialIdleDelayMax;
        [SerializeField] private ScaledFloat idleDelayMax;
        [SerializeField] private ScaledFloat animSpeed;
        [SerializeField] private Animator trainAnimator;
        [SerializeField] private GameObject bloodSplat;

        private StayingBehindBean failedBean;

        protected override void InitGame() {
            base.InitGame();

            bloodSplat.SetActive(false);

            initialIdleDelayMin.UpdateScaling(GameStateManager.Instance.Difficulty);
            idleDelayMin.UpdateScaling(GameStateManager.Instance.Difficulty);
            initialIdleDelayMax.UpdateScaling(GameStateManager.Instance.Difficulty);
            idleDelayMax.UpdateScaling(GameStateManager.Instance.Difficulty);
            animSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);

            foreach(var stepBean in beans) {
                stepBean.Init(new Vector2(initialIdleDelayMin.CurrentVal, initialIdleDelayMax.CurrentVal), new Vector2(idleDelayMin.CurrentVal, idleDelayMax.CurrentVal));
                stepBean.animator.speed = animSpeed.CurrentVal;
                // Each foreach iteration has its own stepBean variable, so every lambda reports
                // the bean it was attached to.
                stepBean.onStepBegin += (currentStep, forward) => 
                    OnStepBegin(stepBean, currentStep, forward);
                stepBean.onStepComplete += (currentStep, forward) =>
                    OnStepComplete(stepBean, currentStep, forward);
            }
        }

        private void OnStepBegin(StayingBehindBean stepBean, int currentStep, bool forward) {
            // Only the first failing bean counts, and later step events are ignored.
            if(failedBean != null) {
                return;
            }

            if(forward && currentStep >= 3) {
                failedBean = stepBean;
                // Input is cut for the failing bean, while the loop below halts movement for every
                // other bean. The failing bean keeps moving until its step completes.
                failedBean.disableInput = true;

                GameFailed();

                foreach(var bean in beans) {
                    if(bean == stepBean) {
                        continue;
                    }

                    bean.disableMovement = true;
                }
            }
        }

        private void OnStepComplete(StayingBehindBean stepBean, int currentStep, bool forward) {
            if(failedBean == stepBean) {
                failedBean.disableMovement = true;
                trainAnimator.SetTrigger("Train");
            }
        }

        protected override bool TimeUpWasGameWon() {
            return true;
        }

        public void ShowDeathAnim(string beanName) {
            foreach(var bean in beans) {
                // Acts only when the named bean is the one that failed; any other name does
                // nothing.
                if(bean.beanName == beanName && failedBean == bean) {
                    failedBean.animator.SetTrigger("Death");
                    StartCoroutine(ShowBloodSplat());
                }
            }
        }

        public void ShowDeathIdleAnims() {
            failedBean.animator.SetTrigger("DeathIdle");
        }

        private IEnumerator ShowBloodSplat() {
            if(failedBean.bloodPool != null) {
                failedBean.bloodPool.SetActive(true);
            }
            bloodSplat.SetActive(true);
            // The splat sits far along x for its first active frame and moves to the failed bean's
            // touchable object on the next frame.
            bloodSplat.transform.position = new Vector3(1000, 0, 0);
            yield return null;
            bloodSplat.transform.position = failedBean.touchableObject.transform.position;
        }
    }
}
