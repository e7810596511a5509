/*
 * Reacts to a collision-trigger tool touching a scar. When the current collider is tagged
 * "ScarBeard", a cream sprite is spawned from _prefabCream as the scar's sibling at the scar's
 * local position and scale. It fades out over 2 seconds and is then destroyed. Empty hits and
 * other tags are ignored.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 工具：润肤
/// </summary>
public class ToolAfterShave : MonoBehaviour {

    public GameObject _prefabCream;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnAreaTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
        {
            return;
        }

        GameObject scar = tool.CurrentCollider.gameObject;
        if (scar.tag != "ScarBeard")
        {
            return;
        }

        GameObject cream = Instantiate(_prefabCream);
        // Parenting to the scar's parent puts the cream in the same local space, so copying
        // localPosition and localScale lines it up with the scar.
        cream.transform.SetParent(scar.transform.parent);
        cream.transform.localPosition = scar.transform.localPosition;
        cream.transform.localScale = scar.transform.localScale;

        SpriteRenderer renderer = cream.GetComponent<SpriteRenderer>();

        Sequence tweenSequence = DOTween.Sequence();
        tweenSequence.Append(renderer.DOFade(0f, 2f).SetEase(Ease.Linear));
        tweenSequence.OnComplete(delegate () {
            // Every qualifying hit spawns its own cream, so repeated hits can overlap while
            // earlier creams are still fading.
            DestroyImmediate(cream, true);
        });
    }
}
