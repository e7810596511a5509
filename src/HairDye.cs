/*
 * Loads a dye texture from streaming assets, applies it to a ScribbleTool and keeps only the most
 * recent loaded asset cached. The two UpdateToolTexture overloads build the path from FormatImage
 * using a string key or an integer index, then share one loader. The callback gets the index, or 0
 * for the key overload.
 */
using UnityEngine;

public class HairDye : MonoBehaviour
{
    /// <summary>
    /// Asset currently applied; flagged cached and disposed when a different asset replaces it.
    /// </summary>
    private ResManager.Asset _lastAsset;

    public enum PainterNameType
    {
        MAIN_PAINTER,
        TEMP_PAINTER,
    }

    /// <summary>
    /// {0} is replaced by the key or index, e.g. index 3 gives ".../3.png".
    /// </summary>
    private string _formatImage = "Hair/Dye/WillSmith/{0}.png";

    public string FormatImage
    {
        get { return _formatImage; }
        set { _formatImage = value; }
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public delegate void UpdateToolTextureCallback(int updateIndex);

    public void UpdateToolTextureByUrl(ScribbleTool tool, string url, int index, UpdateToolTextureCallback callback)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(url, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets), (obj) =>
        {
            if (null != obj.texture)
            {
                tool.SetReplaceTexture(obj.texture);

                // Reloading the same asset keeps it; only a different previous asset is uncached
                // then disposed.
                if (_lastAsset != null && _lastAsset != obj)
                {
                    _lastAsset.cached = false;
                    ResManager.Instance.DisposeAsset(_lastAsset);
                }
                obj.cached = true;
                _lastAsset = obj;
            }

            // Runs whether or not a texture was loaded.
            if (null != callback)
            {
                callback(index);
            }
        });
    }

    public void UpdateToolTexture(ScribbleTool tool, string key, UpdateToolTextureCallback callback)
    {
        string url = string.Format(FormatImage, key);
        UpdateToolTextureByUrl(tool, url, 0, callback);
    }

    public void UpdateToolTexture(ScribbleTool tool, int index, UpdateToolTextureCallback callback)
    {
        string url = string.Format(FormatImage, index);
        UpdateToolTextureByUrl(tool, url, index, callback);
    }
}
