/*
 * A pluckable object with no behaviour beyond PluckableObject's.
 */
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
    public class SambaFeather : PluckableObject
    {
    }
}
