using UnityEngine;

public class DrawTexturePaint : DrawTexture
{
    [Header("Drawing Specific")]
    [SerializeField] private bool forceClearOnAwake = true;

    /// <summary>
    /// When forceClearOnAwake is off, nothing is written here, so the original sprite image is not
    /// copied in.
    /// </summary>
    protected override void PrepareWriteableTexture (Texture2D _newTex)
    {
        //Set the new texture to all 0 alpha, clearing it
        if (forceClearOnAwake)
        {
            var emptyColor = new Color(0, 0, 0, 0);
            var colors = new Color[_newTex.width * _newTex.height];

            for (int i = 0; i < colors.Length; i++)
            {
                colors [i] = emptyColor;
            }

            _newTex.SetPixels (colors);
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
                //Set the brush and texture colors.
                var brushIdx = brushRowIdx + x;
                var textureIdx = drawRowIdx + (x - _drawStartX);

                //if the pixel we are drawing over is clear just set it to the brush pixel
                if (_pixels [textureIdx].a == 0)
                    _pixels [textureIdx] = brushPixels [brushIdx];
                else //add its alpha to the brush alpha
                    _pixels [textureIdx].a += brushPixels [brushIdx].a;
            }
        }
    }
}
