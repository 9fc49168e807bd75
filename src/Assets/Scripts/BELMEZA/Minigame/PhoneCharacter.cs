/*
 * Drives one phone-using character through a state machine (using the phone, dropping it,
 * reaching, pulled back, failed), moved along mostly by animation callbacks. Each minigame update
 * asks the parent minigame whether this character is touched, which fires the Held or Released
 * animator trigger. A character that was already pulled back and starts reaching again reports
 * this through CharacterWasReleased. Init must run before the minigame update, because the update
 * reads parentMinigame.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class PhoneCharacter : MinigameEventListener
    {
        [SerializeField] Animator anim;

        bool charDropsPhone;
        enum States
        {
            UsingPhone, Dropping, Reaching, PulledBack, Fail
        };
        /// <summary>
        /// Set to UsingPhone in Awake.
        /// </summary>
        States state;


        MinigameSafetyPhones parentMinigame;
        bool hasBeenPulledBack;

        /// <summary>
        /// Dropping, Reaching and Fail all count as unsafe.
        /// </summary>
        public bool IsSafe()
        {
            return state == States.PulledBack || state == States.UsingPhone;
        }

        public void Init( MinigameSafetyPhones _parentMinigame )
        {
            parentMinigame = _parentMinigame;
            hasBeenPulledBack = false;
        }

        protected override void Awake()
        {
            base.Awake();
            state = States.UsingPhone;
        }

        void MiniGameUpdate()
        {
            switch ( state )
            {
                case States.Reaching:
                    // While reaching, a touch only fires the Held trigger; the state changes once
                    // PullBackStarted is called.
                    if ( parentMinigame.IsCharacterTouched( this ) )
                    {
                        anim.SetTrigger( "Held" );
                    }
                    break;
                case States.PulledBack:
                    // Letting go while pulled back fires Released; the state stays PulledBack
                    // until ReachStarted runs again.
                    if ( !parentMinigame.IsCharacterTouched( this ) )
                    {
                        anim.SetTrigger( "Released" );
                    }
                    break;
                default:
                    break;
            }
        }

        public void DropPhone()
        {
            // Only sets a flag. The drop itself waits until IdleFinished sees it while still in
            // UsingPhone, so it starts at the end of an idle loop.
            charDropsPhone = true;
        }

        public void Fail()
        {
            anim.SetTrigger( "Fail" );
            state = States.Fail;
        }

        //anim events:
        public void IdleFinished()
        {
            if ( state == States.UsingPhone && charDropsPhone )
            {
                anim.SetTrigger( "DropPhone" );
                state = States.Dropping;
            }
        }
        //fire this manually
        public void ReachStarted()
        {
            state = States.Reaching;
            // Only Init clears hasBeenPulledBack, so every reach after the first pull-back reports
            // a release.
            if ( hasBeenPulledBack )
            { //signal that the player needs to pull us back quickly
                parentMinigame.CharacterWasReleased();
            }
        }
        //fire this manually
        public void PullBackStarted()
        {
            state = States.PulledBack;
            hasBeenPulledBack = true;
        }

        public override System.Action GetMinigameUpdate(){
            return MiniGameUpdate; 
        }
    }
}
