using UnityEngine;
using System;

/// <summary>
/// Loads single assets on demand with the loader of BaseSceneManager; it lives across scene loads.
/// </summary>
public class ResManager : BaseSceneManager
{
    private static ResManager _instance = null;

    public static ResManager Instance
    {
        get
        {
            if (null == _instance)
            {
                GameObject obj = new GameObject("ResManager");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<ResManager>();
            }
            return _instance;
        }
    }

    public new void LoadAsset(Asset asset, Action<Asset> onLoaded)
    {
        StartCoroutine(base.LoadAsset(asset, onLoaded));
    }

    /// <summary>
    /// Frees the sprite and texture of an asset, unless it is marked cached.
    /// </summary>
    public void DisposeAsset(Asset asset)
    {
        if (null == asset || asset.cached)
            return;
        if (asset.path == AssetPath.StreamingAssets)
        {
            if (null != asset.sprite)
                Destroy(asset.sprite);
            if (null != asset.texture)
                Destroy(asset.texture);
        }
        else
        {
            if (null != asset.sprite)
                Resources.UnloadAsset(asset.sprite);
            if (null != asset.texture)
                Resources.UnloadAsset(asset.texture);
        }
        asset.sprite = null;
        asset.texture = null;
    }
}
