/*
 * Handles a collision-trigger tool touching a messy-beard sprite tagged "MessyBeard". With _isCut
 * true, a visible, active piece whose collider is enabled drops 5 units while turning to 100
 * degrees over 1.2 seconds, and is then hidden and returned to its original pose. With _isCut
 * false, a hidden piece is shown again, faded from transparent to opaque over 0.3 seconds. In both
 * modes the collider is disabled, and TriggerMessy returns true only when it acted.
 */
using UnityEngine;
using DG.Tweening;

public class ToolBeardMessy : MonoBehaviour {

	public bool _isCut = true;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnMessyTrigger(CollisionTriggerTool tool) {
        if (!tool.CurrentCollider)
        {
            return;
        }
        TriggerMessy(tool);
    }

    public bool TriggerMessy(CollisionTriggerTool tool) {
        if (!tool.CurrentCollider)
        {
            return false;
        }

        if (_isCut)
        {
            // Cut mode rejects an inactive object or a hidden renderer before the tag is checked;
            // regrow mode rejects a piece that is both active and visible.
            if (!tool.CurrentCollider.gameObject.activeSelf || !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled)
            {
                return false;
            }
        }
        else
        {
            if (tool.CurrentCollider.gameObject.activeSelf && tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled)
            {
                return false;
            }
        }

        GameObject messy = tool.CurrentCollider.gameObject;
		if (messy.tag != "MessyBeard") {
			return false;
		}

		if (_isCut) {
			//检查是否已被剪掉
			if (!messy.GetComponent<SpriteRenderer>().enabled) {
				return false;
			}

            if (!tool.CurrentCollider.enabled)
            {
                return false;
            }

            // Disabling the collider first stops further hits from starting a second fall while
            // the tween runs.
            tool.CurrentCollider.enabled = false;

            //获取初始坐标以及旋转
            Vector3 pos = messy.transform.localPosition;
			Quaternion rotate = messy.transform.localRotation;

			Sequence tweenSequence = DOTween.Sequence();
            // For example, a piece at local y=2 falls to y=-3 while rotating to z=100; OnComplete
            // then hides it and resets it to y=2 with its saved rotation.
            tweenSequence.Append(messy.transform.DOLocalMoveY(pos.y - 5f, 1.2f).SetEase(Ease.Linear));
            tweenSequence.Join(messy.transform.DOLocalRotate(new Vector3(0, 0, 100), 1.2f, RotateMode.Fast));
            tweenSequence.OnComplete(delegate () {
				messy.GetComponent<SpriteRenderer>().enabled = false;
                messy.transform.localRotation = rotate;
                messy.transform.localPosition = pos;
			});
		} else {
			//检查是否已显示
			if (messy.GetComponent<SpriteRenderer>().enabled) {
				return false;
			}

            // The collider is turned off here as well, so a regrown piece ignores hits until
            // something else enables it again.
            tool.CurrentCollider.enabled = false;

			//重新显示
			SpriteRenderer sr = messy.GetComponent<SpriteRenderer>();
			sr.enabled = true;
			Color color = sr.color;
			// Alpha is forced to 0 so that the fade always starts from transparent; for example,
			// colour (1,1,1,1) becomes (1,1,1,0) and tweens back to (1,1,1,1).
			sr.color = new Color(color.r, color.g, color.b, 0f);

			Sequence tweenSequence = DOTween.Sequence();
			tweenSequence.Append(sr.DOFade(1, 0.3f).SetEase(Ease.Linear));
			tweenSequence.OnComplete(delegate () {
				
			});
		}

        return true;
	}
}
