/*
 * Holds a laser receiver's powered flag and mirrors it to an animator bool. It tells its owning
 * satellite only when the value actually changes. Being powered counts as complete.
 */
using UnityEngine;
using BELMEZA.Minigame;

[RequireComponent( typeof( Collider2D ) )]
public class SatelliteReciever : MonoBehaviour, ICompletable
{
    [SerializeField] Animator anim;

    bool powered;
    public bool Powered {
        get
        {
            return powered;
        }

        set
        {
            bool wasPowered = powered;
            powered = value;
            if ( anim && anim.hasBoundPlayables )
            {
                anim.SetBool( "Powered", powered );
            }
            // Before InitSatellite runs there is no owner, so changes reach only the animator.
            if(!OwningSatellite)
            {
                return;
            }
            if ( wasPowered != powered )
            {
                OwningSatellite.OnPowerChanged( value );
            }
        }
    }

    public SpaceSatellite OwningSatellite { get; private set; }

    public bool IsComplete()
    {
        return Powered;
    }

    public void InitSatellite( SpaceSatellite _satellite )
    {
        // Only the first owner is kept; later calls are ignored.
        if ( OwningSatellite )
        {
            return;
        }
        OwningSatellite = _satellite;
        // Reapplying the current value pushes it to the animator without notifying the owner,
        // because the value does not change.
        Powered = powered;
    }
}
