/*
 * Plays a wax-paper animation over a scribble tool. A paper prefab is cloned beside the tool's
 * default image. A timed sequence then switches which of its four frame images is shown and plays
 * sounds, and finally destroys the clone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToolWaxPaper : MonoBehaviour
{
    public GameObject _prefabPaper;
    public AudioClip _putInAudio;
    public AudioClip _takeOffAudio;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void ShowPaperAnim(ScribbleTool tool)
    {
        var trans = tool._arrayPainter[0].transform;

        var paper = GameObject.Instantiate(_prefabPaper);
        // The clone is parented to the parent of the tool's default image, placed at that image's
        // local position, and given unit scale.
        paper.transform.SetParent(tool._imageDefault.rectTransform.parent);
        paper.transform.localPosition = tool._imageDefault.transform.localPosition;
        paper.transform.localScale = Vector3.one;

        // The prefab must have children named Anim1 to Anim4, each with an Image; a missing one
        // makes this line throw.
        var anim1 = paper.transform.Find("Anim1").GetComponent<Image>();
        var anim2 = paper.transform.Find("Anim2").GetComponent<Image>();
        var anim3 = paper.transform.Find("Anim3").GetComponent<Image>();
        var anim4 = paper.transform.Find("Anim4").GetComponent<Image>();

        if (null != _putInAudio)
            AudioManager.Instance.PlaySoundEffect(_putInAudio);

        anim1.enabled = true;
        anim2.enabled = false;
        anim3.enabled = false;
        anim4.enabled = false;

        // Frames 1, 2 and 3 each show for 0.8 s and frame 4 for 1 s, 3.4 s in all. Take-off sounds
        // play at 0.8, 1.2, 2.0 and 2.4 s, each only if a clip is set.
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.8f);
        seq.AppendCallback(() =>
        {
            if (null != _takeOffAudio)
                AudioManager.Instance.PlaySoundEffect(_takeOffAudio);

            anim1.enabled = false;
            anim2.enabled = true;
            anim3.enabled = false;
            anim4.enabled = false;
        });
        seq.AppendInterval(0.4f);
        seq.AppendCallback(() =>
        {
            if (null != _takeOffAudio)
                AudioManager.Instance.PlaySoundEffect(_takeOffAudio);
        });
        seq.AppendInterval(0.4f);
        seq.AppendCallback(() =>
        {
            anim1.enabled = false;
            anim2.enabled = false;
            anim3.enabled = true;
            anim4.enabled = false;
        });
        seq.AppendInterval(0.4f);
        seq.AppendCallback(() =>
        {
            if (null != _takeOffAudio)
                AudioManager.Instance.PlaySoundEffect(_takeOffAudio);
        });
        seq.AppendInterval(0.4f);
        seq.AppendCallback(() =>
        {
            if (null != _takeOffAudio)
                AudioManager.Instance.PlaySoundEffect(_takeOffAudio);
            
            anim1.enabled = false;
            anim2.enabled = false;
            anim3.enabled = false;
            anim4.enabled = true;
        });
        seq.AppendInterval(1f);

        seq.OnComplete(() =>
        {
            // The clone is destroyed once the last frame has shown for a second.
            DestroyImmediate(paper, true);
        });
    }
}
