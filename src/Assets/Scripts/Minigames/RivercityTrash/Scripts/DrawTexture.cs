using UnityEngine;

//Customizable script for drawing a texture on a sprite in the scene.
//Intended to be a part of the object which will be draw on

public abstract class DrawTexture : MonoBehaviour {

    [SerializeField] protected SpriteRenderer sprite;
    //The brush to use for erasing.  This should be a png file ~128x128 in size, should be white, and have an alpha where the brush should
    [SerializeField] private   Texture2D brush;

    [SerializeField] private   TouchCamera touchCamera;
    //Do we need to match the screen scaling ( so that brush size matches on different devices )
    [SerializeField] private   bool resizeToScreen;

    //When drawing, only draw inside the collider (if none, ignore)
    [SerializeField] private   Collider maskCollider;

    /// <summary>
    /// When set, the whole brush is always drawn, with its position pulled in from the edges of the
    /// draw bounds.
    /// </summary>
    [SerializeField] private   bool enableClampingBrush;

    private Rect textureScreenBounds;
    private float lossyScaleMult;
    /// <summary>
    /// Screen bounds are measured on the second LateUpdate, after Start may have rescaled the
    /// sprite. Until then textureScreenBounds is empty, so every draw is rejected.
    /// </summary>
    private int initInFrames = 2;

    private int brushWidth;
    private int brushHeight;
    protected Color[] brushPixels;
    protected Texture2D drawTexture;

    //set min and max as texture pixels
    private Vector2 minDrawBounds;
    private Vector2 maxDrawBounds;

    virtual protected void BrushPostSetup() { }

    protected abstract void PrepareWriteableTexture(Texture2D _newTex);
    protected abstract void PerformDrawLoop(Color[] _pixels, int drawStartX, int drawEndX, int drawStartY, int drawEndY, int brushWidth, int drawWidth);

    protected Camera camera
    {
	    get
	    {
		    // Falls back to Camera.main when there is no touchCamera or it has no camera.
		    if (touchCamera != null && touchCamera.camera != null) return touchCamera.camera;
		    return Camera.main;
	    }
	    
    }

    private void Awake()
    {
        //Cache off the values pulled from the brush so they aren't continuously dereferenced
        brushWidth = brush.width;
        brushHeight = brush.height;

        brushPixels = new Color[brushWidth * brushHeight];
        brushPixels = brush.GetPixels();

        // Must run after brushPixels is filled, because subclasses rewrite it in place.
        BrushPostSetup();

        drawTexture = sprite.sprite.texture;
        //Generate a duplicate of the texture that is read/writable
        var newTexture = new Texture2D(drawTexture.width, drawTexture.height, drawTexture.format, false);

        PrepareWriteableTexture(newTexture);

        newTexture.Apply();

        // Pivot is the centre at 100 pixels per unit. drawTexture is reassigned so later reads and
        // writes go to the new texture, not the original.
        sprite.sprite = Sprite.Create(newTexture, new Rect(0, 0, drawTexture.width, drawTexture.height), new Vector2(0.5f, 0.5f), 100f);
        drawTexture = sprite.sprite.texture;
    }

    private void Start()
    {
        if (resizeToScreen)
        {
            ResizeToScreen();
        }
    }

    private void LateUpdate()
    {
        if (initInFrames > 0)
        {
            initInFrames--;
            if (initInFrames == 0)
            {
                lossyScaleMult = sprite.transform.lossyScale.x;
                textureScreenBounds = SpriteToScreenRect();
            }
        }
    }

    //Scale the object to match the ratios between the texture resolution and the screen size.
    private void ResizeToScreen()
    {
        Vector3 screenBorderZero = camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 maxScreenSpace = camera.WorldToScreenPoint(new Vector3(screenBorderZero.x + sprite.bounds.size.x, screenBorderZero.y + sprite.bounds.size.y, 0));

        // Scales by the larger ratio so the sprite covers the screen in both directions. Example:
        // a sprite spanning 540x960 pixels on a 1080x1920 screen gets ratio 2 on both axes and
        // doubles in scale.
        var widthRatio = Screen.width / maxScreenSpace.x;
        var heightRatio = Screen.height / maxScreenSpace.y;

        var maxRatio = Mathf.Max(widthRatio, heightRatio);
        transform.localScale *= maxRatio;
    }

    //Generates the corners of the max collider in texture space
    public void RecalculateDrawBounds()
    {
        // Bounds are in texture pixels. They start at the whole texture and are narrowed to the
        // mask collider's box if there is one.
        minDrawBounds = Vector2.zero;
        maxDrawBounds = new Vector2(drawTexture.width, drawTexture.height);

        if (maskCollider != null)
        {
            //Set draw bounds to the min and max of our mask collider bounds.
            int texMinX;
            int texMinY;
            // ScreenPosToTexturePos is used only for its output here, so collider corners outside
            // the sprite still give positions.
            ScreenPosToTexturePos(camera.WorldToScreenPoint(maskCollider.bounds.min), out texMinX, out texMinY);

            int texMaxX;
            int texMaxY;
            ScreenPosToTexturePos(camera.WorldToScreenPoint(maskCollider.bounds.max), out texMaxX, out texMaxY);

            minDrawBounds = new Vector2(Mathf.Max(minDrawBounds.x, texMinX), Mathf.Max(minDrawBounds.y, texMinY));
            maxDrawBounds = new Vector2(Mathf.Min(maxDrawBounds.x, texMaxX), Mathf.Min(maxDrawBounds.y, texMaxY));
        }
    }

