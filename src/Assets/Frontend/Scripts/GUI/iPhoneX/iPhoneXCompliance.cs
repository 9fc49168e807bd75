/*
 * Insets a UI RectTransform and reorients its parent CanvasScaler when the screen's aspect ratio
 * marks it as iPhoneX, and offers a static test for whether a screen point lies inside edge
 * margins. The first SetUIOffsets call from any instance measures the ratio and sets the shared
 * static flags; later calls only reapply the offsets. With orientationCanSwap set, LateUpdate
 * rereads the screen every 45th frame, the isMaster instance updates the shared isLandscape, and
 * any instance whose own copy differs reapplies its offsets. IsPosInSafeZone uses the screen
 * reciprocals stored by the most recent SetUIOffsets call.
 */
using UnityEngine;
using UnityEngine.UI;

public class iPhoneXCompliance : MonoBehaviour
{
	// ----------------------------------------------
	// Public statics
	// ----------------------------------------------
	public static bool iPhoneX = false;
	public static bool isLandscape = false;

	/// <summary>
	/// Static, so the aspect check runs once for all instances rather than once per component.
	/// </summary>
	public static bool initComplete = false;

	private RectTransform rectTrans;

    // ----------------------------------------------
    // Private variables
    // ----------------------------------------------
    private float footerPadding = 50.0f;
	private float eyebrowPadding = 80.0f;

	[Header("General")]
	public bool isMaster;
	public bool orientationCanSwap;

    // ----------------------------------------------
    // Private Statics
    // ----------------------------------------------
    private static float screenWidth;
	private static float screenHeight;
    /// <summary>
    /// Starts false, so if the shared flag is already landscape at the first check, the offsets are
    /// applied again once.
    /// </summary>
    private bool localIsLandscape;

    // ----------------------------------------------
    // Private statics - screen ratios
    // ----------------------------------------------
    private static float oneOverScreenWidth;
	private static float oneOverScreenHeight;
	
	// ----------------------------------------------
	// Const
	// ----------------------------------------------
	const float safeMarginTopBottom = 0.04f;
	const float safeMarginLeftRight = 0.036f;

    // ----------------------------------------------
    void Awake()
	{		
		SetUIOffsets(Screen.width, Screen.height);
	}

    // ----------------------------------------------
    void LateUpdate()
	{
		if (!orientationCanSwap) return;
		
		// At 60 fps this is roughly every 0.75 seconds.
		if (Time.frameCount % 45 == 0)
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			
			if (isMaster)
			{
				// Only the master writes the shared flag; other instances follow whatever it last
				// wrote.
				isLandscape = screenWidth > screenHeight;
			}
				
            // Orientation changed. Reset the uioffsets to maintain padding.
            if (localIsLandscape != isLandscape)
			{
				localIsLandscape = isLandscape;
				SetUIOffsets(screenWidth, screenHeight);
			}
		}
	}

	public void SetUIOffsets(float _screenWidth, float _screenHeight)
	{
		if (initComplete == false)
		{
            float ratio = 1.0f;
			// The ratio is long side over short side, so it is at least 1 in either orientation:
			// 1000x2000 gives 2.0 and sets iPhoneX, while 1080x1920 gives about 1.78 and does not.
			if (_screenWidth > _screenHeight)
			{
				ratio = _screenWidth / _screenHeight;
				isLandscape = true;
			}
			else
			{
				ratio = _screenHeight / _screenWidth;
				isLandscape = false;
			}

            if (ratio > 1.8f)
            {
                iPhoneX = true;
            }

			initComplete = true;
		}

		oneOverScreenWidth = 1.0f / _screenWidth;
		oneOverScreenHeight = 1.0f / _screenHeight;

		if (iPhoneX == true)
		{
			rectTrans = GetComponent<RectTransform>();
			Canvas parentCanvas = transform.GetComponentInParent<Canvas>();
            CanvasScaler canvasScaler = parentCanvas.transform.GetComponent<CanvasScaler>();
            Vector2 refRes = canvasScaler.referenceResolution;

            if (isLandscape)
			{
				// With anchors stretched to the parent, the width shrinks by 130 and the centre
				// moves left by 15, leaving a 50 inset on the left and 80 on the right.
				rectTrans.sizeDelta = new Vector2(-eyebrowPadding - footerPadding, 0.0f);

				rectTrans.anchoredPosition = new Vector3((footerPadding - eyebrowPadding) * 0.5f, 0.0f, 0.0f);

                // Figure out landscape reference resolution.
                canvasScaler.matchWidthOrHeight = 1f;
                // Puts the longer reference side on x and scales by height.
                canvasScaler.referenceResolution = (refRes.x > refRes.y) ? new Vector2(refRes.x, refRes.y) : new Vector2(refRes.y, refRes.x);
            }
			else
			{
				rectTrans.sizeDelta = new Vector2(0.0f, -eyebrowPadding - footerPadding);

				// The same arithmetic applied vertically leaves 50 at the bottom and 80 at the
				// top.
				rectTrans.anchoredPosition = new Vector3(0.0f, (footerPadding - eyebrowPadding) * 0.5f, 0.0f);

                // Portrait ref resolution.
                canvasScaler.matchWidthOrHeight = 0f;
                // Puts the shorter reference side on x and scales by width.
                canvasScaler.referenceResolution = (refRes.x < refRes.y) ? new Vector2(refRes.x, refRes.y) : new Vector2(refRes.y, refRes.x);
            }
        }
	}

	// ----------------------------------------------
	// "Using a touch" check
    // ----------------------------------------------
	public static bool IsPosInSafeZone(Vector3 _screenPos)
	{
		if (!iPhoneX)
		{
			return true;
		}
		
		// Positions are normalised to 0..1 and the bounds are strict. In portrait at 1000x2000,
		// the point (20, 1000) gives xP 0.02, which is below 0.036, so it is outside.
		float xP = _screenPos.x * oneOverScreenWidth;
		float yP = _screenPos.y * oneOverScreenHeight;

		if (isLandscape == true)
		{
			// In landscape the 0.04 margin applies to x and 0.036 to y; portrait swaps them.
			if (xP > safeMarginTopBottom && xP < 1 - safeMarginTopBottom &&
			    yP > safeMarginLeftRight && yP < 1 - safeMarginLeftRight)
				return true;

			return false;
		}
		else
		{
			if (xP > safeMarginLeftRight && xP < 1 - safeMarginLeftRight &&
			    yP > safeMarginTopBottom && yP < 1 - safeMarginTopBottom)
				return true;

			return false;
		}
	}
}
