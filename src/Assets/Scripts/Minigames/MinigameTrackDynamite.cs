/*
 * Succeeds as soon as the player's arm comes within batonPassDist of the other arm in world space;
 * the distance is checked on every gameplay update.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{ 
    public class MinigameTrackDynamite : MiniGame
    {
        [SerializeField]
        private Transform playerArm;

        [SerializeField]
        private Transform otherArm;

        [SerializeField]
        private float batonPassDist;

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            if ((Vector3.Distance(playerArm.position, otherArm.position)) <= batonPassDist)
            {
                GameSucceeded();
            }
        }
    }
}
