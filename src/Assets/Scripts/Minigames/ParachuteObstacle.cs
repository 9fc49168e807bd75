/*
 * An obstacle that stays still until a random delay after the minigame starts, then moves in a
 * direction chosen by its movement mode. Start subscribes to the current minigame's start event,
 * which applies difficulty scaling and picks the delay. Each minigame update moves the obstacle
 * along moveDir and counts the delay down, firing only once.
 */
using UnityEngine;
using BELMEZA.Minigame;
using BELMEZA.Utility;

[RequireComponent(typeof(Rigidbody))]
public class ParachuteObstacle : MinigameEventListener
{
    public float PushRadius;
    public ScaledFloat PushPower;

    [SerializeField]
    private ScaledFloat moveSpeed;
    [SerializeField]
    private ScaledFloat spawnDelay;
    [SerializeField]
    private ScaledFloat spawnDelayRandomOffset;
    [SerializeField]
    private ObstacleMoveMode movementMode;

    private Vector3 moveDir;

    private float timeTillSpawn;
    private bool canSpawn;

    protected override void Awake()
    {
        base.Awake();

        moveDir = Vector3.zero;
    }

    private void Start()
    {
        MinigameManager.Instance.currentMinigame.OnMinigameStartedDelegate += OnMinigameStarted;
    }

    private void OnMinigameStarted()
    {
        PushPower.UpdateScaling(GameStateManager.Instance.Difficulty);
        moveSpeed.UpdateScaling(GameStateManager.Instance.Difficulty);
        spawnDelay.UpdateScaling(GameStateManager.Instance.Difficulty);
        spawnDelayRandomOffset.UpdateScaling(GameStateManager.Instance.Difficulty);

        // For example, spawnDelay 2 and an offset of 1 give a delay between 2 and 3 s.
        timeTillSpawn = spawnDelay.CurrentVal + Random.Range(0.0f, spawnDelayRandomOffset.CurrentVal);

        canSpawn = true;
    }

    public void Introduce()
    {
        switch (movementMode)
        {
            case ObstacleMoveMode.Skiier:
                // Up, rotated by 0 to 30° about the z axis.
                moveDir = Quaternion.AngleAxis(30.0f - Random.Range(0.0f, 30.0f), Vector3.forward) * Vector3.up;
                break;
            case ObstacleMoveMode.Hammer:
                // Rotations of 200 to 245° from up, so the direction always points partly
                // downward.
                moveDir = Quaternion.AngleAxis(245.0f - Random.Range(0.0f, 45.0f), Vector3.forward) * Vector3.up;
                break;
            case ObstacleMoveMode.Seagull:
                // Seagulls keep the zero direction and stay where they are.
                break;
            default:
                break;
        }

    }

    void UpdateMinigame()
    {
        // moveDir stays zero until Introduce runs, so the obstacle does not move before its delay
        // ends.
        transform.position += moveDir * moveSpeed.CurrentVal * Time.deltaTime;

        if (canSpawn)
        {
            timeTillSpawn -= Time.deltaTime;
            if (timeTillSpawn <= 0)
            {
                Introduce();

                canSpawn = false;
            }
        }
    }

    public override System.Action GetMinigameUpdate()
    {
        return UpdateMinigame;
    }
}
