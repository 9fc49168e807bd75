using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class MinigameSpaceCowAbduction : MiniGame
    {
        [SerializeField]
        private Utility.ScaledFloat beamTime;

        [SerializeField]
        private Utility.ScaledFloat cowInterval;

        [SerializeField]
        private Utility.ScaledFloat introTime;

        [SerializeField]
        private List<BeamCowQueue> beamQueue;

        [System.Serializable]
        private class BeamCowQueue
        {
            public SpaceAbductionBeam beam;
            public List<SpaceAbductionCow> cows;
        }

        [SerializeField]
        private TouchCamera touchCamera;

        [SerializeField]
        private float beamDropTime = 1f;

        private int numCows;
        private float timeToAbductNext;

        private bool turnOnBeams;


        protected override void InitGame()
        {
            base.InitGame();

            introTime.UpdateScaling(GameStateManager.Instance.Difficulty);

            // Figure out how many cows we'll need
            numCows = (int)Mathf.Min(2f + (GameStateManager.Instance.Difficulty / 2f), 5f);
            // Example: difficulty 3 gives 2 + 1.5 = 3.5, which truncates to 3 cows. Difficulty 6
            // or higher gives 5.
            InitCows(numCows);

            // Scaled after InitCows, but before StartGame and GetGameTime read them.
            beamTime.UpdateScaling(GameStateManager.Instance.Difficulty);
            cowInterval.UpdateScaling(GameStateManager.Instance.Difficulty);
        }

        private void InitCows(int _numCows)
        {
            // Create a new list of cows
            List<BeamCowQueue> newBeamQueue = new List<BeamCowQueue>();

            // Turn off the desired number of cows, and create the new queue of cows to use
            for (int i = 0; i < beamQueue.Count; i++)
            {
                // Every cow starts disabled, so cows not chosen below stay hidden and are dropped
                // with the old queue.
                for (int k = 0; k < beamQueue[i].cows.Count; k++)
                {
                    // Turn off the cows
                    beamQueue[i].cows[k].gameObject.SetActive(false);
                }
                
                // Now populate the new list with active cows
                BeamCowQueue beamQ = new BeamCowQueue();
                beamQ.beam = beamQueue[i].beam;
                beamQ.cows = new List<SpaceAbductionCow>();
                newBeamQueue.Add(beamQ);
            }

            // Now turn them back on fairly from each beam
            List<int> beamPool = new List<int>();
            // Cows are dealt from a shuffled pool of beam indices that refills only when empty.
            // Each beam gets one cow before any beam gets a second. Each beam therefore needs at
            // least numCows divided by beam count, rounded up, cows.
            for (int j = 0; j < _numCows; j++)
            {
                // If we don't have any more beams to stick cows on, reset the list.
                if (beamPool.Count <= 0)
                {
                    for (int i = 0; i < newBeamQueue.Count; i++)
                    {
                        beamPool.Add(i);
                    }
                }

                var beamIndex = beamPool.RemoveRandomInList();

                // Takes the cow out of the old list so the same cow cannot be picked twice.
                SpaceAbductionCow cow = beamQueue[beamIndex].cows.RemoveRandomInList();
                cow.gameObject.SetActive(true);
                newBeamQueue[beamIndex].cows.Add(cow);
            }

            // From here on, each beam's list holds only its active cows in abduction order.
            beamQueue = newBeamQueue;
        }
 
        protected override void Update()
        {
            base.Update();

            // Hack to make the beam animations play. The animator didn't get set to
            // enabled on the first frame and so they were skipping straight to off. This
            // just has them wait one frame so that the gameobject is enabled before turning
            // them on.
            if (turnOnBeams)
            {
                for (int i = 0; i < beamQueue.Count; i++)
                {
                    // TurnOn runs before Init so the beam is on before it starts waiting.
                    beamQueue[i].beam.TurnOn();
                    // Now tell the beam to start waiting
                    beamQueue[i].beam.Init(beamTime.CurrentVal, beamDropTime);
                }
                turnOnBeams = false;
            }
        }

        protected override void OnPreGameDelay()
        {
            base.OnPreGameDelay();

            // The beams are switched on in the next Update so their animators are enabled first.
            turnOnBeams = true;
        }

        protected override void StartGame()
        {
            base.StartGame();
            // Uses fixedTime to match the check in UpdateGamePlay.
            timeToAbductNext = Time.fixedTime + introTime.CurrentVal;
        }

        public override float GetGameTime()
        {
            // Example: intro 2, 3 cows, interval 1.5 and beam 3 give 2 + 3 + 3 + 2 = 10 seconds.
            float totalTime = introTime.CurrentVal
                + ((numCows - 1) * cowInterval.CurrentVal)
                + beamTime.CurrentVal
                + 2f; // 2 seconds for any last minute ending animations, because the abduction finished might affect those.
            return totalTime;
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();

            // As long as there are still cows to abduct, abduct them
            if (Time.fixedTime > timeToAbductNext)
            {
                CheckToAbduct();
                // The interval restarts even if no cow was idle, so a busy front cow delays the
                // next abduction by a full interval.
                timeToAbductNext = cowInterval.CurrentVal + Time.fixedTime;
            }

            // Check to see if we're out of time
            if (miniGameTimeRemaining <= 0f)
            {
                GameTimeRanOut();
            }
        }

        private void CheckToAbduct()
        {
            // Find the first cow that needs to be given the direction
            for (int i = 0; i < beamQueue.Count; i++)
            {
                // Only the front cow of each beam is eligible. The break limits this to one
                // abduction per interval.
                if (beamQueue[i].cows.IsValidIndex(0) && beamQueue[i].cows[0].State == SpaceAbductionCow.CowState.Idle)
                {
                    beamQueue[i].cows[0].Abduct(this, beamQueue[i].beam);
                    break;
                }
            }
        }

        public void CowFinished(SpaceAbductionCow _cow)
        {
            for (int i = 0; i < beamQueue.Count; i++)
            {
                if (beamQueue[i].cows.IsValidIndex(0) && beamQueue[i].cows[0] == _cow)
                {
                    // Removing the front cow makes the next cow on that beam eligible.
                    beamQueue[i].cows.RemoveAt(0);
                }
            }
        }

        public void CowDied(SpaceAbductionCow _cow)
        {
            GameFailed();
        }

        private void GameTimeRanOut()
        {
            // Give the last cow a chance to get down, then end the minigame
            PostGameTime = beamDropTime + 1f;
        }

        protected override void OnPostGameDelay(bool success)
        {
            base.OnPostGameDelay(success);

            // End any touch
            touchCamera.EndCurrentDrag();

            // Any leftover cows should drop down
            for (int i = 0; i < beamQueue.Count; i++)
            {
                beamQueue[i].beam.TurnOff();
            }

        }

        protected override bool TimeUpWasGameWon()
        {
            // Surviving until time runs out wins; a cow dying fails earlier.
            return true;
        }

        public override int GetScore()
        {
            return (bIsVictory) ? GetDefaultScore() : 0;
        }
    }
}
