/*
 * Covers a visible "ScarBeard" sprite with a band-aid when the dragged tool's image is still
 * shown. It hides that image and the sprite, spawns the band-aid and plays the put-in sound. After
 * 2s it plays the take-off sound and swaps the Normal child sprite for Flip, or fades the root
 * sprite when those children are missing. At 3s it destroys the band-aid.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ToolFixScar : MonoBehaviour
{
    public GameObject _prefabBandAid;

    public AudioClip _putInAudio;

    public AudioClip _takeOffAudio;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnScarTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
        {
            return;
        }

        GameObject target = tool.CurrentCollider.gameObject;

        if (target.tag != "ScarBeard")
        {
            return;
        }

        if (!target.GetComponent<SpriteRenderer>().enabled)
        {
            return;
        }

        // A hidden drag image means this band-aid was already used.
        if (!tool.GetComponent<UGUIDrag>()._dragTarget.GetComponent<Image>().enabled)
        {
            return;
        }

        tool.GetComponent<UGUIDrag>()._dragTarget.GetComponent<Image>().enabled = false;

        tool.IsSkipEndDragSoundOnce = true;

        target.GetComponent<SpriteRenderer>().enabled = false;

        GameObject bandAid = Instantiate(_prefabBandAid);
        // Saved because SetParent keeps world scale and would alter localScale; restored below.
        Vector3 scale = bandAid.transform.localScale;
        bandAid.transform.SetParent(target.transform.parent);
        bandAid.transform.localPosition = target.transform.localPosition;
        bandAid.transform.localScale = scale;

        Transform trans_Normal = bandAid.transform.Find("Normal");
        Transform trans_Flip = bandAid.transform.Find("Flip");
        SpriteRenderer sr_Normal = null;
        SpriteRenderer sr_Flip = null;
        // Both children are needed; otherwise the root sprite fades out later instead.
        if (null != trans_Normal && null != trans_Flip)
        {
            sr_Normal = bandAid.transform.Find("Normal").GetComponent<SpriteRenderer>();
            sr_Flip = bandAid.transform.Find("Flip").GetComponent<SpriteRenderer>();
            sr_Normal.enabled = true;
            sr_Flip.enabled = false;
        }
        if (null != _putInAudio)
        {
            AudioManager.Instance.PlaySoundEffect(_putInAudio);
        }
        DOTween.Sequence()
            .AppendInterval(2f)
            .AppendCallback(() =>
            {
                if (null != _takeOffAudio)
                {
                    AudioManager.Instance.PlaySoundEffect(_takeOffAudio);
                }
                if (null != sr_Normal && null != sr_Flip)
                {
                    sr_Normal.enabled = false;
                    sr_Flip.enabled = true;
                }
                else
                {
                    // The 0.8s fade ends before the destroy one second later.
                    bandAid.GetComponent<SpriteRenderer>().DOFade(0.0f, 0.8f);
                }
            })
            .AppendInterval(1f)
            .OnComplete(() =>
            {
                DestroyImmediate(bandAid, true);
            });
    }
}
