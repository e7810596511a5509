/*
 * Runs the home screen. It swaps cached art onto the background, the play button and two Spine
 * skeletons, plays their entrance, and starts the game from the play button. Init hides the title,
 * the role and the button. OnLoadingRemoved registers the ad handlers, shows the block view and
 * starts the animations. Each skeleton plays a one-shot animation, and coroutines fired on its
 * start and its completion apply the prepared material and scale it to one. Completion also
 * switches the skeleton to a looping "daiji". The play button's entry sequence ends by hiding the
 * block view. A click replays a press animation, then loads "SceneRole" through a loading prefab.
 */
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SceneHomeManager : GameSceneManager
{
    /// <summary>
    /// Static, so it persists across scene loads within a run and the first-entry ad setup happens
    /// once.
    /// </summary>
    private static bool _firstInHome = true;
    [Space] public Canvas _homeCanvas;

    public LockItemHandler _lockItemHandler;
    public Transform _btnFacebook;
    public Transform _btnShop;
    public Transform _btnMoreGame;
    /// <summary>
    /// Y of More Game after the 0.15 nudge. CheckHideShop moves the button relative to this value.
    /// </summary>
    private float _moreGameY;
    public Transform _btnPlay;
    /// <summary>
    /// Looping breathing tween started at the end of ShowPlay and killed by OnClickPlay.
    /// </summary>
    private Tweener _animPlay;

    public RectTransform[] _bottomBtns;
    public SpriteRenderer _background;
    public SkeletonAnimation _title;
    public SkeletonAnimation _role;
    private Material[] _titleArray;
    private Material[] _roleArray;

    protected override void Init()
    {
        ReplaceImage();
        // Zero scale keeps both skeletons invisible until DelayReplaceRole and DelayReplaceTitle
        // set their scale to one.
        _role.transform.localScale = Vector3.zero;
        _title.transform.localScale = Vector3.zero;
        _btnPlay.gameObject.SetActive(false);

        if (_firstInHome)
        {
            _firstInHome = false;

            // With NoAds set, the method returns before the banner position is set.
            if (GameManager.NoAds)
            {
                PluginManager.Instance.IsAdRemovedByIAP = true;
                return;
            }

            PluginManager.Instance.adsPlugin.SetPosition(2720, 167);
        }
    }


    private void ReplaceImage()
    {
        _background.sprite = GetCacheAsset("Home/Art/Bg/bg.png").sprite;
        _btnPlay.GetComponent<UnityEngine.UI.Image>().sprite = GetCacheAsset("Home/UI/play.png").sprite;
        UpdateTitleTexture();
        UpdateRoleTexture();
    }

    private void UpdateTitleTexture()
    {
        var material = _title.GetComponent<MeshRenderer>().materials[0];
        // The new material copies the old name and uses the cached title texture. It is only
        // stored here; DelayReplaceTitle later assigns it to the renderer. The renderer's current
        // material is destroyed immediately.
        var newMat = new Material(Shader.Find("Spine/Skeleton"));
        newMat.name = material.name;

        newMat.mainTexture = GetCacheAsset("Home/Art/Title/biaoti.png").texture;
        _titleArray = new[] {newMat};
        Object.DestroyImmediate(material, true);
    }

    private void UpdateRoleTexture()
    {
        var material = _role.GetComponent<MeshRenderer>().materials[0];
        var newMat = new Material(Shader.Find("Spine/Skeleton"));
        newMat.name = material.name;

        newMat.mainTexture = GetCacheAsset("Home/Art/Model/zhuyeren.png").texture;
        _roleArray = new[] {newMat};
        Object.DestroyImmediate(material, true);
    }


    protected override void OnLoadingRemoved()
    {
        var showAd = true;
        // Ad handlers are only subscribed when ads may show, meaning outside the editor and
        // without the no-ads unlock. The same flag is passed to EnterModule.
        if (UnlockManager.Instance.IsNoAdsUnlocked() || Application.isEditor) showAd = false;
        if (showAd)
        {
            PluginManager.Instance.OnAdsShowHandler += AdsShowHandler;
            PluginManager.Instance.OnAdsRemoveHandler += AdsRemoveHandler;
        }

        ModuleManager.Instance.EnterModule(GameManager.ScreenName("home"), showAd);

        GameManager.Instance.ShowAdBannerRect(_homeCanvas);

        ShowBlockView();

        ShowAnims();
    }

    private void ShowAnims()
    {
        ShowTitle();
        ShowRole();
        ShowPlay();
        StartCoroutine(UpdateMoreGamePos());
        StartCoroutine(PlayOnEnterEffectByDelay(1f));
    }

    private void AdsShowHandler(AdType obj)
    {
        // Only interstitial ads matter here. Time freezes when one shows and resumes when it is
        // removed, and each handler unsubscribes after the first interstitial.
        if (obj != AdType.ADType_Insert) return;
        PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;

        Time.timeScale = 0;
    }

    private void AdsRemoveHandler(AdType obj)
    {
        if (obj != AdType.ADType_Insert) return;
        PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;

        Time.timeScale = 1;
    }

    private void AnimTitleCallback(TrackEntry trackEntry)
    {
        // The handler unsubscribes itself, so only the end of "biaoti" switches the title to the
        // looping "daiji" and triggers an immediate material swap.
        _title.state.Complete -= AnimTitleCallback;
        _title.state.SetAnimation(0, "daiji", true);
        StartCoroutine(DelayReplaceTitle(0));
    }

    private void TitleAnimStart(TrackEntry trackEntry)
    {
        _title.state.Start -= TitleAnimStart;
        // On start, the swap and the scale-up wait 0.8 s. Until then the title stays at scale
        // zero.
        StartCoroutine(DelayReplaceTitle(0.8f));
    }

    private IEnumerator DelayReplaceTitle(float delay)
    {
        yield return new WaitForSeconds(delay);
        _title.transform.localScale = Vector3.one;
        var obj = _title.GetComponent<MeshRenderer>().materials[0];
        // The renderer's current material is destroyed before the array built in
        // UpdateTitleTexture is assigned.
        Object.DestroyImmediate(obj, true);
        _title.GetComponent<MeshRenderer>().materials = _titleArray;
    }

    private void ShowTitle()
    {
        _title.state.Start += TitleAnimStart;
        _title.state.Complete += AnimTitleCallback;
        _title.transform.localScale = Vector3.zero;
        _title.state.SetAnimation(0, "biaoti", false);
    }

    private void AnimRoleCallback(TrackEntry trackEntry)
    {
        _role.state.Complete -= AnimRoleCallback;
        _role.state.SetAnimation(0, "daiji", true);
        StartCoroutine(DelayReplaceRole(0));
    }

    private void RoleAnimStart(TrackEntry trackEntry)
    {
        _role.state.Start -= RoleAnimStart;
        // The role follows the same pattern as the title, but waits 0.2 s.
        StartCoroutine(DelayReplaceRole(0.2f));
    }

    private IEnumerator DelayReplaceRole(float delay)
    {
        yield return new WaitForSeconds(delay);
        _role.transform.localScale = Vector3.one;
        var obj = _role.GetComponent<MeshRenderer>().materials[0];
        Object.DestroyImmediate(obj, true);
        _role.GetComponent<MeshRenderer>().materials = _roleArray;
    }

    private void ShowRole()
    {
        _role.state.Start += RoleAnimStart;
        _role.state.Complete += AnimRoleCallback;
        _role.transform.localScale = Vector3.zero;
        _role.state.SetAnimation(0, "ren", false);
    }

    private void ShowPlay()
    {
        var spawnSeq = DOTween.Sequence();
        // Sequence: wait 0.2 s, show the button, grow it from scale 0.1 to its own scale over 0.6
        // s, then start the loop and release the block view.
        spawnSeq.PrependInterval(0.2f);
        spawnSeq.AppendCallback(() => { _btnPlay.gameObject.SetActive(true); });
        spawnSeq.Append(_btnPlay.transform.DOScale(new Vector3(0.1f, 0.1f, 1), 0.6f).From());
        spawnSeq.AppendCallback(() =>
        {
            // SetRelative adds 0.3 to the scale. A scale of 1 swings to 1.3 and back, 0.8 s each
            // way, forever.
            _animPlay = _btnPlay.transform.DOScale(new Vector3(0.3f, 0.3f, 1), 0.8f).SetRelative().SetLoops(-1, LoopType.Yoyo);
            HideBlockView();
        });
    }

    public void OnClickPlay()
    {
        ShowBlockView();

        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        _animPlay.Kill();
        // The press uses the x scale at click time, which may be mid-breath. For example, 1.15
        // goes to 1.05, then 0.95, then back to 1.15, each step taking 0.2 s, before StartGame.
        var currentScaleX = _btnPlay.transform.localScale.x;
        var pressSeq = DOTween.Sequence();
        pressSeq.PrependInterval(0.1f);
        pressSeq.Append(_btnPlay.transform.DOScale(new Vector3(currentScaleX - 0.1f, currentScaleX - 0.1f, 1), 0.2f));
        pressSeq.Append(_btnPlay.transform.DOScale(new Vector3(currentScaleX - 0.2f, currentScaleX - 0.2f, 1), 0.2f));
        pressSeq.Append(_btnPlay.transform.DOScale(new Vector3(currentScaleX, currentScaleX, 1), 0.2f));
        pressSeq.AppendCallback(() => { StartGame(); });
    }

    private IEnumerator UpdateMoreGamePos()
    {
        // Waits 0.02 s before nudging More Game up by 0.15 and recording its y.
        yield return new WaitForSeconds(0.02f);
        _btnMoreGame.localPosition += new Vector3(0, 0.15f, 0);
        _moreGameY = _btnMoreGame.localPosition.y;
        CheckHideShop();
    }

    private void StartGame()
    {
        // Both handlers are removed so that none from this scene stays registered once the next
        // scene loads.
        PluginManager.Instance.OnAdsRemoveHandler -= AdsRemoveHandler;
        PluginManager.Instance.OnAdsShowHandler -= AdsShowHandler;

        var loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneRole";
    }

    private void CheckHideShop()
    {
        // With no ads or everything unlocked, the bottom buttons drop to y 65, More Game moves
        // to 1.034 below its place and the banner area is freed.
        if (UnlockManager.Instance.IsNoAdsUnlocked() || _lockItemHandler.IsAllUnlock())
        {
            for (var i = 0; i < _bottomBtns.Length; i++)
            {
                var item = _bottomBtns[i];
                item.DOAnchorPosY(65, 0.5f).SetEase(Ease.Linear);
            }

            _btnMoreGame.DOLocalMoveY(_moreGameY - 1.034f, 0.5f).SetEase(Ease.Linear);
            GameManager.Instance.RemoveAdBannerRect(_homeCanvas);
        }

        // Once all items are unlocked, the shop button is hidden and the Facebook button takes its
        // spot.
        if (_lockItemHandler.IsAllUnlock())
        {
            _btnShop.gameObject.SetActive(false);
            _btnFacebook.localPosition = _btnShop.localPosition;
        }
    }

    public override void ShowShop()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        // The handler is found by object name. After an IAP unlock, CheckHideShop re-evaluates the
        // bottom layout.
        var lockItemHandler = GameObject.Find("LockItemHandler").GetComponent<LockItemHandler>();
        ShowBaseShop(
            delegate(UnlockManager.IAP_TYPE iapType)
            {
                lockItemHandler.IapUnlock(iapType, delegate { CheckHideShop(); });
            }, null);
    }
}
