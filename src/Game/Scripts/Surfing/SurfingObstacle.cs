/*
 * Sorts an obstacle by its height once at Start, using the same formula as the surfer so the two
 * layer by y.
 */
using UnityEngine;

public class SurfingObstacle : MonoBehaviour
{
    [SerializeField] SVGImporter.SVGRenderer svgRenderer;

    void Start()
    {
        svgRenderer.sortingOrder = -(int)(transform.position.y * 10);
    }
}
