using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The full shop ("ShopFull") and the mini shop ("ShopSimple"). A buy button asks the store and
/// calls IapCallback only when the purchase went through; the mini shop's video button plays a
/// rewarded video and calls VideoLockCallback; the close button calls ShopCloseCallback. Each of
/// them closes the shop.
/// </summary>
public class ShopController : MonoBehaviour
{
    public enum MINI_SHOP_TYPE
    {
        CHARACTERS,
        LEVELS
    }

    public delegate void IapCallbackDelegate(UnlockManager.IAP_TYPE iapType);
    public delegate void VideoLockCallbackDelegate(bool isUnlocked);
    public delegate void ShopCloseCallbackDelegate();

    public Button _btnCharacters;
    public Button _btnLevels;
    public Button _btnFullVersion;
    public Button _btnVideo;
    public Button _btnClose;

    private MINI_SHOP_TYPE _miniShopType;

    /// <summary>
    /// Set only on the mini shop: of the characters and levels buttons, only the matching one
    /// stays.
    /// </summary>
    public MINI_SHOP_TYPE MiniShopType
    {
        get { return _miniShopType; }
        set
        {
            _miniShopType = value;
            if (null != _btnCharacters)
                _btnCharacters.gameObject.SetActive(value == MINI_SHOP_TYPE.CHARACTERS);
            if (null != _btnLevels)
                _btnLevels.gameObject.SetActive(value == MINI_SHOP_TYPE.LEVELS);
        }
    }

    public string VideoLockKey { get; set; }
    public IapCallbackDelegate IapCallback { get; set; }
    public VideoLockCallbackDelegate VideoLockCallback { get; set; }
    public ShopCloseCallbackDelegate ShopCloseCallback { get; set; }

    void Start()
    {
        if (null != _btnCharacters)
            _btnCharacters.onClick.AddListener(() => Buy(UnlockManager.IAP_TYPE.CHARACTERS));
        if (null != _btnLevels)
            _btnLevels.onClick.AddListener(() => Buy(UnlockManager.IAP_TYPE.LEVELS));
        if (null != _btnFullVersion)
            _btnFullVersion.onClick.AddListener(() => Buy(UnlockManager.IAP_TYPE.FULL_VERSION));
        if (null != _btnVideo)
            _btnVideo.onClick.AddListener(VideoOnClick);
        if (null != _btnClose)
            _btnClose.onClick.AddListener(CloseOnClick);
    }

    private void Buy(UnlockManager.IAP_TYPE iapType)
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        NetLoading.Show();
        PluginManager.Instance.store.Purchase(iapType.ToString(), (bool isPaid) =>
        {
            NetLoading.Remove();
            if (isPaid && null != IapCallback)
                IapCallback(iapType);
            Close();
        });
    }

    private void VideoOnClick()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        PluginManager.Instance.ShowRewardVideo((bool isWatched) =>
        {
            if (null != VideoLockCallback)
                VideoLockCallback(isWatched);
            Close();
        });
    }

    private void CloseOnClick()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_CLOSE);
        if (null != ShopCloseCallback)
            ShopCloseCallback();
        Close();
    }

    private void Close()
    {
        if (null != this)
            Destroy(gameObject);
    }
}
