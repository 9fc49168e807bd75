/*
 * Runs a tap-in-sequence minigame. InitGame halves the difficulty to pick one of three object
 * hierarchies, activates only that one, and collects its TouchableObject components. StartGame
 * disables every collider and then arms the first object. ObjectTouched is called from outside
 * with the touched GameObject; it moves through the array one object at a time and reports success
 * after the last one. Objects that are already armed keep their colliders enabled, but a touch
 * only counts when it matches the current object. Running out of time is a loss.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using BELMEZA.Utility;

namespace BELMEZA.Minigame
{
    public class MiniGameRioFootball : MiniGame
    {
        
        [Header("MiniGame TouchObject Audio")] 
        [SerializeField]
        private string audioTouchSuccess;
        
        /// <summary>
        /// The three roots stay assigned in the inspector. InitGame calls SetActive on all of them,
        /// so none may be left empty.
        /// </summary>
        [Header("MiniGame TouchObject")]
        [SerializeField] protected GameObject easyTouchObjectsHierarchy;
        [SerializeField] protected GameObject mediumTouchObjectsHierarchy;
        [SerializeField] protected GameObject hardTouchObjectsHierarchy;
        [SerializeField] private TouchCamera touchCamera;
        
        /// <summary>
        /// This is the root chosen in InitGame. Its children, in hierarchy order, set the order of
        /// the taps.
        /// </summary>
        protected GameObject selectedHierarchy;
        private TouchableObject[] touchObjects;
        int currentTouchIdx;
        TouchableObject currentTouchObject;
        /// <summary>
        /// Holds 0, 1 or 2 after InitGame. MinigameWinterRocketSki reads it as an animation
        /// pattern.
        /// </summary>
        protected int selectedDifficulty;

        protected override void InitGame()
        {
            base.InitGame();
            
            // The difficulty is halved, floored and capped at 2. For example, difficulty 3 gives
            // floor(1.5) = 1 (medium), and difficulty 7 gives min(3, 2) = 2 (hard). A negative
            // difficulty floors to a negative value and reaches the default case, which throws.
            this.selectedDifficulty = Mathf.Min( Mathf.FloorToInt(GameStateManager.Instance.Difficulty * 0.5f), 2);
            switch (this.selectedDifficulty)
            {
                case 0 : 
                    this.selectedHierarchy = this.easyTouchObjectsHierarchy;
                    break;
                case 1 : 
                    this.selectedHierarchy = this.mediumTouchObjectsHierarchy;
                    break;
                case 2 : 
                    this.selectedHierarchy = this.hardTouchObjectsHierarchy;
                    break;
                default : 
                    throw new UnityException("Unhandled difficulty, calculation returned '" + this.selectedDifficulty +  
                                             "' from GameStateManager value of '" + GameStateManager.Instance.Difficulty + "'");
            }
            
            // Each root is switched on or off by comparing it with the chosen one, so only the
            // selected layout is visible.
            this.easyTouchObjectsHierarchy.SetActive(selectedHierarchy == this.easyTouchObjectsHierarchy);
            this.mediumTouchObjectsHierarchy.SetActive(selectedHierarchy == this.mediumTouchObjectsHierarchy);
            this.hardTouchObjectsHierarchy.SetActive(selectedHierarchy == this.hardTouchObjectsHierarchy);
            
            // Passing true includes inactive children, so objects that start hidden are still part
            // of the sequence.
            this.touchObjects = this.selectedHierarchy.GetComponentsInChildren<TouchableObject>(true);
        }

        protected override void StartGame()
        {
            base.StartGame();

            // All colliders are switched off first, so nothing can be hit until SetTouchObject
            // arms it.
            for (int idx = 0; idx < this.touchObjects.Length; idx++)
            {
                if (this.touchObjects[idx].AttachedCollider2D)
                {
                    this.touchObjects[idx].AttachedCollider2D.enabled = false;
                }
                if (this.touchObjects[idx].AttachedCollider)
                {
                    this.touchObjects[idx].AttachedCollider.enabled = false;
                }
            }

            // The chosen hierarchy needs at least one TouchableObject. With an empty array,
            // indexing 0 here throws.
            this.SetTouchObject(0);
        }

        /// <summary>
        /// Records the index and the object, marks the object interactable, and enables whichever
        /// 2D or 3D collider it has. The previously armed object is not disabled.
        /// </summary>
        void SetTouchObject(int _touchObjectIdx)
        {
            this.currentTouchIdx = _touchObjectIdx;
            this.currentTouchObject = this.touchObjects[this.currentTouchIdx];
            this.touchObjects[_touchObjectIdx].Interactable = true;
            if (this.touchObjects[_touchObjectIdx].AttachedCollider2D)
            {
                this.touchObjects[_touchObjectIdx].AttachedCollider2D.enabled = true;
            }
            if (this.touchObjects[_touchObjectIdx].AttachedCollider)
            {
                this.touchObjects[_touchObjectIdx].AttachedCollider.enabled = true;
            }
        }

        public void ObjectTouched(GameObject _gameObjTouched)
        {
            // After the last object is done, this is null, so later touches are ignored.
            if (this.currentTouchObject == null)
            {
                return;
            }
            
            // A touch on any other object is ignored without penalty. Only the current object
            // advances the sequence.
            if (_gameObjTouched == this.currentTouchObject.gameObject)
            {
                if (string.IsNullOrEmpty(this.audioTouchSuccess) == false)
                {
                    AudioController.Play(this.audioTouchSuccess);
                }
                    
                this.currentTouchObject.CallAnimTrigger();
                
                // Reaching the last index ends the game as a win. Clearing the index and the
                // object makes any further calls return early.
                if (this.currentTouchIdx == this.touchObjects.Length - 1)
                {
                    this.GameSucceeded();
                    
                    this.currentTouchIdx = -1;
                    this.currentTouchObject = null;                    
                }
                else
                {
                    this.SetTouchObject(this.currentTouchIdx + 1);                   
                }
            }
        }
        
        /// <summary>
        /// If time runs out before the sequence is finished, the game is lost.
        /// </summary>
        protected override bool TimeUpWasGameWon()
        {
            return false;
        }
    }

}
