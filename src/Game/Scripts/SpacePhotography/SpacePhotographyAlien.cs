/*
 * Shows an alien and enables its collider on Show, then hides it again once it has been idle for
 * the requested time.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [RequireComponent( typeof( Animator ), typeof( CircleCollider2D ) )]
    public class SpacePhotographyAlien : TouchableObject
    {
        CircleCollider2D myCircleCollider2D;

        float timeToHide;
        float activeTime;

        [SerializeField] float showTime;

        bool idle;

        protected override void Awake()
        {
            base.Awake();
            anim = GetComponent<Animator>();
            myCircleCollider2D = GetComponent<CircleCollider2D>();
        }

        void Update()
        {
            // Both conditions are needed: idle stays false until OnShowFinished, so a stale
            // timeToHide from an earlier showing cannot hide the alien partway through its show.
            if ( Time.fixedTime > timeToHide && idle )
            {
                Hide();
            }
        }

        public void Show( float _showTime )
        {
            activeTime = _showTime;
            anim.SetBool( "Show", true );
            myCircleCollider2D.enabled = true;
        }

        /// <summary>
        /// The hide countdown starts here and not in Show, so time spent on the show animation does
        /// not count against activeTime.
        /// </summary>
        public void OnShowFinished()
        {
            idle = true;
            timeToHide = Time.fixedTime + activeTime;
        }

        public void Hide()
        {
            // Clearing idle stops Update from calling Hide again on every frame.
            idle = false;
            anim.SetBool( "Show", false );
            myCircleCollider2D.enabled = false;
        }
    }
}
