// Stands in for SVG Importer's SVGRenderer: a blank renderer keeping its colour, lightness and sorting order.
using UnityEngine;

namespace SVGImporter
{
    public class SVGRenderer : MonoBehaviour
    {
        [SerializeField] protected Color _color = Color.white;
        [SerializeField] protected float _lightness = 1f;
        [SerializeField] protected int _sortingOrder;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public float lightness
        {
            get { return _lightness; }
            set { _lightness = value; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }
    }
}
