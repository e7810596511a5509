/*
 * Runs the leg-care scene. Before preload it points six texture slots at paths from the view
 * controller. Init builds the leg model, fills it with cached sprites and textures, and shifts the
 * top buttons and tool bench away from their places. When the loading screen goes,
 * OnLoadingRemoved may hook ad handlers that pause time, enters the module, and either opens the
 * unlock mini shop or starts the game. StartGame is reached directly, after a video unlock, or
 * after an in-app unlock of the first lock item, and _hasStart keeps the unlock paths from running
 * it twice.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SceneLegManager : GameSceneManager
{
    [Space]
    public LegCanvasController _canvasController;
    public LegViewController _viewController;
    [Space]
    public RectTransform _btnShop;
    public RectTransform _btnMoreGame;
    public LockItemHandler _lockItemHandler;
    public RectTransform _btnTopLeft;
    public RectTransform _btnTopRight;
    public RectTransform _toolBench;
    public UnityEngine.UI.Image _benchBg;

    private Transform _modelLeg;
    private bool _hasStart = false;

    public override void ActionBeforePreload()
    {
        // Slots 0 to 5 must already exist in the inspector list, and each holds one of the six
        // paths that ReplaceImage later reads back from the cache.
        _listPreLoadTexture[0].url = _viewController.GetLegPath();
        _listPreLoadTexture[1].url = _viewController.GetLegMessy();
        _listPreLoadTexture[2].url = _viewController.GetLegScrub();
        _listPreLoadTexture[3].url = _viewController.GetLegWax();
        _listPreLoadTexture[4].url = _viewController.GetLegDirt();
        _listPreLoadTexture[5].url = _viewController.GetLegLotion();

        // The base preload runs after the URLs are set, so it fetches these leg textures and not
        // whatever the list held before.
        base.ActionBeforePreload();
    }

    protected override void Init()
    {
        CheckHideShop();

        //init UI Action Page View
        _canvasController.InitPageView();

        //get ref
        _modelLeg = _viewController.InitModel().transform;
        // The new model is kept both in _modelLeg and on the LegModelLink component of this
        // object.
        transform.GetComponent<LegModelLink>().Leg = _modelLeg;

        _viewController.InitVars();

        // Must come after InitModel, because ReplaceImage finds the painter children under
        // _modelLeg.
        ReplaceImage();

        // Shifts the elements left 420, right 200 and down 360. StartGame later tweens them to
        // absolute targets of X 70, X -70 and Y 190, so they end there wherever they began.
        _btnTopLeft.anchoredPosition += new Vector2(-420, 0);
        _btnTopRight.anchoredPosition += new Vector2(200, 0);
        _toolBench.anchoredPosition += new Vector2(0, -360);
    }

    private void ReplaceImage()
    {
        // Sprites and textures come from the scene's asset cache, so these paths must have been
        // preloaded.
        _benchBg.sprite = GetCacheAsset("Beard/UI/panel.png").sprite;

        _viewController.LegSR.sprite = GetCacheAsset(_viewController.GetLegPath()).sprite;

        // Each of the five painter children is found by name, given its preloaded texture as
        // source, then reset. A missing child name makes Find return null, and the GetComponent
        // call then throws.
        var messy = _modelLeg.Find("MessyDirt").GetComponent<RenderTexturePainter>();
        messy.SourceTexture = GetCacheAsset(_viewController.GetLegMessy()).texture;
        messy.ResetCanvas();

        var scrub = _modelLeg.Find("Scrub").GetComponent<RenderTexturePainter>();
        scrub.SourceTexture = GetCacheAsset(_viewController.GetLegScrub()).texture;
        scrub.ResetCanvas();

        var wax = _modelLeg.Find("Wax").GetComponent<RenderTexturePainter>();
        wax.SourceTexture = GetCacheAsset(_viewController.GetLegWax()).texture;
        wax.ResetCanvas();

        var dirt = _modelLeg.Find("Dirt").GetComponent<RenderTexturePainter>();
        dirt.SourceTexture = GetCacheAsset(_viewController.GetLegDirt()).texture;
        dirt.ResetCanvas();

        var lotion = _modelLeg.Find("Lotion").GetComponent<RenderTexturePainter>();
        lotion.SourceTexture = GetCacheAsset(_viewController.GetLegLotion()).texture;
        lotion.ResetCanvas();
    }

    protected override void OnLoadingRemoved()
    {
        // Ads count as up only on arrival from the map, for a player without the no-ads unlock,
        // outside the editor. The flag is cleared so a later load from elsewhere does not count.
        bool isAdsUp = false;

        if (GameManager.IsFromMap)
        {
            //Show Ads
            if (!UnlockManager.Instance.IsNoAdsUnlocked() && !Application.isEditor)
                isAdsUp = true;
            
            GameManager.IsFromMap = false;
        }

        // Handlers are only attached when an ad may appear, once each; each detaches itself after
        // its ad.
        if (isAdsUp)
        {
            //show cross square
            PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;
            PluginManager.Instance.OnAdsShowHandler += AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHandler;
        }

        ModuleManager.Instance.EnterModule(GameManager.ScreenName("core_leg"), isAdsUp);

        //show Ads
        GameManager.Instance.ShowAdBannerRect(_canvasController.GetComponent<Canvas>());

        //if is lock, just start
        if (!UnlockManager.Instance.IsLevelSceneUnlockedByVideo("SceneLeg"))
        {
            //lock item
            _lockItemHandler.SetLevelLockActive(true);
        }

        // PreStartGame checks the lock again and either shows the unlock shop or starts the game.
        PreStartGame();
    }

    private void AdsShowHandler(AdType obj)
    {
        // Only the cross-square ad type pauses; other ad types leave the handler attached.
        if (AdType.CROSS_SQUARE != obj)
            return;

        // Unsubscribing here makes the pause happen once per attachment.
        PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;

        //pause game logic
        Time.timeScale = 0;
    }

    private void AdsRemoveHandler(AdType obj)
    {
        if (AdType.CROSS_SQUARE != obj)
            return;

        // Time scale returns to 1 only on the matching cross-square removal, after which this
        // handler detaches too.
        PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;

        //resume game logic
        Time.timeScale = 1;
    }
    
    private void PreStartGame()
    {
        // For a locked scene StartGame is not called here; it then runs only from one of the mini
        // shop's unlock callbacks.
        if (!UnlockManager.Instance.IsLevelSceneUnlockedByVideo("SceneLeg"))
        {
            UnlockLevel();
        }
        else
        {
            StartCoroutine(StartGame());
        }
    }

    public IEnumerator StartGame()
    {
        // Set before any yield, so unlock callbacks that arrive during the frame waits do not
        // start a second run.
        _hasStart = true;

        // The two end-of-frame waits split the start: page content is built a frame in, and the
        // slide-in tweens begin a frame after that.
        yield return new WaitForEndOfFrame();

        // GetTipActionIconPath is the override that fills the {0} in this format with a colour
        // folder name.
        SetTipActionIcon("Leg/Icon/{0}/Soap.png");

        //init UI Action Page View
        _canvasController.InitPageViewContent();

        yield return new WaitForEndOfFrame();

        // Each tween runs for one second with an overshooting ease and brings back an element that
        // Init shifted.
        _btnTopLeft.DOAnchorPosX(70, 1).SetEase(Ease.OutBack);
        _btnTopRight.DOAnchorPosX(-70, 1).SetEase(Ease.OutBack);
        _toolBench.DOAnchorPosY(190, 1).SetEase(Ease.OutBack).OnComplete(() =>
        {
        });
    }

    public void GoNextScene()
    {
        // A LoadingCustom prefab is loaded from Resources, and setting its next scene name to the
        // map hands the scene change over to that object.
        Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }

    private void CheckHideShop()
    {
        // if all item unlock, hide shop
        if (_lockItemHandler.IsAllUnlock())
        {
            _btnShop.gameObject.SetActive(false);
            // The more-games button takes the hidden shop button's place.
            _btnMoreGame.localPosition = _btnShop.localPosition;
        }
    }

    //update shop remove for lock item
    public override void CheckLockStateShopForLockItem()
    {
        CheckHideShop();
    }

    public override void ShowShop()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);

        // Purchases in the full shop unlock items through the handler, and afterwards only shop
        // visibility is rechecked. Unlike UnlockLevel, this path does not start the game.
        ShowBaseShop((UnlockManager.IAP_TYPE iapType) =>
        {
            _lockItemHandler.IapUnlock(iapType, (arrayLockItem) =>
            {
                CheckHideShop();
            });
        });
    }

    //unlock lock item action
    private void UnlockActions(UnlockManager.IAP_TYPE iapType, GameObject[] arrayLockItem)
    {
        // The shop check runs even when no items come back.
        CheckHideShop();

        if (null == arrayLockItem)
            return;
        
        // Only level and full-version purchases touch the items. For an array of three, item 0 is
        // hidden and starts the game if it has not started yet, and items 1 and 2 lose their drag
        // lock and become draggable.
        if (iapType == UnlockManager.IAP_TYPE.LEVELS || iapType == UnlockManager.IAP_TYPE.FULL_VERSION)
        {
            for (int i = 0; i < arrayLockItem.Length; i++)
            {
                var item = arrayLockItem[i];
                
                if (0 == i)
                {
                    if (!_hasStart)
                    {
                        //hide lock item
                        item.SetActive(false);
                        StartCoroutine(StartGame());
                    }
                }
                else
                {
                    UGUIDrag drag = item.GetComponent<UGUIDrag>();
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

        // Three callbacks are passed: a purchase unlocks through UnlockActions, a successful video
        // unlocks the scene and starts the game, and the third loads the map scene.
        ShowMiniShop(ShopController.MINI_SHOP_TYPE.LEVELS, "SceneLeg", (UnlockManager.IAP_TYPE iapType) =>
        {
            //unlock action
            _lockItemHandler.IapUnlock(iapType, (arrayLockItem) =>
            {
                UnlockActions(iapType, arrayLockItem);
            });
        }, (isUnlocked) =>
        {
            //unlock by video
            if (!isUnlocked)
                return;

            // The video path hides the given lock item and starts play only if StartGame has not
            // already run.
            _lockItemHandler.VideoUnlockScene((lockItem) =>
            {
                if (!_hasStart)
                {
                    //hide lock item
                    lockItem.SetActive(false);
                    StartCoroutine(StartGame());
                }
            });

        }, () =>
        {
            Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
            loading._nextSceneName = "SceneMap";
        });
    }

    public override string GetTipActionIconPath(string tipActionIconFormat)
    {
        // Black is the default and the five listed roles use White. For example, with format
        // Leg/Icon/{0}/Soap.png and role Boy the result is Leg/Icon/White/Soap.png.
        var roleIconColor = "Black";
        if (GameManager.Instance.RoleIndex == GameManager.Role.Boy ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.ScarlettJohansson)
            roleIconColor = "White";

        var tipActionIconPath = string.Format(tipActionIconFormat, roleIconColor);

        return tipActionIconPath;
    }
}
