/*
 * A serializable record pairing a MinigameStates value with lists of objects to hide and objects
 * to show.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    [System.Serializable]
    public class MinigameHideData
    {
        public MinigameStates State;
        public List<GameObject> hideObjects;
        public List<GameObject> showObjects;
    }
}