    public void TryDrawHere(Vector3 _screenPos)
    {
        int texturePosX, texturePosY;
        if (!ScreenPosToTexturePos(_screenPos, out texturePosX, out texturePosY))
            return;

        RecalculateDrawBounds();

        //Get the width and height, since that is what we're going to be drawing within.
        //Halving these and subtracting gets us the position of the top-left of the shape being drawn.
        var brushCenterX = brushWidth / 2;
        var brushCenterY = brushHeight / 2;

        texturePosX -= brushCenterX;
        texturePosY -= brushCenterY;

        //Find out where the brush will be drawing
        var brushMinX = (enableClampingBrush) ? brushWidth : 0;
        var brushMinY = (enableClampingBrush) ? brushHeight : 0;
        // Without clamping, start and end are cut to the draw bounds, so a brush at an edge draws
        // only the part inside them.
        int drawStartX = (int)Mathf.Clamp(texturePosX, minDrawBounds.x, maxDrawBounds.x - brushMinX);
        int drawStartY = (int)Mathf.Clamp(texturePosY, minDrawBounds.y, maxDrawBounds.y - brushMinY);
        int drawEndX = (int)Mathf.Clamp(texturePosX + brushWidth, minDrawBounds.x + brushMinX, maxDrawBounds.x);
        int drawEndY = (int)Mathf.Clamp(texturePosY + brushHeight, minDrawBounds.y + brushMinY, maxDrawBounds.y);

        texturePosX = (int)Mathf.Clamp(texturePosX, minDrawBounds.x + brushMinX, maxDrawBounds.x - brushMinX);
        texturePosY = (int)Mathf.Clamp(texturePosY, minDrawBounds.y + brushMinY, maxDrawBounds.y - brushMinY);

        //Store the texture bounds being drawn to 
        var drawWidth = 0;
        var drawHeight = 0;

        if (enableClampingBrush)
        {
            // The whole brush block is read and written at the clamped texturePos, so brush pixels
            // and texture pixels match one to one.
            drawStartX = drawStartY = 0;
            drawEndX = brushWidth;
            drawEndY = brushHeight;

            //set draw width height directly, no need to subtract bc same as brush
            drawWidth = brushWidth;
            drawHeight = brushHeight;
        }
        else
        {
            // Offsets become relative to texturePosX/Y, which is also the corner of the block
            // passed to GetPixels and SetPixels.
            drawStartX -= texturePosX;
            drawStartY -= texturePosY;
            drawEndX -= texturePosX;
            drawEndY -= texturePosY;

            //Once we have the clamped values, set the width and height
            drawWidth = drawEndX - drawStartX;
            drawHeight = drawEndY - drawStartY;
        }

        //Get the pixels in the texture inside the range
        var drawPixels = drawTexture.GetPixels(texturePosX + drawStartX, texturePosY + drawStartY, drawWidth, drawHeight);

        PerformDrawLoop(drawPixels, drawStartX, drawEndX, drawStartY, drawEndY, brushWidth, drawWidth);

        //Set the pixels in the texture and apply
        drawTexture.SetPixels(texturePosX + drawStartX, texturePosY + drawStartY, drawWidth, drawHeight, drawPixels);
        drawTexture.Apply();
    }

    //Converts from a screen position to a point in the sprite's texture.
    //Returns false if the screen position was outside the sprite.
    private bool ScreenPosToTexturePos(Vector3 _screenPos, out int _texturePosX, out int _texturePosY)
    {
        //Find out the point in the space of the texture
        var screenSpacePointX = (_screenPos.x - textureScreenBounds.min.x) / (textureScreenBounds.max.x - textureScreenBounds.min.x);
        var screenSpacePointY = (_screenPos.y - textureScreenBounds.min.y) / (textureScreenBounds.max.y - textureScreenBounds.min.y);

        //Convert the texture space to pixel space
        _texturePosX = (int)(screenSpacePointX * drawTexture.width);
        _texturePosY = (int)(screenSpacePointY * drawTexture.height);

        return textureScreenBounds.Contains(_screenPos);

    }

    //Returns the screen coords of the bounds of the sprite
    private Rect SpriteToScreenRect()
    {
        //Get the screenspace min and max bounds of this sprite
        var worldMin = transform.position + sprite.sprite.bounds.min * lossyScaleMult;
        var worldMax = transform.position + sprite.sprite.bounds.max * lossyScaleMult;

        var screenSpaceMin = camera.WorldToScreenPoint(worldMin);
        var screenSpaceMax = camera.WorldToScreenPoint(worldMax);

        //Then set our bounds to that space
        Rect screenBounds = new Rect
        {
            xMin = screenSpaceMin.x,
            xMax = screenSpaceMax.x,
            yMin = screenSpaceMin.y,
            yMax = screenSpaceMax.y
        };

        return screenBounds;
    }

    

    #region Touches

    #endregion

}
