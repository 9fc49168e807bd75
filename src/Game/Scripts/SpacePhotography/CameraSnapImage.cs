/*
 * Flashes a white UI image on Snap and fades it to clear over snapFadeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Image ) )]
public class CameraSnapImage : MonoBehaviour
{
    Image snapImage;
    float snapTime;

    [SerializeField] float snapFadeTime;

    void Awake()
    {
        snapImage = GetComponent<Image>();
        snapImage.color = Color.clear;
        // Starting far in the past keeps the image clear until the first Snap, since Lerp clamps
        // its factor at 1.
        snapTime = -100;
    }

    void Update()
    {
        snapImage.color = Color.Lerp( Color.white, Color.clear, ( Time.fixedTime - snapTime ) / snapFadeTime );
    }

    public void Snap()
    {
        snapTime = Time.fixedTime;
    }
}
