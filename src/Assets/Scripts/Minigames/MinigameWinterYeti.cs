/*
 * Spawns a difficulty-scaled number of bug prefabs at random positions under spawnParent, and
 * succeeds once every bug reports being flicked. Each bug gets a random prefab and a random
 * region, with its x and y picked separately from that region's lists. Flicked bugs can ask for a
 * random spin speed between the set min and max.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    [System.Serializable]
    public class BugRegionInfo
    {
        /// <summary>
        /// X and y are picked independently, so a region can yield any combination of its listed
        /// values.
        /// </summary>
        public float[] xPositions;
        public float[] yPositions;
    }

    public class MinigameWinterYeti : MiniGame
    {
        [Header("Winter Yeti - Hierarchy & Prefabs")]

        [SerializeField]
        private GameObject[] bugPrefabs;

        [SerializeField]
        private Transform spawnParent;

        [Header("Winter Yeti - Tuning")]

        [SerializeField]
        private BugRegionInfo[] bugRegions;

        private WinterYetiBug[] bugs;

        [SerializeField]
        private Utility.ScaledFloat bugsToSpawn = new Utility.ScaledFloat(4f, 10f, 13f);

        [SerializeField]
        private float bugFlickedRotateSpeedMin = 180f;

        [SerializeField]
        private float bugFlickedRotateSpeedMax = 360f;

        protected override void InitGame()
        {
            base.InitGame();

            bugsToSpawn.UpdateScaling(GameStateManager.Instance.Difficulty);
            List<WinterYetiBug> newBugs = new List<WinterYetiBug>();

            // Comparing an int with the float value spawns the value rounded up: 4.3 gives 5 bugs.
            for (int i = 0; i < bugsToSpawn.CurrentVal; i++)
            {
                GameObject bugGO = Instantiate(bugPrefabs[Random.Range(0, bugPrefabs.Length)], spawnParent);
                WinterYetiBug bug = bugGO.GetComponent<WinterYetiBug>();
                // Each prefab must carry WinterYetiBug at its root, or init throws.
                if (bug == null) { throw new UnityException("Could not find WinterYetiBug component attached to '" + bugGO.name + "'"); }
                BugRegionInfo region = bugRegions[Random.Range(0, bugRegions.Length)];
                bug.Init(this, spawnParent, region.xPositions[Random.Range(0, region.xPositions.Length)], region.yPositions[Random.Range(0, region.yPositions.Length)]);
                newBugs.Add(bug);

                // Set the correct sortingOrder such that the bugs photoshop order is
                // preserved.
                SVGImporter.SVGRenderer rend = bug.GetComponentInChildren<SVGImporter.SVGRenderer>();
                if (rend != null) {
                    // Orders follow spawn order starting at 1, so later bugs get higher orders.
                    rend.sortingOrder = i + 1;
                }
            }

            bugs = newBugs.ToArray();
        }

        public void BugPulled(WinterYetiBug _bug)
        {
            bool foundUnflicked = false;

            for (int i = 0; i < bugs.Length; i++)
            {
                // Success needs every bug flicked, including the one just pulled.
                if (!bugs[i].Flicked)
                {
                    foundUnflicked = true;
                    break;
                }
            }

            if (!foundUnflicked)
            {
                GameSucceeded();
            }
        }

        public Vector3 GetFlickedBugRotation()
        {
            return new Vector3(0f, 0f, Random.Range(bugFlickedRotateSpeedMin, bugFlickedRotateSpeedMax));
        }
    }
}
