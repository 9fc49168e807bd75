/*
 * Runs a chase in which the tea and the bean character start at a randomly chosen pair of
 * positions. Each is initialised with the other's transform as its target, and the tea also gets
 * the touch camera's Camera. The tea's acceleration and top speed follow difficulty while the
 * bean's are fixed inspector values. The game succeeds once the two come within captureDist, and
 * running out of time loses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BELMEZA.Minigame
{
    public class MinigameSpaceTea : MiniGame
    {
        [Header("Space Tea Minigame")]
        [SerializeField]
        private SpaceTea spaceTea;
        [SerializeField]
        private SpaceTeaCharacter spaceTeaCharacter;

        [SerializeField]
        private float beanAcceleration;
        [SerializeField]
        private float beanMaxVelocity;

        [SerializeField]
        private BELMEZA.Utility.ScaledFloat teaAcceleration;
        [SerializeField]
        private BELMEZA.Utility.ScaledFloat teaMaxVelocity;

        [SerializeField]
        private float captureDist;

        [SerializeField] TouchCamera touchCamera;

        /// <summary>
        /// One candidate start, pairing a bean position with a tea position, set per entry in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        private class SpawnLocation
        {
            public Vector3 beanPos = Vector3.zero;
            public Vector3 teaPos = Vector3.zero;
        }

        [SerializeField] SpawnLocation[] spawnLocs;

        protected override void InitGame()
        {
            base.InitGame();

            SpawnLocation spawnLocation = ExtensionMethods.GetRandomInArray(spawnLocs);
            spaceTeaCharacter.transform.position = spawnLocation.beanPos;
            spaceTea.transform.position = spawnLocation.teaPos;

            // Scaling comes before Init so the tea receives difficulty-adjusted values.
            teaAcceleration.UpdateScaling(GameStateManager.Instance.Difficulty);
            teaMaxVelocity.UpdateScaling(GameStateManager.Instance.Difficulty);

            spaceTea.Init(teaAcceleration.CurrentVal, teaMaxVelocity.CurrentVal, spaceTeaCharacter.transform, touchCamera.GetComponent<Camera>());
            spaceTeaCharacter.Init(beanAcceleration, beanMaxVelocity, spaceTea.transform);
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            // Checked every frame; after GameSucceeded the return ends this frame's update.
            if (Vector3.Distance(spaceTea.transform.position, spaceTeaCharacter.transform.position) <= captureDist)
            {
                GameSucceeded();
                return;
            }

        }

        protected override bool TimeUpWasGameWon()
        {
            return false;
        }
    }
}
