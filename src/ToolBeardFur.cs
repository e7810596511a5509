/*
 * Handles a collision-trigger tool touching a fur sprite tagged "FurBeard". With _isCut true, a
 * visible fur whose collider is enabled drops 5 units while turning to 100 degrees over 1.2
 * seconds, and is then hidden and put back in its original pose. With _isCut false, a hidden fur
 * is shown again with a 0.3 second fade-in. TriggerFur returns true only when it started one of
 * these animations.
 */
using UnityEngine;
using DG.Tweening;

public class ToolBeardFur : MonoBehaviour {

    public bool _isCut = true;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnFurTrigger(CollisionTriggerTool tool) {
		if (!tool.CurrentCollider) {
			return;
		}
		TriggerFur(tool);
	}

    public bool TriggerFur(CollisionTriggerTool tool) {
        if (!tool.CurrentCollider)
        {
            return false;
        }

		GameObject fur = tool.CurrentCollider.gameObject;
		if (fur.tag != "FurBeard") {
			return false;
		}

		if (_isCut) {
			//检查是否已被剪掉
			if (!fur.GetComponent<SpriteRenderer>().enabled) {
				return false;
			}

            // The collider is disabled before the tween, so further hits on this fur fail here
            // while it is falling or hidden.
            if (!tool.CurrentCollider.enabled)
            {
                return false;
            }

            tool.CurrentCollider.enabled = false;

            //获取初始坐标以及旋转
            Vector3 pos = fur.transform.localPosition;
			Quaternion rotate = fur.transform.localRotation;

			Sequence tweenSequence = DOTween.Sequence();
            tweenSequence.Append(fur.transform.DOLocalMoveY(pos.y - 5f, 1.2f).SetEase(Ease.Linear));
            tweenSequence.Join(fur.transform.DOLocalRotate(new Vector3(0, 0, 100), 1.2f, RotateMode.Fast));
            tweenSequence.OnComplete(delegate () {
                fur.GetComponent<SpriteRenderer>().enabled = false;
                // The pose is restored after hiding, so a later regrow shows the fur in its
                // original place and rotation.
                fur.transform.localRotation = rotate;
                fur.transform.localPosition = pos;
			});
		} else {
			//检查是否已显示
			if (fur.GetComponent<SpriteRenderer>().enabled) {
				return false;
			}

			//重新显示
			fur.GetComponent<SpriteRenderer>().enabled = true;

			Sequence tweenSequence = DOTween.Sequence();
			// From() makes the fade run from alpha 0 back to the sprite's current alpha over 0.3
			// seconds.
			tweenSequence.Append(fur.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).From().SetEase(Ease.Linear));
			tweenSequence.OnComplete(delegate () {
				
			});
		}

        return true;
	}
}
