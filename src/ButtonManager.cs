/*
 * Drives a UI menu of optional buttons. Start attaches a handler to each assigned button or
 * toggle. Most handlers play a click sound and collapse the menu toggle, then open a URL, spawn a
 * prefab, raise a serialized UnityEvent or start a scene load. Reset, shop and screenshot work is
 * handed to listeners through OnReset, OnShop, OnPreScreenshot and OnAfterScreenshot rather than
 * done here. MenuOnClick uses DOTween to move the children of two submenu containers out and back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;

public class ButtonManager : MonoBehaviour
{
	private const string URL_FACEBOOK = "https://www.facebook.com/ellanix";
	private const string URL_PRIVACYPOLICY = "https://www.ellanix.com/privacy-policy/";
	/// <summary>
	/// This copies ResPath.SFX_BUTTON_CLICK once, so later reassignment of that field does not
	/// reach this value.
	/// </summary>
	private static string SOUND_ITEM_CLICK = ResPath.SFX_BUTTON_CLICK;
	// BUTTON
	public RectTransform _btnMenu;
	public RectTransform _btnMute;
	public RectTransform _btnFacebook;
	public RectTransform _btnPrivacyPolicy;
	public RectTransform _btnHome;
	public RectTransform _btnMoreGame;
	/// <summary>
	/// Local position read in Start; MenuOnClick uses its y when collapsing the vertical submenu.
	/// </summary>
	private Vector3 _btnMoreGamePos;
	public RectTransform _btnShop;
	public RectTransform _btnReset;

	[Header("Screenshot")]
	public RectTransform _btnScreenshot;
	public GameObject _prefabScreenshot;
	public GameObject[] _itemHideInScreenshot;

	public RectTransform _btnRateUs;
	public GameObject _prefabRateUs;

	public RectTransform _btnMap;

	[SerializeField]
	private UnityEvent _onShop = new UnityEvent();

	[SerializeField]
	private UnityEvent _onReset = new UnityEvent();

	// VIEW
	public RectTransform _subMenuHorizontal;
	public RectTransform _subMenuVertical;

	public UnityEvent OnShop{
		get{ return this._onShop; }
	}

	public UnityEvent OnReset{
		get{ return this._onReset; }
	}

	[SerializeField]
	private UnityEvent _onPreScreenshot = new UnityEvent();

	public UnityEvent OnPreScreenshot{
		get{ return this._onPreScreenshot; }
	}

	[SerializeField]
	private UnityEvent _onAfterScreenshot = new UnityEvent();

	public UnityEvent OnAfterScreenshot{
		get{ return this._onAfterScreenshot; }
	}

	// Use this for initialization
	void Start ()
	{
		if (null != _btnMoreGame) {
			// Recorded before any tween moves the button, so a collapse can put it back where the
			// scene placed it.
			_btnMoreGamePos = _btnMoreGame.localPosition;
			_btnMoreGame.transform.GetComponent<Button>().onClick.AddListener(MoreGameOnClick);
		}
		if (null != _btnMute) {
			_btnMute.transform.GetComponent<Toggle>().onValueChanged.AddListener(MuteOnClick);
			// init button
			if (AudioManager.Instance.IsMute) {
				// The listener is already attached, so switching isOn to true here raises
				// onValueChanged and runs MuteOnClick(true) once.
				_btnMute.transform.GetComponent<Toggle>().isOn = true;
			}
		}
		if (null != _btnFacebook) {
			_btnFacebook.transform.GetComponent<Button>().onClick.AddListener(FacebookOnClick);
		}
		if (null != _btnPrivacyPolicy) {
			_btnPrivacyPolicy.transform.GetComponent<Button>().onClick.AddListener(PrivacyPolicyOnClick);
		}
		if (null != _btnMenu) {
			_btnMenu.transform.GetComponent<Toggle>().onValueChanged.AddListener(MenuOnClick);
		}
		if (null != _btnMap) {
			_btnMap.transform.GetComponent<Button>().onClick.AddListener(MapOnClick);
		}
		if (null != _btnHome) {
			_btnHome.transform.GetComponent<Button>().onClick.AddListener(HomeOnClick);
		}
		if (null != _btnReset) {
			_btnReset.transform.GetComponent<Button>().onClick.AddListener(ResetOnClick);
		}
		if (null != _btnShop) {
			_btnShop.transform.GetComponent<Button>().onClick.AddListener(ShopOnClick);
		}
		if (null != _btnScreenshot) {
			_btnScreenshot.transform.GetComponent<Button>().onClick.AddListener(ScreenshotOnClick);
		}
		if (null != _btnRateUs) {
			_btnRateUs.transform.GetComponent<Button>().onClick.AddListener(RateUsOnClick);
		}
	}

	/// <summary>
	/// When a button click, player here sound.
	/// </summary>
	private void PlaySoundClick()
	{
		AudioManager.Instance.PlaySoundEffect(SOUND_ITEM_CLICK, 1.0f, 0.0f);
	}

	private void PlaySoundPopup(){
		AudioManager.Instance.PlaySoundEffect (ResPath.SFX_BUTTON_CLICK, 1.0f, 0.0f);
	}

	/// <summary>
	/// Menu close.
	/// </summary>
	private void MenuClose()
	{
		if (null == _btnMenu) {
			return;
		}
		// Setting isOn to false raises onValueChanged only when the toggle was on, so
		// MenuOnClick(false) collapses the submenus; when it is already off nothing runs.
		_btnMenu.transform.GetComponent<Toggle>().isOn = false;
	}

	public void MuteOnClick(bool isMute)
	{
		MenuClose();
		PlaySoundClick();
		AudioManager.Instance.IsMute = isMute;
	}

	public void FacebookOnClick()
	{
		PlaySoundClick();
		Application.OpenURL(URL_FACEBOOK);
	}

	public void PrivacyPolicyOnClick()
	{
		PlaySoundClick();
		Application.OpenURL(URL_PRIVACYPOLICY);
	}

	/// <summary>
	/// Cleared on each accepted click and set back after one second by EnabledMoreGameButton, so
	/// clicks within that second return early.
	/// </summary>
	private bool _isMoreGameButtonEnabeld = true; // prevent double click button

	public void MoreGameOnClick ()
	{
		Debug.Log ("-------------------------- MoreGameOnClick");
		if (false == _isMoreGameButtonEnabeld) {
			return;
		}
		Debug.Log ("-------------------------- MoreGameOnClick DoClick");
		_isMoreGameButtonEnabeld = false;
		PlaySoundClick ();
		PluginManager.Instance.moreGame.show (2);
		StartCoroutine (EnabledMoreGameButton());
	}

	IEnumerator EnabledMoreGameButton(){
		yield return new WaitForSeconds (1.0f);
		_isMoreGameButtonEnabeld = true;
	}

	public void RateUsOnClick()
	{
		MenuClose();
		PlaySoundPopup();
		GameObject.Instantiate(_prefabRateUs);
	}

	public void ScreenshotOnClick ()
	{
		MenuClose();
		// No click sound is played here; the new prefab is handed the screenshot events and the
		// _itemHideInScreenshot objects.
		GameObject obj = GameObject.Instantiate(_prefabScreenshot);
		ScreenShotController screenshot = obj.GetComponent<ScreenShotController>();
		// Func
		screenshot.OnPreScreenshot = this.OnPreScreenshot;
		screenshot.OnAfterScreenshot = this.OnAfterScreenshot;
		screenshot.ItemHideInScreenshot = _itemHideInScreenshot;
	}

	public void ResetOnClick()
	{
		PlaySoundClick();
		MenuClose();
		OnReset.Invoke();
	}

	public void ShopOnClick()
	{
		PlaySoundClick();
		MenuClose();
		OnShop.Invoke();
	}

	public void MapOnClick()
	{
		PlaySoundClick();
		// Loads the LoadingCustom prefab from Resources and names the map scene as its next scene;
		// the menu toggle is left as it is.
		Loading newLoadingScene = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
		newLoadingScene._nextSceneName = "SceneMap";
	}

	public void HomeOnClick()
	{
		PlaySoundClick();
		MenuClose();
		TipBoxHandler tipBox = GameObject.Instantiate(Resources.Load<TipBoxHandler>("TipBox"));
		tipBox.TitleText = string.Empty;
		tipBox.DetailText = "Are you sure you want to return to the main menu? Your current progress will be lost.";
		// This callback raises OnReset, clears GameManager's map flag and saved unlock index, then
		// loads the home scene the same way MapOnClick loads the map.
		tipBox.Callback = () => {
			OnReset.Invoke();
			GameManager.Instance.Reset ();
			Loading newLoadingScene = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
			newLoadingScene._nextSceneName = "SceneHome";
		};
	}

	public void MenuOnClick(bool isExpand)
	{
		AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK, 1.0f, 0.0f);
		const float SPACE = 130.0f;
		const float DURATION = 0.5f;
		if (null != _subMenuHorizontal) {
			int total = _subMenuHorizontal.childCount;
			for (int i = total - 1; i >= 0; i--) {
				RectTransform obj = _subMenuHorizontal.GetChild (i).GetComponent<RectTransform> ();
				Ease ease = Ease.InBack;
				float x = 0.0f;
				if (isExpand) {
					ease = Ease.OutBack;
					// Child i goes to SPACE * (total - i), so the last child sits nearest: with
					// three children, i = 2 moves to 130, i = 1 to 260 and i = 0 to 390.
					// Collapsing sends every child to 0 with InBack instead of OutBack.
					x = SPACE * (total - i);
				}
				obj.DOLocalMoveX(x, DURATION).SetEase(ease);
			}
		}
		if (null != _subMenuVertical) {
			int total = _subMenuVertical.childCount;
			for (int i = total - 1; i >= 0; i--) {
				RectTransform obj = _subMenuVertical.GetChild (i).GetComponent<RectTransform> ();
				Ease ease = Ease.InBack;
				float y = 0.0f;
				if (isExpand) {
					ease = Ease.OutBack;
					// Same spacing downward: three children give -130, -260 and -390.
					y = -SPACE * (total - i);
				}
				// On collapse the more-game button returns to the y saved in Start instead of 0;
				// when expanding it gets its slot like the other children.
				if (null != _btnMoreGame && obj == _btnMoreGame && false == isExpand) {
					y = _btnMoreGamePos.y;
				}
				obj.DOLocalMoveY (y, DURATION).SetEase (ease);
			}
		}
	}
}
