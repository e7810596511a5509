/*
 * Title and detail read and write the two Text fields directly, so both must be assigned before
 * either property is used; the buttons are wired in Start, and each click plays its sound before
 * the box goes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// A confirm box: OK calls Callback and closes, Cancel only closes.
/// </summary>
public class TipBoxHandler : MonoBehaviour
{
    public Text _title;
    public Text _detail;
    public Button _btnOk;
    public Button _btnCancel;

    public string TitleText
    {
        get { return _title.text; }
        set { _title.text = value; }
    }

    public string DetailText
    {
        get { return _detail.text; }
        set { _detail.text = value; }
    }

    public Action Callback { get; set; }

    void Start()
    {
        _btnOk.onClick.AddListener(OkOnClick);
        _btnCancel.onClick.AddListener(CancelOnClick);
    }

    private void OkOnClick()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_BUTTON_CLICK);
        // Callback runs before Destroy, which only takes effect at the end of the frame, so the
        // callback can still read this box.
        if (null != Callback)
            Callback();
        Destroy(gameObject);
    }

    private void CancelOnClick()
    {
        AudioManager.Instance.PlaySoundEffect(ResPath.SFX_CLOSE);
        Destroy(gameObject);
    }
}
