/*
 * Runs the hair-styling scene. Before preload it fills in the role's body and hair image paths. In
 * Init it builds the model, links it to the tools, swaps in cached sprites and moves the top
 * buttons and tool bench off screen. Once loading is removed it may hook ad pause handlers, enters
 * the module and starts a coroutine that slides the UI back in. When that tween finishes, emotion
 * starts, unless the scene is still locked, in which case the mini shop opens. Purchase and
 * video-unlock callbacks lead back into StartEmotion, and _hasStart keeps it from running twice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class SceneHairManager : GameSceneManager
{
    [Space]
    public HairCanvasController _canvasController;
    public HairViewController _viewController;

    [Space]
    public RectTransform _btnShop;
    public RectTransform _btnMoreGame;
    public LockItemHandler _lockItemHandler;

    public RectTransform _btnTopLeft;
    public RectTransform _btnTopRight;
    public RectTransform _toolBench;
    public Image _benchBg;

    private Transform _model;
    /// <summary>
    /// Becomes true only once StartEmotion passes the lock check. Unlock callbacks read it so they
    /// hide the lock overlay and start emotion only once.
    /// </summary>
    private bool _hasStart = false;

    public override void ActionBeforePreload()
    {
        // Writes the first two preload entries, so the list must hold at least two. The base call
        // comes after, so the preload sees these paths.
        _listPreLoadTexture[0].url = _viewController.GetBodyPath();
        _listPreLoadTexture[1].url = _viewController.GetHairPath();

        base.ActionBeforePreload();
    }

    protected override void Init()
    {
        CheckHideShop();

        _canvasController.InitPageView();
        // The model has to exist before it is given to HairModelLink, and before ReplaceImage,
        // which reads _model.
        _model = _viewController.InitModel().transform;
        transform.GetComponent<HairModelLink>().Model = _model.gameObject;

        _canvasController.SetDyeEnabled(false);

        ReplaceImage();

        //action animation
        _btnTopLeft.anchoredPosition += new Vector2(-420, 0);
        // With the -420 shift just above, these offsets move the buttons and bench out of view.
        // StartGame later tweens them to x 70, x -70 and y 190.
        _btnTopRight.anchoredPosition += new Vector2(200, 0);
        _toolBench.anchoredPosition += new Vector2(0, -360);
    }

    private void ReplaceImage()
    {
        var trBody = _model.Find("Body");
        var spriteBody = trBody.GetComponent<SpriteRenderer>();
        spriteBody.sprite = GetCacheAsset(_viewController.GetBodyPath()).sprite;

        var trHair = _model.Find("Hair/Front/MainPainter");
        var spriteHair = trHair.GetComponent<SpriteRenderer>();
        // Both sprites come from the cache filled by ActionBeforePreload, using the same path
        // strings.
        spriteHair.sprite = GetCacheAsset(_viewController.GetHairPath()).sprite;

        _benchBg.sprite = GetCacheAsset("Beard/UI/panel.png").sprite;
    }

    protected override void OnLoadingRemoved()
    {
        // Ads are expected only on arrival from the map, with NoAds not unlocked and outside the
        // editor. IsFromMap is cleared, so a later call in the same visit does not count again.
        bool hasAds = false;
        if (GameManager.IsFromMap)
        {
            if (!UnlockManager.Instance.IsNoAdsUnlocked() && !Application.isEditor)
            {
                hasAds = true;
            }
            GameManager.IsFromMap = false;
        }

        if (hasAds)
        {
            // Pause and resume handlers are hooked only when ads are expected, once each.
            PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;
            PluginManager.Instance.OnAdsShowHandler += AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHandler;
        }

        ModuleManager.Instance.EnterModule(GameManager.ScreenName("core_hair"), hasAds);

        GameManager.Instance.ShowAdBannerRect(_canvasController.GetComponent<Canvas>());

        if (!UnlockManager.Instance.IsLevelSceneUnlockedByVideo("SceneHair"))
        {
            _lockItemHandler.SetLevelLockActive(true);
        }

        StartCoroutine(StartGame());
    }

    void AdsShowHandler(AdType obj)
    {
        // Other ad types are ignored. The first fullscreen show pauses the game and unhooks this
        // handler, and the remove handler below resumes it the same way.
        if (obj != AdType.Fullscreen) return;
        PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;
        Time.timeScale = 0;
    }
    void AdsRemoveHandler(AdType obj)
    {
        if (obj != AdType.Fullscreen) return;
        PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;
        Time.timeScale = 1;
    }

    public IEnumerator StartGame()
    {
        // One end-of-frame wait comes before the tip icon and page content are set, and a second
        // comes before the tweens start.
        yield return new WaitForEndOfFrame();

        SetTipActionIcon("Hair/Icon/{0}/Shampoo.png");

        _canvasController.InitPageViewContent();

        //action animation
        yield return new WaitForEndOfFrame();
        _btnTopLeft.DOAnchorPosX(70, 1).SetEase(Ease.OutBack);
        _btnTopRight.DOAnchorPosX(-70, 1).SetEase(Ease.OutBack);
        // Each tween takes one second with OutBack easing. Only the bench tween's completion goes
        // on to StartEmotion.
        _toolBench.DOAnchorPosY(190, 1).SetEase(Ease.OutBack).OnComplete(() => {
            StartEmotion();
        });
    }

    void StartEmotion()
    {
        // While the scene is still locked, this opens the mini shop instead and leaves _hasStart
        // false. An unlock callback can then call StartEmotion again.
        if (!UnlockManager.Instance.IsLevelSceneUnlockedByVideo("SceneHair"))
        {
            UnlockLevel();
            return;
        }

        _hasStart = true;
        _viewController.StartEmotion();
    }

    public void GoNextScene()
    {
        // Records level index 2 and spawns a loading object aimed at "SceneMap".
        GameManager.Instance.UnlockLevelIndex = 2;

        var prefab = Resources.Load<Loading>("LoadingCustom");
        var loading = Instantiate(prefab);
        loading._nextSceneName = "SceneMap";
    }

    private void CheckHideShop()
    {
        // When every item is unlocked, the shop button is hidden and the More Game button takes
        // its place.
        if (_lockItemHandler.IsAllUnlock())
        {
            _btnShop.gameObject.SetActive(false);
            _btnMoreGame.localPosition = _btnShop.localPosition;
        }
    }
    public override void CheckLockStateShopForLockItem()
    {
        CheckHideShop();
    }

    public override void ShowShop()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        ShowBaseShop(iap =>
        {
            _lockItemHandler.IapUnlock(iap, arrayLockItem =>
            {
                UnlockActions(iap, arrayLockItem);
            });
        });
    }

    void UnlockActions(UnlockManager.IAP_TYPE iapType, GameObject[] arrayLockItem)
    {
        CheckHideShop();

        // The shop button check above runs even when no lock items come back.
        if (arrayLockItem == null) return;

        if ((iapType == UnlockManager.IAP_TYPE.LEVELS) || (iapType == UnlockManager.IAP_TYPE.FULL_VERSION))
        {
            for (int i = 0; i < arrayLockItem.Length; i++)
            {
                // For level or full-version purchases, element 0 is treated as the scene's lock
                // overlay. The remaining elements are draggable items that get unlocked and made
                // draggable.
                if (i == 0)
                {
                    var lockItem = arrayLockItem[i];
                    if (!_hasStart)
                    {
                        lockItem.SetActive(false);
                        StartEmotion();
                    }
                }
                else
                {
                    var lockItem = arrayLockItem[i];
                    var drag = lockItem.GetComponent<UGUIDrag>();
                    if (null != drag)
                    {
                        drag.SetItemLock(null);
                        drag.IsCanDrag = true;
                    }
                }
            }
        }
    }

    public void UnlockLevel()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        // Besides the purchase callback and the video-result callback, the third callback sends
        // the player to SceneMap by the same loading prefab as GoNextScene.
        ShowMiniShop(ShopController.MINI_SHOP_TYPE.LEVELS, "SceneHair", iap =>
        {
            _lockItemHandler.IapUnlock(iap, arrayLockItem =>
            {
                UnlockActions(iap, arrayLockItem);
            });
        }, isUnlocked =>
        {
            // A failed or skipped video leaves the scene locked.
            if (!isUnlocked) return;
            _lockItemHandler.VideoUnlockScene(lockItem =>
            {
                if (!_hasStart)
                {
                    lockItem.SetActive(false);
                    StartEmotion();
                }
            });
        }, () =>
        {
            var prefab = Resources.Load<Loading>("LoadingCustom");
            var loading = Instantiate(prefab);
            loading._nextSceneName = "SceneMap";
        });
    }
}
