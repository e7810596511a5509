/*
 * Base for game scenes that drives startup. Start records the tip-action panel's position, hides
 * its icon, starts the camera button's pulse and begins the preload. When preloading finishes,
 * Init runs and the loading screen is removed, and OnLoadingRemoved follows once it is gone. It
 * also opens shop prefabs from Resources and uses DOTween to slide the tip-action panel in and
 * out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public abstract class GameSceneManager : BaseSceneManager
{
    /// <summary>
    /// Set in Start, so it holds the most recently started game scene manager.
    /// </summary>
    public static GameSceneManager _instance = null;
    public RectTransform _tipAction;
    private Vector2 _tipActionPos;
    public RectTransform _btnCamera;
    private bool _hasInitTipAction;

    protected abstract void Init();

    public override void ActionBeforePreload()
    {
        base.ActionBeforePreload();
    }

    protected virtual void Start()
    {
        _instance = this;

        if (null != _tipAction)
        {
            _tipActionPos = _tipAction.anchoredPosition;
            // The icon stays transparent until SetTipActionIcon assigns its first sprite.
            _tipAction.Find("Icon").GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        BtnCameraEffect();
        StartPreload();
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // Init runs after every preload asset is cached, so it can read them with GetCacheAsset.
        Init();
        RemoveLoading();
    }

    protected void RemoveLoading()
    {
        if (Loading._current)
        {
            // If the loading progress has already ended, the screen is removed now; otherwise
            // removal waits for OnLoadEnd.
            if (Loading._current.IsLoadingProgressEnded)
            {
                Loading._current.Remove();
            }
            else
            {
                Loading._current.OnLoadEnd += (loading) =>
                {
                    Loading._current.Remove();
                };
            }
            Loading._current.OnRemoved += (loading) =>
            {
                OnLoadingRemoved();
            };
        }
        else
        {
            // With no loading screen present, the scene continues right away.
            OnLoadingRemoved();
        }
    }

    protected abstract void OnLoadingRemoved();

    protected void ShowMiniShop(ShopController.MINI_SHOP_TYPE shopType, string videoLockKey, ShopController.IapCallbackDelegate iapCallback = null, ShopController.VideoLockCallbackDelegate videoLockCallback = null, ShopController.ShopCloseCallbackDelegate closeCallback = null)
    {
        // Each call creates a new shop from the "ShopSimple" prefab and configures it after
        // instantiation.
        ShopController shop = Instantiate(Resources.Load<ShopController>("ShopSimple"));
        shop.MiniShopType = shopType;
        shop.VideoLockKey = videoLockKey;
        shop.IapCallback = iapCallback;
        shop.VideoLockCallback = videoLockCallback;
        shop.ShopCloseCallback = closeCallback;
    }
    protected void ShowBaseShop(ShopController.IapCallbackDelegate iapCallback = null, ShopController.VideoLockCallbackDelegate videoLockCallback = null)
    {
        ShopController shop = Instantiate(Resources.Load<ShopController>("ShopFull"));
        shop.IapCallback = iapCallback;
        shop.VideoLockCallback = videoLockCallback;
    }
    #region Shop

    public virtual void ShowShop()
    {

    }
    public virtual void CheckLockStateShopForLockItem()
    {

    }
    #endregion

    #region TipAction
    public virtual string GetTipActionIconPath(string tipActionIconFormat)
    {
        // Example: format "tip_{0}.png" with RoleIndex 2 gives "tip_2.png".
        string path = string.Format(tipActionIconFormat, GameManager.Instance.RoleIndex.ToString());
        return path;
    }
    public void SetTipActionIcon(string tipActionIconFormat)
    {
        string path = GetTipActionIconPath(tipActionIconFormat);
        ResManager.Instance.LoadAsset(new ResManager.Asset(path, ResManager.AssetType.Sprite, ResManager.AssetPath.StreamingAssets), (ResManager.Asset obj) =>
        {
            Image iconImage = _tipAction.Find("Icon").GetComponent<Image>();
            // The first sprite loaded makes the icon opaque; later calls only swap the sprite and
            // resize it.
            if (!_hasInitTipAction)
            {
                _hasInitTipAction = true;
                iconImage.color = new Color(1, 1, 1, 1);
            }
            iconImage.sprite = obj.sprite;
            iconImage.SetNativeSize();
        });
    }
    public void ShowTipAction(bool isShow)
    {
        float duration = .2f;
        if (isShow)
        {
            Sequence s = DOTween.Sequence();
            // Showing slides the panel 90 units left of its stored position and turns it to 22
            // degrees over 0.2 seconds; hiding moves it back and turns it to -22 degrees.
            s.Append(_tipAction.DOAnchorPos(new Vector2(_tipActionPos.x - 90, _tipActionPos.y), duration).SetEase(Ease.Linear));
            s.Join(_tipAction.transform.DOLocalRotate(new Vector3(0, 0, 22f), duration));
            s.OnComplete(() =>
            {
            });
        }
        else
        {
            Sequence s = DOTween.Sequence();
            s.Append(_tipAction.DOAnchorPos(new Vector2(_tipActionPos.x, _tipActionPos.y), duration).SetEase(Ease.Linear));
            s.Join(_tipAction.transform.DOLocalRotate(new Vector3(0, 0, -22f), duration));
            s.OnComplete(() =>
            {
            });
        }
    }
    #endregion

    #region BtnCamera

    public void BtnCameraEffect()
    {
        if (null == _btnCamera)
            return;
        // Scales the button to 1.3 over one second and back, with -1 meaning it loops forever.
        _btnCamera.DOScale(new Vector3(1.3f, 1.3f, 1f), 1).SetLoops(-1, LoopType.Yoyo);
    }
    #endregion
}
