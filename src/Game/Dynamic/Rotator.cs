/*
 * Spins its transform every frame by vector times speed times deltaTime in the chosen space,
 * optionally starting from a random offset.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    private float           speed;
    [SerializeField]
    private Vector3        vector =Vector3.zero;
    [SerializeField]
    private bool      randomOffset =false;
    private Transform         myTrans;
    private Vector3       newEulerAngle;
    [SerializeField]
    private Space space = Space.World;

    void Start()
    {
        myTrans = transform;
        if (randomOffset)
        {
            // Random.Range with integers returns a value from 0 to 359, and this rotation uses
            // local space.
            myTrans.Rotate(vector * UnityEngine.Random.Range(0, 360));
        }
    }

    void Update()
    {
        myTrans.Rotate(vector * speed * Time.deltaTime, space);
    }
}
