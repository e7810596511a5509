/*
 * Preloads a scene's sprites, textures and sprite atlases, either from StreamingAssets through WWW
 * or from Resources, and keeps each loaded Asset in a static cache keyed by its url that all scene
 * managers share. StartPreload runs ActionBeforePreload and then starts one LoadAsset coroutine
 * for each entry of _listPreLoadTexture. Each LoadAsset pass increments _loadIndex, and when it
 * reaches _loadTotal, PreLoadComplete runs after a short wait. A StreamingAssets file may be
 * stored as a ".txt" copy whose bytes are in reverse order, which ReverseBytes undoes.
 * CleanCacheAsset, also run from OnDestroy, destroys or unloads everything in the cache and
 * empties it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

public class BaseSceneManager : MonoBehaviour
{
    public enum AssetPath
    {
        StreamingAssets, Resources
    }

    public enum AssetType
    {
        Sprite, Texture2D, Sprites
    }

    /// <summary>
    /// Describes one item to load and, once loaded, holds the result: sprite, texture, or a
    /// name-to-sprite dictionary, depending on type.
    /// </summary>
    [Serializable]
    public class Asset
    {
        public string url;
        public AssetType type;
        public AssetPath path;
        [HideInInspector]
        public Dictionary<string, Sprite> sprites;
        [HideInInspector]
        public Sprite sprite;
        [HideInInspector]
        public Texture2D texture;
        /// <summary>
        /// Passed to every Sprite.Create call made for this asset.
        /// </summary>
        public SpriteMeshType meshType;
        public bool cached;
        /// <summary>
        /// For plain files this picks textureNonReadable over texture; for reversed files it is
        /// passed to LoadImage as the non-readable flag.
        /// </summary>
        public bool textureReadonly = true;
        /// <summary>
        /// Applied only to Sprite and Texture2D assets loaded from StreamingAssets.
        /// </summary>
        public TextureWrapMode warpMode = TextureWrapMode.Clamp;
        public Asset() { }
        public Asset(string url, AssetType type, AssetPath path = AssetPath.StreamingAssets, bool cached = false)
        {
            this.url = url;
            this.type = type;
            this.path = path;
            this.cached = cached;
        }
    }

    /// <summary>
    /// Static, so entries outlive any single manager until CleanCacheAsset clears them; a later
    /// load of the same url replaces the earlier entry.
    /// </summary>
    private static Dictionary<string, Asset> _dicCacheAsset = new Dictionary<string, Asset>();
    public GameObject _blockView;
    public AudioClip _bgMusic;
    public AudioClip _onEnterEffect;
    public Asset[] _listPreLoadTexture;
    /// <summary>
    /// Counts finished LoadAsset passes; StartPreload sets _loadTotal to the preload array length,
    /// and PreLoadComplete runs when the two are equal.
    /// </summary>
    private int _loadIndex;
    private int _loadTotal;
    /// <summary>
    /// When true, the ".txt" variant of a StreamingAssets file is requested first and its bytes are
    /// read reversed; when false, the plain file is tried first.
    /// </summary>
    public bool _priorityLoadEncrypted = true;
    /// <summary>
    /// Besides printing load errors, this also decides whether onLoaded still runs after a failed
    /// StreamingAssets load.
    /// </summary>
    protected bool _isShowLog = true;

    /// <summary>
    /// Hook for subclasses, run before any load starts.
    /// </summary>
    public virtual void ActionBeforePreload() { }

    /// <summary>
    /// Returns null when the url has not been cached.
    /// </summary>
    public Asset GetCacheAsset(string url)
    {
        if (_dicCacheAsset.ContainsKey(url))
            return _dicCacheAsset[url];
        return null;
    }

    public virtual void StartPreload()
    {
        ActionBeforePreload();

        // A null or empty preload list skips loading entirely and calls PreLoadComplete at once.
        if (null != _listPreLoadTexture && _listPreLoadTexture.Length > 0)
        {
            _loadTotal = _listPreLoadTexture.Length;
            // All loads start together and finish in any order, which is why completion is tracked
            // with a counter.
            foreach (Asset asset in _listPreLoadTexture)
                StartCoroutine(LoadAsset(asset));
        }
        else
        {
            PreLoadComplete();
        }
    }

    /// <summary>
    /// Loads one asset, stores it in the cache and passes it to onLoaded; at the end of every pass
    /// it also advances the preload counter.
    /// </summary>
    protected IEnumerator LoadAsset(Asset asset, Action<Asset> onLoaded = null)
    {
        if (asset.path == AssetPath.StreamingAssets)
        {
            // Records whether the bytes actually read came from the ".txt" variant. Example: with
            // _priorityLoadEncrypted true and url "bg.png", "bg.png.txt" is requested and read
            // reversed; if that errors, "bg.png" is requested and read as is.
            bool isReversed = _priorityLoadEncrypted;
            string url = FilePath.streamingAssetPath + asset.url;
            WWW www = new WWW(url + (_priorityLoadEncrypted ? ".txt" : string.Empty));
            // Polls once per frame until the request finishes.
            while (!www.isDone)
                yield return 0;
            if (null != www.error && www.error.Length > 0)
            {
                www.Dispose();
                isReversed = !_priorityLoadEncrypted;
                www = new WWW(url + (_priorityLoadEncrypted ? string.Empty : ".txt"));
                while (!www.isDone)
                    yield return 0;
            }
            if (null == www.error || www.error.Length == 0)
            {
                if (asset.type == AssetType.Sprite || asset.type == AssetType.Texture2D)
                {
                    if (isReversed)
                    {
                        // WWW cannot decode reversed bytes itself, so they are restored with
                        // ReverseBytes and decoded by LoadImage, which resizes the 2x2 texture to
                        // the image size.
                        Texture2D t = new Texture2D(2, 2);
                        t.LoadImage(ReverseBytes(www.bytes), asset.textureReadonly);
                        asset.texture = t;
                    }
                    else
                    {
                        asset.texture = asset.textureReadonly ? www.textureNonReadable : www.texture;
                    }
                }
                if (asset.type == AssetType.Sprite)
                {
                    asset.texture.wrapMode = asset.warpMode;
                    // The sprite covers the whole texture, with its pivot at the center, 100
                    // pixels per unit and an extrude of 1.
                    asset.sprite = Sprite.Create(asset.texture, new Rect(0, 0, asset.texture.width, asset.texture.height), Vector2.one * 0.5f, 100, 1, asset.meshType);
                    asset.sprite.name = asset.texture.name;
                    _dicCacheAsset[asset.url] = asset;
                    if (null != onLoaded)
                        onLoaded(asset);
                }
                else if (asset.type == AssetType.Texture2D)
                {
                    asset.texture.wrapMode = asset.warpMode;
                    _dicCacheAsset[asset.url] = asset;
                    if (null != onLoaded)
                        onLoaded(asset);
                }
                else if (asset.type == AssetType.Sprites)
                {
                    // An atlas from StreamingAssets needs an ".xml" url; its text goes to
                    // LoadingSpritesByXML, which caches the asset and calls onLoaded itself.
                    if (asset.url.LastIndexOf(".xml") > -1)
                        StartCoroutine(LoadingSpritesByXML(www.text, asset, onLoaded));
                }
            }
            else
            {
                if (_isShowLog)
                {
                    print(www.error);
                    if (null != onLoaded)
                        onLoaded(asset);
                }
            }
            // Whether the load succeeded or failed, this pass counts as finished.
            www.Dispose();
            _loadIndex++;
        }
        else if (asset.path == AssetPath.Resources)
        {
            if (asset.type == AssetType.Sprite)
            {
                ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.url);
                // Waits for the asynchronous Resources request to finish.
                yield return rr;
                if (rr.isDone)
                {
                    asset.sprite = rr.asset as Sprite;
                    if (asset.sprite)
                    {
                        asset.texture = asset.sprite.texture;
                        _dicCacheAsset[asset.url] = asset;
                        if (null != onLoaded)
                            onLoaded(asset);
                    }
                }
            }
            else if (asset.type == AssetType.Texture2D)
            {
                ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.url);
                yield return rr;
                if (rr.isDone)
                {
                    asset.texture = rr.asset as Texture2D;
                    _dicCacheAsset[asset.url] = asset;
                    if (null != onLoaded)
                        onLoaded(asset);
                }
            }
            else if (asset.type == AssetType.Sprites)
            {
                // LoadAll loads synchronously; sprites are keyed by name, so when two share a name
                // the later one is kept.
                Sprite[] sprites = Resources.LoadAll<Sprite>(asset.url);
                if (null != sprites && sprites.Length > 0)
                {
                    asset.sprites = new Dictionary<string, Sprite>();
                    foreach (Sprite sprite in sprites)
                        asset.sprites[sprite.name] = sprite;
                    _dicCacheAsset[asset.url] = asset;
                    if (null != onLoaded)
                        onLoaded(asset);
                }
                else
                {
                    if (_isShowLog)
                        print("ResManager>>>>> Load error :" + asset.url);
                }
            }
            _loadIndex++;
        }

        if (_loadIndex == _loadTotal)
        {
            // PreLoadComplete runs 0.1 seconds after the last load finishes.
            yield return new WaitForSeconds(0.1f);
            PreLoadComplete();
        }
    }

    /// <summary>
    /// Returns a new array in reverse order, for example {1, 2, 3} becomes {3, 2, 1}; the input is
    /// left as it is, and an empty input gives an empty array.
    /// </summary>
    byte[] ReverseBytes(byte[] bytes)
    {
        var length = bytes.Length;
        var result = new byte[length];
        for (var i = 0; i < length; i++)
            result[i] = bytes[length - i - 1];
        return result;
    }

    /// <summary>
    /// Loads the PNG atlas stored next to the XML file, for example "ui/atlas.xml" gives
    /// "ui/atlas.png", then slices it into one sprite per element under TextureAtlas.
    /// </summary>
    private IEnumerator LoadingSpritesByXML(string config, Asset asset, Action<Asset> onLoaded = null)
    {
        string atlasPath = asset.url.Substring(0, asset.url.LastIndexOf(".xml")) + ".png";
        bool isReversed = _priorityLoadEncrypted;
        string url = FilePath.streamingAssetPath + atlasPath;
        WWW www = new WWW(url + (_priorityLoadEncrypted ? ".txt" : string.Empty));
        while (!www.isDone)
            yield return 0;
        if (null != www.error && www.error.Length > 0)
        {
            www.Dispose();
            isReversed = !_priorityLoadEncrypted;
            www = new WWW(url + (_priorityLoadEncrypted ? string.Empty : ".txt"));
            while (!www.isDone)
                yield return 0;
        }
        if (null == www.error || www.error.Length == 0)
        {
            if (isReversed)
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(ReverseBytes(www.bytes), asset.textureReadonly);
                asset.texture = t;
            }
            else
            {
                asset.texture = asset.textureReadonly ? www.textureNonReadable : www.texture;
            }
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(config);
            // The XML must have a TextureAtlas root node; its non-element children, such as
            // comments, are skipped below.
            XmlNode root = xml.SelectSingleNode("TextureAtlas");
            XmlNodeList nodeList = root.ChildNodes;
            asset.sprites = new Dictionary<string, Sprite>();
            foreach (XmlNode node in nodeList)
            {
                if (node is XmlElement == false)
                    continue;
                XmlElement item = (XmlElement)node;
                // A '/' in a name becomes '_', so "btn/ok" is stored as "btn_ok".
                string spriteName = item.GetAttribute("name").Replace('/', '_');
                // An element without any one of these four attributes gives float.Parse an empty
                // string, and the parse throws.
                float x = float.Parse(item.GetAttribute("x"));
                float y = float.Parse(item.GetAttribute("y"));
                float width = float.Parse(item.GetAttribute("width"));
                float height = float.Parse(item.GetAttribute("height"));
                // Atlas y is measured from the top, while Unity rects start at the bottom.
                // Example: texture height 512, y 0 and height 64 give a rect y of 448.
                Sprite s = Sprite.Create(asset.texture, new Rect(x, asset.texture.height - height - y, width, height), Vector2.one * 0.5f, 100, 1, asset.meshType);
                s.name = spriteName;
                asset.sprites[spriteName] = s;
            }
            _dicCacheAsset[asset.url] = asset;
            if (null != onLoaded)
                onLoaded(asset);
        }
        else
        {
            if (_isShowLog)
                print(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Plays the background music unless GameManager.DebugMute is set; subclasses extend this step.
    /// </summary>
    protected virtual void PreLoadComplete()
    {
        if (null != _bgMusic && !GameManager.DebugMute)
            AudioManager.Instance.PlayBgMusic(_bgMusic);
    }

    /// <summary>
    /// Returns a coroutine, so the caller must pass it to StartCoroutine.
    /// </summary>
    public IEnumerator PlayOnEnterEffectByDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (null != _onEnterEffect)
            AudioManager.Instance.PlaySoundEffect(_onEnterEffect);
    }

    /// <summary>
    /// Puts the given assets before the existing ones, and the caller's list also gets them
    /// appended. It takes effect only if called before StartPreload.
    /// </summary>
    public void AddPreloadAssets(List<Asset> listAsset)
    {
        listAsset.AddRange(_listPreLoadTexture);
        _listPreLoadTexture = listAsset.ToArray();
    }

    public void CleanCacheAssetInLoading(Loading loading)
    {
        // After the cache is emptied, Resources.UnloadUnusedAssets frees the Resources assets that
        // nothing references any more.
        CleanCacheAsset();
        Resources.UnloadUnusedAssets();
    }

    public void CleanCacheAsset()
    {
        // StreamingAssets objects were created at runtime, so they are destroyed. Resources
        // objects are unloaded instead.
        foreach (Asset asset in _dicCacheAsset.Values)
        {
            if (asset.path == AssetPath.StreamingAssets)
            {
                if (null != asset.sprite)
                    DestroyImmediate(asset.sprite);
                if (null != asset.texture)
                    DestroyImmediate(asset.texture);
                if (null != asset.sprites)
                {
                    foreach (Sprite sprite in asset.sprites.Values)
                    {
                        if (null != sprite)
                            DestroyImmediate(sprite);
                    }
                    // Dropping the dictionary keeps destroyed sprites from being reached through
                    // this Asset.
                    asset.sprites = null;
                }
            }
            else
            {
                if (null != asset.sprite)
                    Resources.UnloadAsset(asset.sprite);
                if (null != asset.texture)
                    Resources.UnloadAsset(asset.texture);

                if (null != asset.sprites)
                {
                    foreach (Sprite sprite in asset.sprites.Values)
                    {
                        if (null != sprite)
                            Resources.UnloadAsset(sprite);
                    }
                    asset.sprites = null;
                }
            }
        }
        // Afterwards GetCacheAsset returns null for every url until assets are loaded again.
        _dicCacheAsset.Clear();
    }

    private void OnDestroy()
    {
        // The cache is static, so this also frees assets that other scene managers loaded.
        CleanCacheAsset();
    }

    public void ShowBlockView()
    {
        // The block view is optional; without one, showing and hiding do nothing.
        if (null == _blockView)
            return;
        _blockView.SetActive(true);
    }

    public void HideBlockView()
    {
        if (null == _blockView)
            return;
        _blockView.SetActive(false);
    }
}
