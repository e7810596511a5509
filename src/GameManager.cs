/*
 * Keeps game-wide state in a lazily created plain C# singleton plus static flags. Instance builds
 * it on first use, and Init loads the unlocked level index from PlayerPrefs. Writes to
 * UnlockLevelIndex are saved at once, and Reset clears both the map flag and that index. Two
 * helpers draw and remove a placeholder ad rectangle, in the editor only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager
{
	public enum Role {
		DonaldTrump = 0,
		JustinBieber,
		HarryStyles,
		WillSmith,
		OprahWinfrey,
		ScarlettJohansson,
		Boy,
		KimKardashian,
	}
	private Role _roleIndex = Role.HarryStyles;
	public static bool DebugMute = false;

	// UnlockLevelIndex
	public const string KEY_UNLOCK_LEVEL_INDEX = "GAME_MAP_LEVEL_UNLOCK_INDEX";

	// Ultility
	public static bool NoAds = false;
	public static bool NoCharacterLock = false;
	public static bool NoLevelLock = false;
	public static bool NoDecorationLock = false;

	// Load scene from map (not from main menu). Set this to TRUE all function go to map was called.
	public static bool IsFromMap = false;

	public static string ScreenName(string name)
	{
		// For example, ScreenName("Map") gives "shave_Map".
		return string.Format ("shave_{0}", name);
	}

	///////////////////////////////////////////////////////////////////////////
	// Instance

	private static GameManager _instance = null;

	public static GameManager Instance
	{
		get {
			if (null == _instance) {
				// Init runs right after construction, so the first read of Instance already
				// carries the saved index, or 0 if none is stored.
				_instance = new GameManager ();
				_instance.Init ();
			}
			return _instance;
		}
	}

	// Temporary unlock map floor
	private int _unlockLevelIndex = 0;

	private void Init()
	{
		_unlockLevelIndex = PlayerPrefs.GetInt (KEY_UNLOCK_LEVEL_INDEX, 0);
	}

	public void Reset()
	{
		IsFromMap = false;
		UnlockLevelIndex = 0;
	}

	public Role RoleIndex { 
		get {
			return _roleIndex;
		}
		set {
			_roleIndex = value;
		}
	}

	public int UnlockLevelIndex {
		get {
			return _unlockLevelIndex;
		}
		set {
			_unlockLevelIndex = value;
			// Saving on every set keeps the stored value in step, including the 0 written by
			// Reset.
			PlayerPrefs.SetInt (KEY_UNLOCK_LEVEL_INDEX, _unlockLevelIndex);
			PlayerPrefs.Save ();
		}
	}

	public void ShowAdBannerRect(Canvas canvas)
	{
		// Outside the editor both ad helpers return at once.
		if (false == Application.isEditor) {
			return;
		}
		GameObject obj = new GameObject ("AdBannerRect");
		Image img = obj.AddComponent<Image> ();
		// A 768 by 100 red box at about 78% opacity, anchored to the bottom centre of the canvas
		// and lifted 50 units, marks where a banner would sit.
		img.color = new Color(1.0f, 0.0f, 0.0f, 200.0f / 255.0f);
		obj.GetComponent<RectTransform> ().SetParent (canvas.GetComponent<RectTransform> ());
		obj.GetComponent<RectTransform> ().sizeDelta = new Vector2 (768.0f, 100.0f);
		obj.GetComponent<RectTransform> ().localPosition = new Vector3 (0.0f, 50.0f, 1.0f);
		obj.GetComponent<RectTransform> ().localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		obj.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.0f);
		obj.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.0f);
	}

	public void RemoveAdBannerRect(Canvas canvas)
	{
		if (false == Application.isEditor) {
			return;
		}
		// Find looks only at direct children by name, so it matches the object that
		// ShowAdBannerRect parented to this canvas.
		Transform obj = canvas.GetComponent<RectTransform> ().Find ("AdBannerRect");
		if (null == obj) {
			return;
		}
		GameObject.Destroy (obj.gameObject);
	}
}
