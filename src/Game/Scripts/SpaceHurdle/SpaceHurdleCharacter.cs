/*
 * Flies a character up or down at a fixed x. Holding the pointer outside UI accelerates it down,
 * otherwise it accelerates up, and speed is capped at maxVelocity. A physical collision bounces
 * it, and entering a trigger raises DiedDelegate.
 */
using UnityEngine;
using BELMEZA.Minigame;

public class SpaceHurdleCharacter : MinigameEventListener
{
    [SerializeField] float acceleration;
    [SerializeField] float maxVelocity;
    [SerializeField] float bounceMomentum;

    public System.Action DiedDelegate;

    Vector3 velocity;

    float startX; //our start x, when initialized

    protected override void Awake()
    {
        base.Awake();
        // x is captured once here and reapplied on every update, which undoes any sideways drift
        // from collisions.
        startX = transform.position.x;
    }

    void MinigameUpdate()
    {
        if ( Input.GetMouseButton( 0 ) && !ExtensionMethods.IsOverUI() )
        {
            velocity += Vector3.down * acceleration * Time.deltaTime;
        }
        else
        {
            velocity += Vector3.up * acceleration * Time.deltaTime;
        }
        velocity = Vector3.ClampMagnitude( velocity, maxVelocity );
        transform.position = new Vector3( startX, transform.position.y + velocity.y * Time.deltaTime, transform.position.z );
    }

    void Bounce()
    {
        // Reverses and scales the velocity. For example, with bounceMomentum 0.5, moving down at 4
        // becomes moving up at 2.
        velocity = -velocity * bounceMomentum;
    }

    void OnTriggerEnter2D( Collider2D other )
    {
        if ( DiedDelegate != null )
        {
            DiedDelegate();
        }
    }

    void OnCollisionEnter2D( Collision2D collision )
    {
        Bounce();
    }

    public override System.Action GetMinigameUpdate()
    {
        return MinigameUpdate;
    }
}
