using UnityEngine;

/// <summary>
/// Tells what is unlocked: by a watched video (saved in PlayerPrefs) or by a purchase owned in the
/// store.
/// </summary>
public class UnlockManager
{
    public enum IAP_TYPE
    {
        CHARACTERS,
        LEVELS,
        FULL_VERSION
    }

    // For example, "LockKey_WillSmith" is saved as "UNLOCK_VIDEO_CHARACTER_LockKey_WillSmith".
    private const string KEY_VIDEO_CHARACTER = "UNLOCK_VIDEO_CHARACTER_{0}";
    private const string KEY_VIDEO_LEVEL_SCENE = "UNLOCK_VIDEO_LEVEL_SCENE_{0}";

    private static UnlockManager _instance = null;

    public static UnlockManager Instance
    {
        get
        {
            if (null == _instance)
                _instance = new UnlockManager();
            return _instance;
        }
    }

    /// <summary>
    /// Whether this purchase is owned in the store; the product id is the type's name.
    /// </summary>
    public bool IsIapUnlocked(IAP_TYPE type)
    {
        return PluginManager.Instance.store.IsOwned(type.ToString());
    }

    /// <summary>
    /// Ads go away with any purchase.
    /// </summary>
    public bool IsNoAdsUnlocked()
    {
        return IsIapUnlocked(IAP_TYPE.CHARACTERS) || IsIapUnlocked(IAP_TYPE.LEVELS) || IsIapUnlocked(IAP_TYPE.FULL_VERSION);
    }

    public bool IsCharactersUnlockedByVideo(string key)
    {
        if (PlayerPrefs.GetInt(string.Format(KEY_VIDEO_CHARACTER, key), 0) == 1)
            return true;
        return IsIapUnlocked(IAP_TYPE.CHARACTERS) || IsIapUnlocked(IAP_TYPE.FULL_VERSION);
    }

    public bool IsLevelSceneUnlockedByVideo(string sceneName)
    {
        if (PlayerPrefs.GetInt(string.Format(KEY_VIDEO_LEVEL_SCENE, sceneName), 0) == 1)
            return true;
        return IsIapUnlocked(IAP_TYPE.LEVELS) || IsIapUnlocked(IAP_TYPE.FULL_VERSION);
    }

    public void UnlockCharacterByVideo(string key)
    {
        PlayerPrefs.SetInt(string.Format(KEY_VIDEO_CHARACTER, key), 1);
        PlayerPrefs.Save();
    }

    public void UnlockLevelSceneByVideo(string sceneName)
    {
        PlayerPrefs.SetInt(string.Format(KEY_VIDEO_LEVEL_SCENE, sceneName), 1);
        PlayerPrefs.Save();
    }
}
