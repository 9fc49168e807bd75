using UnityEngine;

/// <summary>
/// The claim effect of an achievement item: Play (animation event) shows its targets, which the item
/// re-parents first so that the effect outlives the item.
/// </summary>
public class PlayParticleEffect : MonoBehaviour
{
    public GameObject[] targets;

    public void Play()
    {
        foreach (var target in targets)
        {
            target.SetActive(true);
        }
    }
}
