using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Takes one screenshot into persistentDataPath with the given items hidden, then removes itself.
/// </summary>
public class ScreenShotController : MonoBehaviour
{
    public UnityEvent OnPreScreenshot { get; set; }
    public UnityEvent OnAfterScreenshot { get; set; }
    public GameObject[] ItemHideInScreenshot { get; set; }

    void Start()
    {
        StartCoroutine(TakeScreenshot());
    }

    private IEnumerator TakeScreenshot()
    {
        if (null != OnPreScreenshot)
            OnPreScreenshot.Invoke();

        // Only the items shown now are hidden, and only those are shown again.
        bool[] listActive = new bool[null == ItemHideInScreenshot ? 0 : ItemHideInScreenshot.Length];
        for (int i = 0; i < listActive.Length; i++)
        {
            GameObject item = ItemHideInScreenshot[i];
            listActive[i] = null != item && item.activeSelf;
            if (listActive[i])
                item.SetActive(false);
        }

        yield return new WaitForEndOfFrame();
        string fileName = "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png";
        ScreenCapture.CaptureScreenshot(Path.Combine(Application.persistentDataPath, fileName));
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_SCREENSHOT);
        // The capture is written at the end of the frame, so the items come back a frame later.
        yield return null;

        for (int i = 0; i < listActive.Length; i++)
        {
            if (listActive[i] && null != ItemHideInScreenshot[i])
                ItemHideInScreenshot[i].SetActive(true);
        }

        if (null != OnAfterScreenshot)
            OnAfterScreenshot.Invoke();
        Destroy(gameObject);
    }
}
