using UnityEngine;

/// <summary>
/// Intended for use for erasing on a texture.
/// 
/// Unlike most drawing, this action is dependent on the current state of the texture.
/// Due to this, we cache the result of the last erase, so that our re-draw only draws new things.
///
/// Also note that PrepareWriteableTexture copies from the GPU. If things go slow don't be surprised.
/// </summary>

public class DrawTextureErase : DrawTexture
{
    [Header("Erasing Specific")]
    [SerializeField] private float pixelBias = 0.01f;

    private float startPixels;
    private float pixelsLeft;

    /// <summary>
    /// Counts every pixel with any alpha. startPixels keeps that total so IsErased can compare what
    /// is left against it.
    /// </summary>
    protected override void PrepareWriteableTexture (Texture2D _newTex)
    {
        Graphics.CopyTexture (drawTexture, _newTex);

        //Count the visible pixels of the original texture so erasing progress can be measured
        var colors = _newTex.GetPixels ();

        for (int i = 0; i < colors.Length; i++)
        {
            if (colors [i].a > 0)
            {
                pixelsLeft += 1;
            }
        }

        startPixels = pixelsLeft;
    }

    protected override void BrushPostSetup ()
    {
        //Invert brush alpha because we want intersection rather than full bitmask
        for (var i = 0; i < brushPixels.Length; i++)
        {
            // After inversion, alpha 0 marks where the original brush was fully opaque. Only those
            // pixels are erased in PerformDrawLoop.
            brushPixels[i].a = 1 - brushPixels[i].a;
        }
    }

    protected override void PerformDrawLoop (Color[] _pixels, int _drawStartX, int _drawEndX, int _drawStartY, int _drawEndY, int _brushWidth, int _drawWidth)
    {
        //For all the rows to draw
        for (var y = _drawStartY; y < _drawEndY; y++)
        {
            //For all the columns in each row
            int brushRowIdx = y * _brushWidth;
            int drawRowIdx = (y - _drawStartY) * _drawWidth;

            for (var x = _drawStartX; x < _drawEndX; x++)
            {
                //Set the brush and texture colors. Don't erase if the brush color was transparent.
                var brushIdx = brushRowIdx + x;
                var textureIdx = drawRowIdx + (x - _drawStartX);

                //bail early for already erased pixels
                if (_pixels [textureIdx].a > 0)
                {
                    // Only visible pixels are cleared and counted, so each pixel lowers pixelsLeft
                    // at most once.
                    if (brushPixels [brushIdx].a <= 0)
                    {
                        _pixels [textureIdx].a = 0;

                        pixelsLeft -= 1;
                    }
                }
            }
        }
    }
	public bool IsErased ()
	{
		// Example: with the default bias 0.01 and 10000 starting pixels, the texture counts as
		// erased once 100 or fewer remain.
		return ( pixelsLeft / startPixels ) <= pixelBias;
	}
}
