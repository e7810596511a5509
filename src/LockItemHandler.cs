using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Holds the lockable items of a scene and the purchase that frees them. Role select: the role
/// buttons, freed by CHARACTERS. A station: item 0 is the level-lock cover and the rest are its
/// tools (UGUIDrag), freed by LEVELS. FULL_VERSION frees either.
/// </summary>
public class LockItemHandler : MonoBehaviour
{
    public UnlockManager.IAP_TYPE _iapType = UnlockManager.IAP_TYPE.LEVELS;
    public GameObject[] _listLockItem = new GameObject[0];

    /// <summary>
    /// True once nothing is left to buy: the full version, or both characters and levels.
    /// </summary>
    public bool IsAllUnlock()
    {
        UnlockManager unlock = UnlockManager.Instance;
        if (unlock.IsIapUnlocked(UnlockManager.IAP_TYPE.FULL_VERSION))
            return true;
        return unlock.IsIapUnlocked(UnlockManager.IAP_TYPE.CHARACTERS) && unlock.IsIapUnlocked(UnlockManager.IAP_TYPE.LEVELS);
    }

    /// <summary>
    /// After a purchase: frees the items when the purchase is this scene's (or the full version)
    /// and hands them to the callback; otherwise the callback gets null.
    /// </summary>
    public void IapUnlock(UnlockManager.IAP_TYPE iapType, Action<GameObject[]> callback)
    {
        GameObject[] items = null;
        if (iapType == _iapType || iapType == UnlockManager.IAP_TYPE.FULL_VERSION)
        {
            if (_iapType == UnlockManager.IAP_TYPE.CHARACTERS)
            {
                foreach (GameObject item in _listLockItem)
                    RemoveButtonLock(item);
            }
            else
            {
                SetLevelLockActive(false);
            }
            items = _listLockItem;
        }
        if (null != callback)
            callback(items);
    }

    /// <summary>
    /// A video was watched for this item: its BaseButton lock key is saved as unlocked and its lock
    /// icon removed.
    /// </summary>
    public void VideoUnlock(GameObject item, Action<GameObject> callback)
    {
        BaseButton button = item.GetComponent<BaseButton>();
        if (null != button)
            UnlockManager.Instance.UnlockCharacterByVideo(button._lockKey);
        RemoveButtonLock(item);
        if (null != callback)
            callback(item);
    }

    /// <summary>
    /// A video was watched for this level: the active scene is saved as unlocked, the cover hidden
    /// and the tools freed. The callback gets the cover.
    /// </summary>
    public void VideoUnlockScene(Action<GameObject> callback)
    {
        UnlockManager.Instance.UnlockLevelSceneByVideo(SceneManager.GetActiveScene().name);
        SetLevelLockActive(false);
        if (null != callback)
            callback(GetCover());
    }

    /// <summary>
    /// Shows the cover and locks the tools, or hides the cover and frees them.
    /// </summary>
    public void SetLevelLockActive(bool isActive)
    {
        GameObject cover = GetCover();
        if (null != cover)
            cover.SetActive(isActive);
        for (int i = 1; i < _listLockItem.Length; i++)
        {
            if (null == _listLockItem[i])
                continue;
            UGUIDrag drag = _listLockItem[i].GetComponent<UGUIDrag>();
            if (null != drag)
                drag.SetItemLock(isActive);
        }
    }

    private GameObject GetCover()
    {
        if (null == _listLockItem || _listLockItem.Length == 0)
            return null;
        return _listLockItem[0];
    }

    private void RemoveButtonLock(GameObject item)
    {
        if (null == item)
            return;
        BaseButton button = item.GetComponent<BaseButton>();
        if (null == button || null == button._itemLock)
            return;
        Destroy(button._itemLock);
        button._itemLock = null;
    }
}
