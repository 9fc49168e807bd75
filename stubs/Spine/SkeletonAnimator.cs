// Stands in for the Spine runtime's SkeletonAnimator (Spine.Unity): a blank skeleton component; its MeshRenderer sits beside it.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimator : MonoBehaviour
    {
    }
}
