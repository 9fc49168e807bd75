// Stands in for TextMesh Pro's TMP_FontAsset: a font asset with no glyphs.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
