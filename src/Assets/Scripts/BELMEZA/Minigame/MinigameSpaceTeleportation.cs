/*
 * Keeps a difficulty-based number of drag connectors spread over two lists and disables the rest.
 * The game succeeds on the first update in which every kept connector is complete, and running out
 * of time is a loss.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameSpaceTeleportation : MiniGame
    {
        [SerializeField]
        private List<DragConnector> dragConnectors1;
        [SerializeField]
        private List<DragConnector> dragConnectors2;

        protected override void InitGame()
        {
            base.InitGame();

            // Keeps two connectors plus half the difficulty, floored, capped at four, so
            // difficulty 3 keeps 3. Only the excess is removed, and nothing is removed when the
            // lists already hold that many or fewer.
            int numConnectorsToKeep = (int)Mathf.Min(2 + Mathf.Floor(GameStateManager.Instance.Difficulty * 0.5f), 4);
            int totalRemoveCount = (dragConnectors1.Count + dragConnectors2.Count) - numConnectorsToKeep;
            for (int i = 0; i < totalRemoveCount; ++i)
            {
                // A coin flip picks a list, but a list down to one connector is spared and the
                // other list is used instead. Each list that starts non-empty therefore keeps at
                // least one connector, and removed connectors are deactivated and dropped from
                // their list, so CheckVictory skips them.
                if (ExtensionMethods.RandomBool())
                {
                    if (dragConnectors2.Count > 1)
                    {
                        dragConnectors2.RemoveRandomInList().gameObject.SetActive(false);
                    }
                    else
                    {
                        dragConnectors1.RemoveRandomInList().gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (dragConnectors1.Count > 1)
                    {
                        dragConnectors1.RemoveRandomInList().gameObject.SetActive(false);
                    }
                    else
                    {
                        dragConnectors2.RemoveRandomInList().gameObject.SetActive(false);
                    }
                }
            }
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            CheckVictory();
        }

        protected override bool TimeUpWasGameWon()
        {
            return false;
        }

        private void CheckVictory()
        {
            foreach (DragConnector dragConnector in dragConnectors1)
            {
                if (!dragConnector.IsComplete())
                {
                    return;
                }
            }
            foreach (DragConnector dragConnector in dragConnectors2)
            {
                if (!dragConnector.IsComplete())
                {
                    return;
                }
            }

            GameSucceeded();
        }
    }
}
