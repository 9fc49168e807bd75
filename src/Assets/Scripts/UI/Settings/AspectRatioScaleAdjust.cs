/*
 * Sets this transform's scale to targetScale once in Awake on screens of 4:3 or squarer in either
 * orientation.
 */
using UnityEngine;

public class AspectRatioScaleAdjust : MonoBehaviour
{
    public Vector3 targetScale = Vector3.one;

    void Awake()
    {
        float ratio;
        if (Screen.width > Screen.height)
        {
            ratio = (float)Screen.width / Screen.height;

            if (ratio <= 1.34)
            {
                this.transform.localScale = targetScale; 
            }
        }
        else
        {
            // A square screen also lands here, with a ratio of 1, so it qualifies.
            ratio = (float)Screen.height / Screen.width;

            if (ratio <= 1.34)
            {
                this.transform.localScale = targetScale;
            }
        }
    }
}
