/*
 * Serializable group of scene references for one draw path: root object, spline, animator and
 * collider.
 */
using UnityEngine;

namespace BELMEZA.Minigame
{
    [System.Serializable]
    public class DrawPathDifficultyData
    {
        public GameObject DifficultyRoot;
        public SplinePather DrawPath;
        public Animator PathAnimator;
        public PolygonCollider2D PathCollider;
    }
}
