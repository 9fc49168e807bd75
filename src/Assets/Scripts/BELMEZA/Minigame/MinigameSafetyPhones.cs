/*
 * Makes a difficulty-scaled number of distinct characters drop their phones, then each frame
 * records which characters are under a finger, which IsCharacterTouched reports. At time-up, Fail
 * is called on every character that is not safe, and the game is won only if all were safe.
 * CharacterWasReleased fails those same characters and calls GameFailed, and the score is the
 * default score on victory and zero otherwise.
 */
using UnityEngine;

using System.Collections.Generic;

namespace BELMEZA.Minigame
{
    public class MinigameSafetyPhones : MiniGame
    {
        [Header("Safety Phones - Hierarchy")]
        [SerializeField]
        private PhoneCharacter[] characters;
        [SerializeField]
        private TouchCamera touchCamera;

        /// <summary>
        /// This is copied from TotalGameTime after it is scaled by SafetyDifficulty in InitGame,
        /// and GetGameTime returns it.
        /// </summary>
        private float gameTime;

        private List<Vector3> touchPositions = new List<Vector3>();
        private List<PhoneCharacter> charactersBeingTouched = new List<PhoneCharacter>();
        
        protected override void InitGame()
        {
            base.InitGame();

            for (int i = 0; i < characters.Length; ++i)
            {
                characters[i].Init(this);
            }

            MakeCharsDropPhones();

            SetIntroOver();

            TotalGameTime.UpdateScaling(GameStateManager.Instance.SafetyDifficulty);
            gameTime = TotalGameTime.CurrentVal;
        }

        public override float GetGameTime()
        {
            return gameTime;
        }

        private void MakeCharsDropPhones()
        {
            List<int> droppingCharIndices = new List<int>();
            // SafetyDifficulty is clamped between one and the character count, so at least one
            // phone drops and there are never more drops than characters.
            var totalDrops = Mathf.Clamp(GameStateManager.Instance.SafetyDifficulty, 1, characters.Length);
            for (int i = 0; i < totalDrops; ++i)
            {
                int rand = Random.Range(0, characters.Length);
                // Linear probing with wrap-around turns a taken random index into the next free
                // one. With four characters and indices 1 and 2 taken, a roll of 1 moves to 2 and
                // then to 3, and since drops never exceed the character count, a free index
                // remains.
                while (droppingCharIndices.Contains(rand))
                {
                    rand++;
                    if (rand == characters.Length)
                    {
                        rand = 0;
                    }
                }
                droppingCharIndices.Add(rand);
            }

            AudioController.Play("Phone_Drop");
            for (int i = 0; i < droppingCharIndices.Count; ++i)
            {
                characters[droppingCharIndices[i]].DropPhone();
            }
        }

        public override void UpdateGamePlay()
        {
            base.UpdateGamePlay();
            UpdateTouching();
        }

        protected override bool TimeUpWasGameWon()
        {
            bool won = true;

            for (int i = 0; i < characters.Length; ++i)
            {
                if (!characters[i].IsSafe())
                {
                    characters[i].Fail();
                    won = false;
                }
            }

            return won;
        }

        public override int GetScore()
        {
            return (bIsVictory ? GetDefaultScore() : 0);
        }

        private void UpdateTouching()
        {
            // Both lists are rebuilt every frame, so a character counts as touched only while a
            // finger is on it in the current frame.
            charactersBeingTouched.Clear();

            touchPositions.Clear();
            for (int i = 0; i < Input.touchCount; ++i)
            {
                touchPositions.Add(Input.touches[i].position);
            }

            for (int i = 0; i < touchPositions.Count; ++i)
            {
                GameObject touchedGO = touchCamera.CheckForTouchingGameObject(touchPositions[i]);
                if (touchedGO != null)
                {
                    PhoneCharacter character = touchedGO.GetComponent<PhoneCharacter>();
                    if (character != null)
                    {
                        charactersBeingTouched.Add(character);
                    }
                }
            }
        }

        public bool IsCharacterTouched(PhoneCharacter _character)
        {
            return charactersBeingTouched.Contains(_character);
        }

        public void CharacterWasReleased()
        {
            // This is called for its side effect of calling Fail on each character that is not
            // safe. Its result is discarded because GameFailed follows.
            TimeUpWasGameWon();
            GameFailed();
        }
    }
}
