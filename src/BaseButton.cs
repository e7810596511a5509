/*
 * Wires the required Button so each click plays a sound, and at Start shows or removes a lock
 * overlay depending on whether UnlockManager reports the key unlocked by video.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BaseButton : MonoBehaviour 
{
	public  string _lockKeyPrefix;
	public string _lockKey;
	public GameObject _itemLock;
	public AudioClip _clickSound;
	void Start () {
		if (string.IsNullOrEmpty (_lockKeyPrefix)) 
		{
			_lockKeyPrefix = "LockKey_";
		}
		if (string.IsNullOrEmpty (_lockKey)) 
		{
			// The default key is the prefix plus the object name, e.g. "LockKey_" and "Shop" give
			// "LockKey_Shop".
			_lockKey = _lockKeyPrefix + gameObject.name;
		}	 
		CheckLock ();


		OnStart ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void CheckLock()
	{
		if (null == _itemLock)
		{
			return;
		}

		if (UnlockManager.Instance.IsCharactersUnlockedByVideo (_lockKey)) 
		{
			Destroy(_itemLock);
			// Clearing the field makes IsLock report unlocked at once, because Destroy only
			// removes the object at the end of the frame.
			_itemLock = null;
		} 
		else 
		{			
			_itemLock.SetActive(true);					
		}
	}

	/// <summary>
	/// Lock state is read from whether the overlay still exists, so it only reflects the unlock
	/// check after Start has run.
	/// </summary>
	public bool IsLock()
	{
		if (null == _itemLock)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Overrides must call base to keep the click listener.
	/// </summary>
	protected virtual void OnStart()
	{
		 transform.GetComponent<Button> ().onClick.AddListener (() => {
			OnClick();
		});
	}
	public virtual void OnClick()
	{
		AudioManager audioMgr = AudioManager.Instance;
		if (null != _clickSound) {
			audioMgr.PlaySoundEffect (_clickSound, 1f, 0f);
		} else {
			audioMgr.PlaySoundEffect (ResPath.SFX_BUTTON_CLICK, 1f, 0f);
		}
	}
}
