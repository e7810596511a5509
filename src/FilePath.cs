using UnityEngine;

public class FilePath
{
    /// <summary>
    /// The StreamingAssets folder with a trailing slash, so a relative asset url can be appended.
    /// </summary>
    public static string streamingAssetPath
    {
        get { return Application.streamingAssetsPath + "/"; }
    }
}
