// Stands in for SVG Importer's SVGFrameAnimator: keeps the frame index it shows.
using UnityEngine;

namespace SVGImporter
{
    public class SVGFrameAnimator : MonoBehaviour
    {
        public float frameIndex;
    }
}
