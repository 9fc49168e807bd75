/*
 * Adds anchoredPosOffset to this RectTransform once in Awake on near-square screens of 4:3 or
 * squarer, in either orientation.
 */
using UnityEngine;

public class AspectRatioPosAdjust : MonoBehaviour
{
    public Vector2 anchoredPosOffset = Vector2.zero;

    void Awake()
    {
        float ratio;
        // The ratio is long side over short side: 4:3 gives 1.333 and qualifies, while 16:9 gives
        // 1.78 and does not.
        if (Screen.width > Screen.height)
        {
            ratio = (float)Screen.width / Screen.height;

            if (ratio <= 1.34)
            {
                GetComponent<RectTransform>().anchoredPosition += anchoredPosOffset;
            }
        }
        else
        {
            ratio = (float)Screen.height / Screen.width;

            if (ratio <= 1.34)
            {
                GetComponent<RectTransform>().anchoredPosition += anchoredPosOffset;
            }
        }
    }
}
