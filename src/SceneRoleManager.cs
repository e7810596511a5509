/*
 * Runs the role selection scene. Picking a role highlights it among the role models, stores the
 * choice in GameManager, animates a circle over it and then loads the map scene. Picking a locked
 * role opens the mini shop instead, where buying or watching a video unlocks it. Once every lock
 * item is unlocked, the shop button is hidden and the more-games button takes its place.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SceneRoleManager : GameSceneManager
{
    [Space]
    public Transform _roleView;

    public SpriteRenderer _cover;
    public RectTransform _circle;

    public AudioClip _circleClip;

	public RectTransform _btnShop;
	public RectTransform _btnMoreGame;
	public LockItemHandler _lockItemHandler;

    protected override void Init()
    {
        ReplaceImage();
		CheckHideShop();
    }
	void ReplaceImage(){
		_cover.sprite = GetCacheAsset("Role/Art/Bg/cover.png").sprite;
    }

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule(GameManager.ScreenName("role"), false);

        // Starts the enter-effect coroutine with a one-second delay.
        StartCoroutine(PlayOnEnterEffectByDelay(1f));
    }
    
    /// <summary>
    /// Save for use in next scene
    /// </summary>
    void SaveRoleIndex(string name)
    {
        GameManager.Role roleIndex;
		// Matches the button's GameObject name against the Role enum names; a name that fits none
		// leaves the stored role unchanged.
		if (name == GameManager.Role.DonaldTrump.ToString())
			roleIndex = GameManager.Role.DonaldTrump;
        else if (name == GameManager.Role.JustinBieber.ToString())
			roleIndex = GameManager.Role.JustinBieber;
        else if (name == GameManager.Role.HarryStyles.ToString())
			roleIndex = GameManager.Role.HarryStyles;
        else if (name == GameManager.Role.WillSmith.ToString())
			roleIndex = GameManager.Role.WillSmith;
        else if (name == GameManager.Role.OprahWinfrey.ToString())
			roleIndex = GameManager.Role.OprahWinfrey;
        else if (name == GameManager.Role.ScarlettJohansson.ToString())
			roleIndex = GameManager.Role.ScarlettJohansson;
		else { return; }

        GameManager.Instance.RoleIndex = roleIndex;
    }

    public void SelectRole(RectTransform area)
    {
		BaseButton basebtn = area.GetComponent<BaseButton>();
        // Only an area whose BaseButton reports locked opens the mini shop; an area with no
        // BaseButton is treated as unlocked.
        if (null != basebtn && basebtn.IsLock())
        {
			this.ShowMiniShop(ShopController.MINI_SHOP_TYPE.CHARACTERS, basebtn._lockKey, (iapType) => { 
				_lockItemHandler.IapUnlock(iapType, (arrayLockItem) =>{
					// After a purchase, each returned item's BaseButton has its _itemLock cleared.
					if(arrayLockItem != null){
						for (int i = 0; i < arrayLockItem.Length; i++)
						{
							BaseButton baseButtonComponent = arrayLockItem[i].GetComponent<BaseButton>();
							if(null != baseButtonComponent){
								baseButtonComponent._itemLock = null;
							}
						}
					}
				});
			}
			, (isUnlocked) => { 
				// A finished video unlocks just this area's object.
				_lockItemHandler.VideoUnlock(area.gameObject, null);
			}
			, null);
            return;
        }

        // Each child of the role view is expected to carry a RoleModel. The one whose name equals
        // the area's name is selected, the rest go to their normal clip, and all of them stop
        // their random cycle.
        for (int i = 0; i < _roleView.childCount; i++)
        {
            RoleModel item = _roleView.GetChild(i).GetComponent<RoleModel>();
            bool isSelected = false;
            if (item.gameObject.name == area.gameObject.name)
            {
                isSelected = true;
            }
            item.SetState(isSelected);
        }

        SaveRoleIndex(area.gameObject.name);

        AudioManager.Instance.PlaySoundEffect(_circleClip, 1f, 0f);

        _circle.gameObject.SetActive(true);
        // Killing any running tweens first lets a quick second tap start the circle animation
        // over.
        _circle.DOKill(false);
        _circle.anchoredPosition = area.anchoredPosition;
        _circle.localScale = new Vector3(1.5f, 1.5f, 1f);
        // From() makes the circle start at 2.5 and shrink to the 1.5 just set, with an overshoot
        // ease; the next scene loads only when that 0.6 s tween completes.
        _circle.DOScale(new Vector3(2.5f, 2.5f, 1f), 0.6f).From().SetEase(Ease.OutBack).OnComplete(() => {
            GoNextScene();
        });

    }

    void GoNextScene()
    {
        // Loading custom
        Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }

	private void CheckHideShop(){
		if(_lockItemHandler.IsAllUnlock()){
			// A scene with no shop button skips the swap.
			if(null != _btnShop){
			_btnShop.gameObject.SetActive(false);
			_btnMoreGame.localPosition = _btnShop.localPosition;
			}
		}
	}

	public override void CheckLockStateShopForLockItem ()
	{
		this.CheckHideShop();
	}

	public override void ShowShop ()
	{
		AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK, 1.0f, 0.0f);

		this.ShowBaseShop((iapType) => { 
			_lockItemHandler.IapUnlock(iapType, (arrayLockItem) =>{
				CheckHideShop();
				// Only character and full-version purchases clear item locks; other purchases only
				// recheck the shop button.
				if(iapType != UnlockManager.IAP_TYPE.CHARACTERS && iapType != UnlockManager.IAP_TYPE.FULL_VERSION){ return; }

				for (int i = 0; i < arrayLockItem.Length; i++)
				{
					BaseButton baseButtonComponent = arrayLockItem[i].GetComponent<BaseButton>();
					if(null != baseButtonComponent){
						baseButtonComponent._itemLock = null;
					}
				}
			});
		}
		, null);
	}
}
