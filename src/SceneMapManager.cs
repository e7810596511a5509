/*
 * Runs the map scene. It covers the stations beyond the player's progress, and when an unlocked
 * beard, hair or leg entry is chosen, it plays that entry's voice, zooms the map layer toward it
 * and then loads that station's scene through a custom loading screen. Init records the layer's
 * starting position and scale, which FocusToEntry and FocusBack use as the zoom baseline. The shop
 * button is hidden once every lock item is unlocked, both at start and after a shop purchase.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class SceneMapManager : GameSceneManager
{

	/// <summary>
	/// The order matches the unlock index: BEARD needs index 0 or more, HAIR needs 1 and LEG needs
	/// 2.
	/// </summary>
	public enum MAP_ENTRY_TYPE
	{
		BEARD,
		HAIR,
		LEG,
		NONE
	}

	[Space]
    public Button[] _listEntry;
    public GameObject[] _listCover;

    public GameObject _mapLayer;
    private Vector3 _mapLayerPos;
    private float _mapLayerScale;

	public SpriteRenderer _background;

	public RectTransform _btnShop;
	public RectTransform _btnMoreGame;
	public LockItemHandler _lockItemHandler;

    protected override void Init()
    {
		ReplaceImage();
	
        // Must be captured before any zoom, because FocusToEntry compares the current scale with
        // this value to choose between zooming in and out.
        _mapLayerPos = _mapLayer.transform.localPosition;
        _mapLayerScale = _mapLayer.transform.localScale.x;

        HideTriggerArea();

		CheckHideShop();
    }

	void ReplaceImage(){
		_background.sprite = GetCacheAsset("Map/Art/Bg/bg.png").sprite;
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule(GameManager.ScreenName("map"), false);
	}

    // Hide locked trigger area 
    void HideTriggerArea()
    {
        int currentUnlockIndex = GameManager.Instance.UnlockLevelIndex;

        // Cover
        for (int i = 0; i < _listCover.Length; i++)
        {
            GameObject cover = _listCover[i];
            // Covers placed past the unlock index are shown; with index 1, covers 2 and up become
            // active, and the others keep their scene state.
            if (i > currentUnlockIndex)
            {
                cover.SetActive(true);
            }
        }

        // Entry
        for (int i = 0; i < _listEntry.Length; i++)
        {
            Button entry = _listEntry[i];

            // Only the alpha is set to 0; the color channels and the button itself are left as
            // they are.
            float alpha = 0;
            Color color = entry.GetComponent<Image>().color;
            entry.GetComponent<Image>().color = new Color(color.r, color.g, color.b, alpha);
        }
    }

    public void GotoScene(MAP_ENTRY_TYPE entryType, Vector2 toPos, AudioClip vo)
    {
        int currentUnlockIndex = GameManager.Instance.UnlockLevelIndex;
        // Check locked station
        if (entryType == MAP_ENTRY_TYPE.BEARD && currentUnlockIndex < 0)
        {
            return;
        }
        if (entryType == MAP_ENTRY_TYPE.HAIR && currentUnlockIndex < 1)
        {
            return;
        }
        if (entryType == MAP_ENTRY_TYPE.LEG && currentUnlockIndex < 2)
        {
            return;
        }

		PlayVo(vo);

        // Focus 
        FocusToEntry(toPos, () =>
          {
              StartCoroutine(this.ChangeScene(entryType));
          });
    }

	IEnumerator ChangeScene(MAP_ENTRY_TYPE entryType){
		
		yield return new WaitForSeconds (1f);
		// Set for every entry type, NONE included, before the branch below.
		GameManager.IsFromMap = true;

		if (entryType == MAP_ENTRY_TYPE.BEARD)
		{
			// Loading custom
			Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
			loading._nextSceneName = "SceneBeard";
			loading.OnLoadStart += CleanCacheAssetInLoading;
		}
		else if (entryType == MAP_ENTRY_TYPE.HAIR)
		{
			// Loading custom
			Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
			loading._nextSceneName = "SceneHair";
			loading.OnLoadStart += CleanCacheAssetInLoading;
		}
		else if (entryType == MAP_ENTRY_TYPE.LEG)
		{
			// Loading custom
			Loading loading = Instantiate(Resources.Load<Loading>("LoadingCustom"));
			loading._nextSceneName = "SceneLeg";
			loading.OnLoadStart += CleanCacheAssetInLoading;
		}
		else
		{
			// NONE stays on the map: it hides the block view and zooms the map back to its
			// starting position.
			HideBlockView();
			FocusBack();
		}
	}

	void PlayVo(AudioClip vo){
		if(null != vo){
			AudioManager.Instance.PlaySoundEffect(vo, 1f, 0);
		}
	}

    delegate void AnimCallback();

    // Focus back
    void FocusBack()
    {
        FocusToEntry(new Vector2(_mapLayerPos.x, _mapLayerPos.y), () =>
        {
            // nothings
        });
    }

    // Focus to trigger area
    void FocusToEntry(Vector2 toPos, AnimCallback callback)
    {
        float duration = 1f;
        // Acts as a toggle: at the recorded base scale the map zooms to 2x, and at any other scale
        // it goes to 1x.
        float scale = (_mapLayer.transform.localScale.x == _mapLayerScale) ? 2f : 1f;

        // Moving the layer by minus the target point times the scale brings that point to the
        // center; for example, toPos (1.5, -2) at 2x gives (-3, 4).
        float targetX = -toPos.x * scale;
        float targetY = -toPos.y * scale;


        if (scale > 1)
        {
            // Limit view
            float extraScale = scale - 1;
            Vector2 screenBound = new Vector2(768, 1364);
            // At 2x zoom the extra scale is 1, so shifts are capped at 3.84 horizontally and 6.82
            // vertically, which is half of a 768 by 1364 area at 100 pixels per unit; (-3, 4)
            // stays within these caps.
            float maxShiftX = screenBound.x / 100 / 2 * extraScale;
            float maxShiftY = screenBound.y / 100 / 2 * extraScale;
            if (targetX > maxShiftX)
            {
                targetX = maxShiftX;
            }
            if (targetX < -maxShiftX)
            {
                targetX = -maxShiftX;
            }
            if (targetY > maxShiftY)
            {
                targetY = maxShiftY;
            }
            if (targetY < -maxShiftY)
            {
                targetY = -maxShiftY;
            }
        }

        Sequence mySequence = DOTween.Sequence();
        // After a 0.1 s pause, position and scale tween together for one second on a linear ease,
        // and then the callback runs.
        mySequence.PrependInterval(0.1f);
        mySequence.Append(_mapLayer.transform.DOLocalMove(new Vector3(targetX, targetY, _mapLayerPos.z), duration).SetEase(Ease.Linear));
        mySequence.Join(_mapLayer.transform.DOScale(new Vector3(scale, scale, 1f), duration).SetEase(Ease.Linear));
        mySequence.AppendCallback(delegate
        {
            callback();
        });
    }

	private void CheckHideShop(){
		if(_lockItemHandler.IsAllUnlock()){
			_btnShop.gameObject.SetActive(false);
			// The more-games button moves into the shop button's place.
			_btnMoreGame.localPosition = _btnShop.localPosition;
		}
	}

	public override void ShowShop ()
	{
		AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK, 1.0f, 0.0f);

		// After a purchase, the lock handler unlocks the bought items and the shop button is
		// checked again.
		this.ShowBaseShop((iapType) => { 
			_lockItemHandler.IapUnlock(iapType, (arrayLockItem) =>{
				CheckHideShop();
			});
		}
		, null);
	}
}
