/*
 * Handles the scraper on pieces tagged "SideHair". A visible piece drops 5 units over 1.2 s, then
 * is hidden and put back at its saved position and rotation.
 */
using UnityEngine;
using DG.Tweening;

public class ToolHairSide : MonoBehaviour
{
    void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void OnHairSideTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider) return;

        if (!tool.CurrentCollider.gameObject.activeSelf || !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled) return;

        GameObject sideHair = tool.CurrentCollider.gameObject;
        if (sideHair.tag != "SideHair") return;

        // An already-scraped piece has its collider off and stops here. Turning it off at once
        // blocks repeat hits during the fall.
        if (!tool.CurrentCollider.enabled) return;

        tool.CurrentCollider.enabled = false;

        Vector3 pos = sideHair.transform.localPosition;
        Quaternion rotate = sideHair.transform.localRotation;

        Sequence seq = DOTween.Sequence();
        seq.Append(sideHair.transform.DOLocalMoveY(pos.y - 5f, 1.2f).SetEase(Ease.Linear));
        seq.OnComplete(() => {
            sideHair.GetComponent<SpriteRenderer>().enabled = false;

            sideHair.transform.localRotation = rotate;
            sideHair.transform.localPosition = pos;
        });
    }
}
