// The game's own SpawnCharacter (absent from the scripts): the visual of a hallway runner.
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class SpawnCharacter : MonoBehaviour
    {
        [SerializeField] Animator characterAnimator;

        public Animator animator { get { return characterAnimator; } }
    }
}
