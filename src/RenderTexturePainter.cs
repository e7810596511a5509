using UnityEngine;

/// <summary>
/// The paintable canvas of a sprite layer. The canvas is a texture as large as the source, kept as
/// pixels and shown on the layer's SpriteRenderer in place of its sprite, covering the same area.
/// An eraser starts from the whole source and wipes it away; a painter starts empty and brings
/// the source's pixels in where the pen passes.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    [Header("Pen")]
    public Texture _penTexture;
    public float _brushScale = 1f;
    /// <summary>
    /// Draws with a round brush of _brushSize (canvas pixels, times _brushScale) instead of the pen
    /// texture.
    /// </summary>
    public bool _isUseVectorGraphic = false;
    public float _brushSize = 40f;

    [Header("Canvas")]
    public bool _isEraser = false;
    /// <summary>
    /// The picture the canvas is made of; the layer's own sprite when empty.
    /// </summary>
    public Texture2D _sourceTexture;

    private SpriteRenderer _renderer;
    // The sprite the layer showed before Init: it gives the layer's size, pivot and scale, and
    // stands in for a missing source texture.
    private Sprite _layerSprite;
    private Sprite _canvasSprite;
    private Texture2D _canvas;
    private Color[] _pixels;
    private int _width;
    private int _height;
    private Material _canvasMat;
    private bool _isInited;
    private float _canvasAlpha = 1f;

    private Object _cachedSource;
    private Color[] _sourcePixels;
    private int _sourceWidth;
    private int _sourceHeight;

    private Texture _cachedPen;
    private Color[] _penPixels;
    private int _penWidth;
    private int _penHeight;

    private bool _hasLastPoint;
    private Vector2 _lastPoint;

    #region Properties
    public bool IsInited { get { return _isInited; } }

    public bool IsEraser
    {
        get { return _isEraser; }
        set { _isEraser = value; }
    }

    public Texture2D SourceTexture
    {
        get { return _sourceTexture; }
        set { _sourceTexture = value; }
    }

    /// <summary>
    /// The canvas material: its main texture is the canvas, and its _BlendSrc/_BlendDst (Unity
    /// BlendMode numbers) tell how ClickDraw lays the canvas over another.
    /// </summary>
    public Material CanvasMat
    {
        get
        {
            if (null == _canvasMat)
            {
                _canvasMat = new Material(Shader.Find("Sprites/Default"));
                _canvasMat.name = gameObject.name + " Canvas";
                _canvasMat.SetFloat("_BlendSrc", 5);
                _canvasMat.SetFloat("_BlendDst", 10);
                _canvasMat.mainTexture = _canvas;
            }
            return _canvasMat;
        }
    }

    /// <summary>
    /// The canvas texture (null until Init).
    /// </summary>
    public Texture2D RenderTexture { get { return _canvas; } }

    /// <summary>
    /// Opacity the canvas is shown with, 0..1.
    /// </summary>
    public float CanvasAlpha
    {
        get { return _canvasAlpha; }
        set
        {
            _canvasAlpha = value;
            SpriteRenderer sr = Renderer;
            if (null != sr)
            {
                Color c = sr.color;
                c.a = value;
                sr.color = c;
            }
        }
    }

    /// <summary>
    /// Share of the canvas pixels that are not fully transparent, 0..1; 0 without a canvas.
    /// </summary>
    public float Coverage
    {
        get
        {
            if (!_isInited || _pixels.Length == 0)
            {
                return 0;
            }

            int count = 0;
            for (int i = 0; i < _pixels.Length; i++)
            {
                if (_pixels[i].a * 255f >= 0.5f)
                {
                    count++;
                }
            }
            return (float)count / _pixels.Length;
        }
    }

    private SpriteRenderer Renderer
    {
        get
        {
            if (null == _renderer)
            {
                _renderer = GetComponent<SpriteRenderer>();
            }
            return _renderer;
        }
    }
    #endregion

    #region Canvas
    /// <summary>
    /// Makes the canvas as large as the source texture (else the layer's sprite), puts it on the
    /// layer and fills it with the start state of the current mode.
    /// </summary>
    public void Init()
    {
        SpriteRenderer sr = Renderer;
        if (null != sr && null != sr.sprite && sr.sprite != _canvasSprite)
        {
            _layerSprite = sr.sprite;
        }

        if (null != _sourceTexture)
        {
            _width = _sourceTexture.width;
            _height = _sourceTexture.height;
        }
        else if (null != _layerSprite)
        {
            _width = (int)_layerSprite.rect.width;
            _height = (int)_layerSprite.rect.height;
        }
        else
        {
            Debug.LogError("RenderTexturePainter " + gameObject.name + ": no source texture and no sprite to size the canvas.");
            return;
        }

        _canvas = new Texture2D(_width, _height);
        _canvas.name = gameObject.name + " Canvas";
        _pixels = new Color[_width * _height];
        CanvasMat.mainTexture = _canvas;

        // The canvas sprite covers the same area as the layer's own sprite.
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        float pixelsPerUnit = 100f;
        if (null != _layerSprite)
        {
            Rect rect = _layerSprite.rect;
            pivot = new Vector2(_layerSprite.pivot.x / rect.width, _layerSprite.pivot.y / rect.height);
            pixelsPerUnit = _layerSprite.pixelsPerUnit * _width / rect.width;
        }
        _canvasSprite = Sprite.Create(_canvas, new Rect(0, 0, _width, _height), pivot, pixelsPerUnit);
        _canvasSprite.name = _canvas.name;
        if (null != sr)
        {
            sr.sprite = _canvasSprite;
        }

        _isInited = true;
        _hasLastPoint = false;
        CanvasAlpha = 1f;

        FillStartState();
        Push();
    }

    /// <summary>
    /// Back to the start: shown fully, no stroke under way, the start state of the current mode.
    /// </summary>
    public void Reset()
    {
        if (!_isInited)
        {
            Init();
        }
        else
        {
            FillStartState();
            Push();
        }

        _hasLastPoint = false;
        CanvasAlpha = 1f;
    }

    /// <summary>
    /// The start state of the current mode: an eraser gets the whole source, a painter an empty
    /// canvas. Makes the canvas first if there is none.
    /// </summary>
    public void ResetCanvas()
    {
        if (!_isInited)
        {
            Init();
            return;
        }

        FillStartState();
        Push();
    }

    /// <summary>
    /// Empties the canvas, whatever the mode.
    /// </summary>
    public void ClearCanvas()
    {
        if (!_isInited)
        {
            return;
        }

        for (int i = 0; i < _pixels.Length; i++)
        {
            _pixels[i] = Color.clear;
        }
        Push();
    }

    /// <summary>
    /// Drops the canvas; the layer shows nothing of it until the next Init.
    /// </summary>
    public void Dispose()
    {
        if (!_isInited)
        {
            return;
        }

        SpriteRenderer sr = Renderer;
        if (null != sr && sr.sprite == _canvasSprite)
        {
            sr.sprite = null;
        }

        CanvasMat.mainTexture = null;
        _canvas = null;
        _canvasSprite = null;
        _pixels = null;
        _isInited = false;
        _hasLastPoint = false;
    }

    private void FillStartState()
    {
        if (_isEraser)
        {
            LoadSource();
            for (int y = 0; y < _height; y++)
            {
                for (int x = 0; x < _width; x++)
                {
                    _pixels[y * _width + x] = SourceAt(x, y);
                }
            }
        }
        else
        {
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = Color.clear;
            }
        }
    }

    private void Push()
    {
        _canvas.SetPixels(_pixels);
        _canvas.Apply();
    }

    private void LoadSource()
    {
        Object source = null != _sourceTexture ? (Object)_sourceTexture : _layerSprite;
        if (source == _cachedSource && null != _sourcePixels)
        {
            return;
        }

        _cachedSource = source;
        _sourcePixels = null;
        _sourceWidth = 0;
        _sourceHeight = 0;

        if (null != _sourceTexture)
        {
            _sourceWidth = _sourceTexture.width;
            _sourceHeight = _sourceTexture.height;
            _sourcePixels = _sourceTexture.GetPixels();
        }
        else if (null != _layerSprite)
        {
            Rect rect = _layerSprite.rect;
            _sourceWidth = (int)rect.width;
            _sourceHeight = (int)rect.height;
            _sourcePixels = _layerSprite.texture.GetPixels((int)rect.x, (int)rect.y, _sourceWidth, _sourceHeight);
        }
    }

    /// <summary>
    /// The source pixel over canvas pixel (x, y); the source is stretched over the canvas.
    /// </summary>
    private Color SourceAt(int x, int y)
    {
        if (null == _sourcePixels || _sourceWidth == 0 || _sourceHeight == 0)
        {
            return Color.clear;
        }

        int sx = Mathf.Min(_sourceWidth - 1, x * _sourceWidth / _width);
        int sy = Mathf.Min(_sourceHeight - 1, y * _sourceHeight / _height);
        return _sourcePixels[sy * _sourceWidth + sx];
    }
    #endregion

    #region Draw
    /// <summary>
    /// Screen point to canvas pixel: to world through the camera (Camera.main when null), into the
    /// layer's local space, then by the layer sprite's scale and pivot onto the canvas.
    /// </summary>
    private Vector2 ScreenToCanvas(Vector3 screenPosition, Camera camera)
    {
        if (null == camera)
        {
            camera = Camera.main;
        }

        Vector3 world = camera.ScreenToWorldPoint(screenPosition);
        Vector3 local = transform.InverseTransformPoint(world);

        if (null != _layerSprite)
        {
            Rect rect = _layerSprite.rect;
            float ppu = _layerSprite.pixelsPerUnit;
            Vector2 pivot = _layerSprite.pivot;
            return new Vector2((local.x * ppu + pivot.x) * _width / rect.width,
                (local.y * ppu + pivot.y) * _height / rect.height);
        }

        return new Vector2(local.x * 100f + _width * 0.5f, local.y * 100f + _height * 0.5f);
    }

    /// <summary>
    /// Paints (or erases) at the screen point. A stroke joins each point to the last one with
    /// stamps of the pen; with isClick only one stamp is made and the stroke is left as it was.
    /// </summary>
    public void Drawing(Vector3 screenPosition, Camera camera, bool isClick)
    {
        if (!_isInited)
        {
            return;
        }

        if (!_isEraser)
        {
            LoadSource();
        }
        LoadPen();

        Vector2 point = ScreenToCanvas(screenPosition, camera);

        if (isClick || !_hasLastPoint)
        {
            Stamp(point);
        }
        else
        {
            float step = Mathf.Max(1f, BrushDiameter() * 0.25f);
            float distance = Vector2.Distance(_lastPoint, point);
            int count = Mathf.CeilToInt(distance / step);
            for (int i = 1; i <= count; i++)
            {
                Stamp(Vector2.Lerp(_lastPoint, point, (float)i / count));
            }
        }

        if (!isClick)
        {
            _lastPoint = point;
            _hasLastPoint = true;
        }

        Push();
    }

    /// <summary>
    /// Ends the stroke: the next Drawing starts a new one.
    /// </summary>
    public void EndDraw()
    {
        _hasLastPoint = false;
    }

    private bool UseRoundBrush()
    {
        return _isUseVectorGraphic || null == _penPixels;
    }

    private float BrushDiameter()
    {
        if (UseRoundBrush())
        {
            return _brushSize * _brushScale;
        }
        return Mathf.Max(_penWidth, _penHeight) * _brushScale;
    }

    private void LoadPen()
    {
        if (_penTexture == _cachedPen && (null != _penPixels || null == _penTexture))
        {
            return;
        }

        _cachedPen = _penTexture;
        _penPixels = null;
        Texture2D pen = _penTexture as Texture2D;
        if (null != pen && pen.width > 0 && pen.height > 0)
        {
            _penWidth = pen.width;
            _penHeight = pen.height;
            _penPixels = pen.GetPixels();
        }
    }

    /// <summary>
    /// One stamp centred on the canvas point: the round brush at full strength, or the pen
    /// texture's alpha, the pen sized by _brushScale.
    /// </summary>
    private void Stamp(Vector2 centre)
    {
        bool round = UseRoundBrush();
        float w = round ? _brushSize * _brushScale : _penWidth * _brushScale;
        float h = round ? _brushSize * _brushScale : _penHeight * _brushScale;
        if (w <= 0 || h <= 0)
        {
            return;
        }

        float radius = w * 0.5f;

        ForEachPixel(centre, w, h, _width, _height, (x, y, u, v) =>
        {
            float weight;
            if (round)
            {
                float dx = x + 0.5f - centre.x;
                float dy = y + 0.5f - centre.y;
                weight = dx * dx + dy * dy <= radius * radius ? 1f : 0f;
            }
            else
            {
                weight = _penPixels[(int)(v * _penHeight) * _penWidth + (int)(u * _penWidth)].a;
            }

            if (weight > 0)
            {
                PaintPixel(x, y, Mathf.Clamp01(weight));
            }
        });
    }

    /// <summary>
    /// Calls visit(x, y, u, v) for each pixel of a width by height target whose centre falls in the
    /// w by h rectangle centred on centre; u and v (0 to 1) are where in the rectangle it falls.
    /// </summary>
    private static void ForEachPixel(Vector2 centre, float w, float h, int width, int height, System.Action<int, int, float, float> visit)
    {
        float left = centre.x - w * 0.5f;
        float bottom = centre.y - h * 0.5f;
        int xMin = Mathf.Max(0, Mathf.FloorToInt(left));
        int xMax = Mathf.Min(width - 1, Mathf.CeilToInt(left + w));
        int yMin = Mathf.Max(0, Mathf.FloorToInt(bottom));
        int yMax = Mathf.Min(height - 1, Mathf.CeilToInt(bottom + h));

        for (int y = yMin; y <= yMax; y++)
        {
            float v = (y + 0.5f - bottom) / h;
            if (v < 0 || v >= 1)
            {
                continue;
            }

            for (int x = xMin; x <= xMax; x++)
            {
                float u = (x + 0.5f - left) / w;
                if (u < 0 || u >= 1)
                {
                    continue;
                }

                visit(x, y, u, v);
            }
        }
    }

    private void PaintPixel(int x, int y, float weight)
    {
        int index = y * _width + x;
        Color c = _pixels[index];

        if (_isEraser)
        {
            c.a *= 1f - weight;
        }
        else
        {
            Color s = SourceAt(x, y);
            if (c.a <= 0)
            {
                c = new Color(s.r, s.g, s.b, s.a * weight);
            }
            else
            {
                c = Color.Lerp(c, s, weight);
            }
        }

        _pixels[index] = c;
    }

    /// <summary>
    /// Lays the material's main texture, centred on the screen point and sized by scale, over the
    /// target (this canvas or another texture), blended by the material's _BlendSrc/_BlendDst as
    /// Unity's BlendMode numbers. Fully transparent texels draw nothing, as the brush shader clips
    /// them.
    /// </summary>
    public void ClickDraw(Vector3 screenPosition, Camera camera, Texture2D target, float scale, Material mat)
    {
        if (!_isInited || null == target || null == mat)
        {
            return;
        }

        Texture2D source = mat.mainTexture as Texture2D;
        if (null == source || source.width == 0 || source.height == 0)
        {
            return;
        }

        bool isOwnCanvas = target == _canvas;
        Color[] dst = isOwnCanvas ? _pixels : target.GetPixels();
        int dstWidth = target.width;
        int dstHeight = target.height;
        Color[] src = source.GetPixels();

        Vector2 point = ScreenToCanvas(screenPosition, camera);
        point = new Vector2(point.x * dstWidth / _width, point.y * dstHeight / _height);

        int blendSrc = (int)mat.GetFloat("_BlendSrc");
        int blendDst = (int)mat.GetFloat("_BlendDst");

        ForEachPixel(point, source.width * scale, source.height * scale, dstWidth, dstHeight, (x, y, u, v) =>
        {
            Color s = src[(int)(v * source.height) * source.width + (int)(u * source.width)];
            if (s.a <= 0)
            {
                return;
            }

            int index = y * dstWidth + x;
            Color d = dst[index];
            Color result = s * BlendFactor(blendSrc, s, d) + d * BlendFactor(blendDst, s, d);
            dst[index] = new Color(Mathf.Clamp01(result.r), Mathf.Clamp01(result.g), Mathf.Clamp01(result.b), Mathf.Clamp01(result.a));
        });

        if (isOwnCanvas)
        {
            Push();
        }
        else
        {
            target.SetPixels(dst);
            target.Apply();
        }
    }

    /// <summary>
    /// The factor of a Unity BlendMode number, per channel.
    /// </summary>
    private static Color BlendFactor(int mode, Color s, Color d)
    {
        switch (mode)
        {
            case 0: return Color.clear;                                            // Zero
            case 1: return Color.white;                                            // One
            case 2: return d;                                                      // DstColor
            case 3: return s;                                                      // SrcColor
            case 4: return Color.white - d;                                        // OneMinusDstColor
            case 5: return new Color(s.a, s.a, s.a, s.a);                          // SrcAlpha
            case 6: return Color.white - s;                                        // OneMinusSrcColor
            case 7: return new Color(d.a, d.a, d.a, d.a);                          // DstAlpha
            case 8: return new Color(1 - d.a, 1 - d.a, 1 - d.a, 1 - d.a);          // OneMinusDstAlpha
            case 9:                                                                // SrcAlphaSaturate
                float f = Mathf.Min(s.a, 1 - d.a);
                return new Color(f, f, f, 1);
            case 10: return new Color(1 - s.a, 1 - s.a, 1 - s.a, 1 - s.a);        // OneMinusSrcAlpha
            default: return Color.white;
        }
    }
    #endregion
}
