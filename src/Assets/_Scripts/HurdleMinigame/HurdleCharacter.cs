/*
 * A runner that moves right at a fixed speed on each minigame update and jumps on a click. A click
 * while Grounded enters Rising, and JumpHang ends in Falling after jumpHangTime. This class never
 * leaves Rising or Falling on its own; those changes come through the public SetState overloads.
 * Any trigger contact outside JumpHang invokes DiedDelegate. A separate shadow animator tracks the
 * character's x on the starting ground line.
 */
using UnityEngine;
using System;

namespace BELMEZA.Minigame
{
    [RequireComponent(typeof(Animator))]
    public class HurdleCharacter : MinigameEventListener
    {
        public enum CharacterState { Grounded, Rising, JumpHang, Falling }

        [Header("Hurdle Character")]
        private float speed;
        private float jumpHangTime;

        [SerializeField]
        private Animator characterShadow;
        private CharacterState characterState;


        private Animator animator;
        private Vector3 startPos = Vector3.zero;

        private float jumpExitTime;
        private Vector2 velocity = Vector2.zero;

        public Action DiedDelegate { get; set; }
        // Use this for initialization

        protected override void Awake() 
        {
            base.Awake();

            animator = GetComponent<Animator>();

            startPos = transform.position;
        }

        void Start()
        {
            SetState(CharacterState.Grounded);
        }

        public void SetAnimSpeed(float _speed)
        {
            // Maps movement speed to animation speed. For example, speed 20 gives 20/40 + 0.5 =
            // 1.0, and speed 0 gives 0.5.
            animator.speed = (_speed / 40.0f) + 0.5f;
        }

            
        public void Init(float _speed, float _jumpHang)
        {
            speed = _speed;
            jumpHangTime = _jumpHang;
        }

        private void MinigameUpdate() 
        {

            // Just simple jumping and falling
            switch (characterState)
            {
                case CharacterState.Grounded:
                    // Clicks over UI elements are ignored, so pressing a button does not cause a
                    // jump.
                    if(Input.GetMouseButtonDown(0) && !ExtensionMethods.IsOverUI())
                    {
                        SetState(CharacterState.Rising);
                    }
                    break;
                case CharacterState.JumpHang:
                    if(Time.fixedTime > jumpExitTime)
                    {
                        SetState(CharacterState.Falling);
                    }
                    break;
            }

            // Move character
            velocity = Vector2.right * (speed);
            transform.position += new Vector3(velocity.x, velocity.y, 0) * Time.deltaTime;

            // The state is written as its enum index to both animators on every update; for
            // example, JumpHang is 2.
            animator.SetInteger("CharacterState", (int)characterState);
            characterShadow.SetInteger("CharacterState", (int)characterState);
        }

        private void Update()
        {
            // This runs every frame, even outside the minigame update, so the shadow stays at the
            // start y while following x.
            characterShadow.transform.position = new Vector3(transform.position.x, startPos.y, transform.position.z);
        }

        public void SetState(int charState)
        {
            SetState((CharacterState)charState);
        }

        public void SetState(CharacterState charState)
        {
            characterState = charState;

            switch (characterState)
            {
                case CharacterState.JumpHang:
                    jumpExitTime = Time.fixedTime + jumpHangTime;
                    break;
                case CharacterState.Rising:
                    AudioController.Play("Hurdle_Jump");
                    break;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only JumpHang is immune; contact while Rising or Falling still counts as a hit.
            if (characterState == CharacterState.JumpHang) return;

            if (DiedDelegate != null)
            {
                DiedDelegate();
            }
        }

        public override Action GetMinigameUpdate()
        {
            return MinigameUpdate;
        }
    }
}
