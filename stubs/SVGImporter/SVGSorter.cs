// Stands in for SVG Importer's SVGSorter: keeps the start layer index its renderers are sorted from.
using UnityEngine;

namespace SVGImporter
{
    public class SVGSorter : MonoBehaviour
    {
        public int startLayerIndex;
    }
}
