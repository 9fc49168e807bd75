/*
 * Moves the water magnet game's player character. Init places it at a height of speed times game
 * time and stores the horizontal bounds. The update returned by GetMinigameUpdate steers it
 * sideways by device tilt while it falls at constant speed, and trigger contacts are reported to
 * the minigame as mine hits.
 */
using UnityEngine;

namespace BELMEZA.Minigame {
    public class WaterMagnetCharacter : MinigameEventListener {
        [SerializeField] private float horAcceleration = 2.0f;
        [SerializeField] private float maxVelocity;
        private Vector3 velocity;
        private float speed;
        private MinigameWaterMagnet minigame;
        private float minX, maxX;

        public void Init(float _speed, float _minX, float _maxX, MinigameWaterMagnet _minigame) {
            speed = _speed;
            minigame = _minigame;
            minX = _minX;
            maxX = _maxX;
            // With speed 2 and game time 5, the character starts at y 10 and, falling 2 per
            // second, reaches y 0 after 5 seconds.
            transform.position = new Vector3(0, _speed * _minigame.GetGameTime(), 0);
        }

        void MinigameUpdate() {
            velocity += Vector3.right * Input.acceleration.x * horAcceleration * Time.deltaTime;
            // Only horizontal velocity is clamped. Vertical speed is set after the clamp, so
            // maxVelocity does not limit it.
            velocity.y = velocity.z = 0.0f;
            velocity = Vector3.ClampMagnitude(velocity, maxVelocity);
            velocity.y = -speed;

            transform.position += velocity * Time.deltaTime;
            Vector3 oldPos = transform.position;
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, minX, maxX), transform.position.y, transform.position.z);
            // Sideways velocity is cleared when the edge clamp moved the character more than 0.1,
            // so built-up tilt velocity does not keep pressing into the bound.
            if(Vector3.Distance(oldPos, transform.position) > 0.1f)
                velocity = Vector3.zero;
        }

        void OnTriggerEnter2D(Collider2D collision) {
            minigame.PlayerHitMine(collision.gameObject);
        }

        public override System.Action GetMinigameUpdate() {
            return MinigameUpdate;
        }

    }
}
