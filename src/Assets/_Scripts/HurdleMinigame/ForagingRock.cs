/*
 * A rock that opens and closes on timers during a minigame and reports taps on it. The pre-game
 * hook scales the three delays by difficulty and sets the animator's Empty flag from ContainsBug.
 * The start hook schedules the first opening after a random delay. The per-frame hook opens the
 * rock, closes it after closeDelay, and passes a click inside its box collider to
 * OnClickedDelegate. touchCamera must be set before the first click.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class ForagingRock : MinigameEventListener
    {
        public OnRockClicked OnClickedDelegate;

        [SerializeField]
        private Animator animator;
        [SerializeField]
        private BELMEZA.Utility.ScaledFloat openDelayMin;
        [SerializeField]
        private BELMEZA.Utility.ScaledFloat openDelayMax;
        [SerializeField]
        private BELMEZA.Utility.ScaledFloat closeDelay;

        public bool ContainsBug { get; set; }

        private bool hasOpened = false;
        private bool isOpen = false;
        private BoxCollider2D boxCollider;
        internal TouchCamera touchCamera;
        private float openTime, closeTime;

        protected override void Awake()
        {
            base.Awake();
            boxCollider = GetComponent<BoxCollider2D>();
            
        }

        private void MinigamePreGame()
        {
            openDelayMin.UpdateScaling(GameStateManager.Instance.Difficulty);
            openDelayMax.UpdateScaling(GameStateManager.Instance.Difficulty);
            closeDelay.UpdateScaling(GameStateManager.Instance.Difficulty);

            animator.SetBool("Empty", !ContainsBug);
        }

        private void MinigameStart()
        {
            // Float Random.Range includes both ends. For example, min 1 and max 3 at fixedTime 10
            // opens the rock somewhere between 11 and 13.
            openTime = Time.fixedTime + Random.Range(openDelayMin.CurrentVal, openDelayMax.CurrentVal);
        }

        private void UpdateMinigame()
        {

            // Open and close if necessary
            if (Time.fixedTime > openTime && !isOpen && !hasOpened)
            {
                Open();
            }

            // closeTime starts at 0, but the isOpen check stops a close before the first Open has
            // set it.
            if (Time.fixedTime > closeTime && isOpen)
            {
                Close();
            }

            // Clicks over UI elements are excluded.
            if (Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
            {
                // The screen-space mouse position is turned into a world point through touchCamera
                // before the collider test.
                if (boxCollider.OverlapPoint(touchCamera.Get3DPos(Input.mousePosition)))
                {
                    Clicked();
                }
                
            }
        }
       

        public void Open()
        {
            closeTime = Time.fixedTime + closeDelay.CurrentVal;
            animator.SetBool("Open", true);
            isOpen = true;
            hasOpened = true;
            AudioController.Play("Foraging_RockTurn");
        }

        public void Close()
        {
            openTime = Time.fixedTime + Random.Range(openDelayMin.CurrentVal, openDelayMax.CurrentVal);
            animator.SetBool("Open", false);
            isOpen = false;
        }

        private void Clicked()
        {
            OnClickedDelegate(this);
        }
        public override System.Action GetMinigamePreGame()
        {
            return MinigamePreGame;
        }

        public override System.Action GetMinigameStarted()
        {
            return MinigameStart;
        }

        public override System.Action GetMinigameUpdate()
        {
            return UpdateMinigame;
        }

    }
}
