/*
 * Trims a shuffled set of drag connectors to a difficulty-based count during initialization, then
 * shows the connection animation when play starts. The game succeeds on the first gameplay update
 * in which every remaining connector reports complete, and running out of time counts as a loss.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MiniGameExtremeBungee : MiniGame
    {
        [Header("Hierarchy")]
        [SerializeField]
        private TouchCamera touchCamera;
        [SerializeField]
        private List<DragConnector> dragConnectors;
        [SerializeField]
        private GameObject connectionAnim;

        private float progress;

        private int numConnectors;
        [SerializeField]
        private int minConnectors = 2;
        [SerializeField]
        private int maxConnectors = 4;

        private void SwitchToAnim(GameObject _animToShow)
        {
            connectionAnim.SetActive(_animToShow == connectionAnim);
        }

        protected override void InitGame()
        {
            base.InitGame();

            RemoveUnusedDragConnectors();
        }

        protected override void StartGame()
        {
            base.StartGame();

            ShowTitle();
            SwitchToAnim(connectionAnim);
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            for (int i = 0; i < dragConnectors.Count; ++i)
            {
                if (!dragConnectors[i].IsComplete())
                {
                    return;
                }
            }

            GameSucceeded();
        }

        protected override bool TimeUpWasGameWon()
        {
            return false;
        }

        private void RemoveUnusedDragConnectors()
        {
            // The count is minConnectors plus Difficulty divided by minConnectors, floored, and
            // capped at maxConnectors. With the defaults 2 and 4, difficulty 3 gives 2 + 1 = 3
            // connectors.
            numConnectors = Mathf.Min(minConnectors + Mathf.FloorToInt(GameStateManager.Instance.Difficulty / minConnectors), maxConnectors);
            // Shuffling first makes the kept prefix a random subset. The tail is destroyed and
            // also removed from the list, so the completion check in UpdateGamePlay ignores it.
            dragConnectors.RandomizeList();
            for (int i = numConnectors; i < dragConnectors.Count; ++i)
            {
                Destroy(dragConnectors[i].gameObject);
            }
            dragConnectors.RemoveRange(numConnectors, dragConnectors.Count - numConnectors);
        }
    }
}
