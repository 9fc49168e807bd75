/*
 * Holds the references that card preview animations move and animate.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using enums;

// Component that gets thrown around on card preview animations
public class CardGraphicUI : MonoBehaviour
{
    [SerializeField]
    public GameObject characterContainer;
    [SerializeField]
    public UnityEngine.UI.Image background;
    [SerializeField]
    public GameObject lockedCharacterContainer;

    public SkeletonAnimator animator { get; private set; }
    public MeshRenderer meshRenderer { get; private set; }

    /// <summary>
    /// Must run before animator or meshRenderer are read. It finds the Spine SkeletonAnimator under
    /// characterContainer and moves its renderer onto the UI sorting layer and UI layer.
    /// </summary>
    public void Init()
    {
        animator = characterContainer.GetComponentInChildren<SkeletonAnimator>();
        meshRenderer = animator.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "UI";
        meshRenderer.gameObject.layer = LayerMask.NameToLayer("UI");
    }
}
