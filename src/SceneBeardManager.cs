/*
 * Runs the beard scene on top of GameSceneManager. Before preloading, it points texture slots at
 * the current role's paths. Init spawns the model, links it to the tools through BeardModelLink,
 * swaps in the cached sprites, and pushes the top buttons and tool bench off-screen. Once loading
 * is removed, it may hook ad pause and resume handlers, enters the module, shows the level lock if
 * needed, and starts StartGame, which fills the bench, slides the UI back in, and then plays the
 * opening particle and emotion. The remaining methods handle shop visibility, purchases, unlocking
 * and the move to the map.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class SceneBeardManager : GameSceneManager {

	[Space]
	public BeardCanvasController _canvasController;
	public BeardViewController _viewController;

	[Space]
	public RectTransform _btnShop;
	public RectTransform _btnMoreGame;
	public LockItemHandler _lockItemHandler;

	public RectTransform _btnTopLeft;
	public RectTransform _btnTopRight;

	public RectTransform _toolBench;
	public Image _benchBg;

	private Transform _model;


	public override void ActionBeforePreload() {
		// Slots 0, 1, 3 and 4 are filled, and slot 2 keeps its inspector value. These must be set
		// before base.ActionBeforePreload so that the cache holds the textures ReplaceImage reads
		// by the same paths.
		_listPreLoadTexture[0].url = _viewController.GetBodyPath();
		_listPreLoadTexture[1].url = _viewController.GetHairPath();
		_listPreLoadTexture[3].url = _viewController.GetFrontBeardPath();
		_listPreLoadTexture[4].url = _viewController.GetMiddleBeardPath();

		base.ActionBeforePreload();
	}

    /// <summary>
    /// 初始化资源和镜头调整
    /// </summary>
    protected override void Init() {
		CheckHideShop();
		_canvasController.InitPageView();
		
		_model = _viewController.InitModel().transform;
		// Assigning Model links every tool to this model, so it must follow InitModel.
		transform.GetComponent<BeardModelLink>().Model = _model.gameObject;
		ReplaceImage();

		// The left buttons move 420 units left, the right buttons 200 units right, and the bench
		// 360 units down; StartGame later tweens them to x=70, x=-70 and y=190.
		_btnTopLeft.anchoredPosition += new Vector2(-420, 0);
		_btnTopRight.anchoredPosition += new Vector2(200, 0);
		_toolBench.anchoredPosition += new Vector2(0, -360);
	}

	/// <summary>
	/// 更换模型资源
	/// </summary>
	private void ReplaceImage() {
		_model.Find("Body").GetComponent<SpriteRenderer>().sprite = GetCacheAsset(_viewController.GetBodyPath()).sprite;
		_model.Find("Hair/Front").GetComponent<SpriteRenderer>().sprite = GetCacheAsset(_viewController.GetHairPath()).sprite;
		_model.Find("Beard/Front").GetComponent<SpriteRenderer>().sprite = GetCacheAsset(_viewController.GetFrontBeardPath()).sprite;
		_model.Find("Beard/Middle").GetComponent<SpriteRenderer>().sprite = GetCacheAsset(_viewController.GetMiddleBeardPath()).sprite;
		_benchBg.sprite = GetCacheAsset("Beard/UI/panel.png").sprite;
	}

	/// <summary>
	/// 场景加载完成通知
	/// </summary>
	protected override void OnLoadingRemoved() {
        bool isAddAdEvent = false;
        // Ad handlers are hooked only when arriving from the map, outside the editor, and without
        // the no-ads unlock. The map flag is cleared either way, so later loads do not hook them
        // again.
        if (GameManager.IsFromMap)
        {
            if (false == UnlockManager.Instance.IsNoAdsUnlocked() && false == Application.isEditor)
            {
                isAddAdEvent = true;
            }

            GameManager.IsFromMap = false;
        }

        if (isAddAdEvent)
        {
            // 清除之前绑定的事件
            PluginManager.Instance.OnAdsShowHandler -= this.AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler -= this.AdsRemoveHandler;
            PluginManager.Instance.OnAdsShowHandler += AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHandler;
        }

        ModuleManager.Instance.EnterModule(GameManager.ScreenName("core_beard"), isAddAdEvent);
		// The level lock is shown unless this scene was unlocked by video.
		if (false == UnlockManager.Instance.IsLevelSceneUnlockedByVideo("SceneBeard")) {
			_lockItemHandler.SetLevelLockActive(true);
		}
        
        GameManager.Instance.ShowAdBannerRect(_canvasController.GetComponent<Canvas>());
        StartCoroutine(StartGame());
	}

    /// <summary>
    /// 当管理器准备显示广告时，需要暂停游戏
    /// </summary>
    private void AdsShowHandler(AdType obj)
    {
        // Only in-game ads pause play. Each handler removes itself on its first matching event, so
        // one hook-up yields at most one pause and one resume.
        if (obj != AdType.InGame)
        {
            return;
        }

        PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;

        /*游戏暂停播放需要在这里做的事情*/
        Time.timeScale = 0;
    }

    /// <summary>
    /// 当管理器准备关闭广告时，广告已关闭，游戏需恢复
    /// </summary>
    private void AdsRemoveHandler(AdType obj)
    {
        if (obj != AdType.InGame)
        {
            return;
        }

        PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;

        // Restores normal time so tweens and coroutines scaled by time resume.
        Time.timeScale = 1;
    }

    public IEnumerator StartGame() {

        // The page content is initialised one frame after loading ends, and the slide-in tweens
        // start one frame after that.
        yield return new WaitForEndOfFrame();
		SetTipActionIcon("Beard/Icon/{0}/Scissors.png");
		_canvasController.InitPageViewContent();
        yield return new WaitForEndOfFrame();

        _btnTopLeft.DOAnchorPosX(70, 1f, false).SetEase(Ease.OutBack);
        _btnTopRight.DOAnchorPosX(-70, 1f, false).SetEase(Ease.OutBack);

        // The particle and emotion start only once the 1 second bench slide has finished.
        _toolBench.DOAnchorPosY(190, 1f).SetEase(Ease.OutBack).OnComplete(() => {
			ShowOpenParticle();
			_viewController.StartEmotion();
        });
    }

	private void ShowOpenParticle() {
        // The particle keeps its prefab local scale and sits at the view controller's origin. The
        // sequence holds only intervals, 0.1 plus 2 seconds, so it just delays the destroy by
        // about 2.1 seconds.
        Particle2DSystem particle = Instantiate(Resources.Load<Particle2DSystem>("Particle/BeardOpening"));
		Vector3 localScale = particle.transform.localScale;
		particle.transform.SetParent(_viewController.transform);
		particle.transform.localPosition = Vector3.zero;
		particle.transform.localScale = localScale;

        Sequence tweenSequence = DOTween.Sequence();
        tweenSequence.PrependInterval(0.1f);
        tweenSequence.AppendInterval(2f);
        tweenSequence.OnComplete(delegate () {
            Destroy(particle.gameObject);
        });
	}

    public void GoNextScene()
    {
        // 在进入地图界面时，解锁该场景，下次可以接着玩
        GameManager.Instance.UnlockLevelIndex = 1;

		Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
		loading._nextSceneName = "SceneMap";
    }

    private void CheckHideShop() {
		// Once everything is unlocked, the shop button is hidden and the more-games button takes
		// its place; if _btnShop is unassigned, nothing changes.
		if (_lockItemHandler.IsAllUnlock()) {
			if (null != _btnShop) {
				_btnShop.gameObject.SetActive(false);
				_btnMoreGame.localPosition = _btnShop.localPosition;
			}
		}
	}

    public override void CheckLockStateShopForLockItem()
    {
        this.CheckHideShop();
    }

	public override void ShowShop() {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        ShowBaseShop(delegate (UnlockManager.IAP_TYPE iapType) {
            _lockItemHandler.IapUnlock(iapType, delegate (GameObject[] arrayLockItem) {
                CheckHideShop();
            });
        });
	}

    private void UnlockActions(UnlockManager.IAP_TYPE iapType, GameObject[] arrayLockItem) {
        CheckHideShop();
        if (null == arrayLockItem) {
            return;
        }

        // For level or full-version purchases, items from index 1 onward are unlocked and made
        // draggable, while item 0 is skipped. Other purchase types only refresh the shop button.
        if (iapType == UnlockManager.IAP_TYPE.LEVELS || 
			iapType == UnlockManager.IAP_TYPE.FULL_VERSION) {
            for (var i = 0; i < arrayLockItem.Length; i++)
            {
                GameObject go = arrayLockItem[i];

				if (i == 0) {
					continue;
				}

                UGUIDrag dragItem = go.GetComponent<UGUIDrag>();
                if (null != dragItem) {
                    dragItem.SetItemLock(null);
                    dragItem.IsCanDrag = true;
                }
            }
        }
    }

    public void UnlockLevel()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        // The purchase callback unlocks items through UnlockActions; the video callback unlocks
        // the scene only when isUnlocked is true.
        ShowMiniShop(ShopController.MINI_SHOP_TYPE.LEVELS, "SceneBeard", delegate (UnlockManager.IAP_TYPE iapType) {
            _lockItemHandler.IapUnlock(iapType, delegate (GameObject[] arrayLockItem) {
                UnlockActions(iapType, arrayLockItem);
            });
        }, delegate (bool isUnlocked) {
            if(!isUnlocked)
            {
                return;
            }

            _lockItemHandler.VideoUnlockScene(delegate (GameObject lockItem)
            {
                return;
            });
        }, null);
    }
}
