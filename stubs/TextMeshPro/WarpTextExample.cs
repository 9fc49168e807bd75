// Stands in for TextMesh Pro's example WarpTextExample: keeps the curve scale; there is no mesh to warp.
using UnityEngine;

namespace TMPro.Examples
{
    public class WarpTextExample : MonoBehaviour
    {
        public float CurveScale = 1.0f;

        public void StartRoutine()
        {
        }
    }
}
