/*
 * Handles the scissors on pieces tagged "MessyHair". With _isCut set, a visible piece is cut: it
 * falls, spins, then hides and returns to its place. With _isCut cleared, a hidden piece is shown
 * again with a fade-in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToolHairMessy : MonoBehaviour
{
    public bool _isCut = true;

    void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void OnMessyTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider) return;

        TriggerMessy(tool);
    }
    
    /// <summary>
    /// Returns true only when a piece actually changed state. Every failed check returns false.
    /// </summary>
    public bool TriggerMessy(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider) return false;

        // Cutting needs an active object with its renderer on. Restoring needs the reverse, an
        // inactive object or a disabled renderer.
        if (_isCut)
        {
            if (!tool.CurrentCollider.gameObject.activeSelf || 
                !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled)
                return false;
        }
        else
        {
            if (tool.CurrentCollider.gameObject.activeSelf &&
                tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled)
                return false;
        }

        GameObject messy = tool.CurrentCollider.gameObject;
        if (messy.tag != "MessyHair") return false;

        if (_isCut)
        {
            if (!messy.GetComponent<SpriteRenderer>().enabled) return false;
            if (!tool.CurrentCollider.enabled) return false;

            // The collider is turned off before the animation, so further contacts are rejected by
            // the check above. It is not turned back on afterwards.
            tool.CurrentCollider.enabled = false;

            // Position and rotation are saved and then restored once the piece is hidden, so a
            // later restore shows it in its place.
            Vector3 pos = messy.transform.localPosition;
            Quaternion rotate = messy.transform.localRotation;

            Sequence seq = DOTween.Sequence();
            // Drops 5 units and rotates to z = 100 degrees over 1.2 s, both at once.
            seq.Append(messy.transform.DOLocalMoveY(pos.y - 5f, 1.2f).SetEase(Ease.Linear));
            seq.Join(messy.transform.DOLocalRotate(new Vector3(0, 0, 100), 1.2f));
            seq.OnComplete(() => {
                messy.GetComponent<SpriteRenderer>().enabled = false;

                messy.transform.localRotation = rotate;
                messy.transform.localPosition = pos;
            });
        }
        else
        {
            // An object that is inactive but whose renderer is still on passes the first check yet
            // stops here.
            if (messy.GetComponent<SpriteRenderer>().enabled) return false;
            messy.GetComponent<SpriteRenderer>().enabled = true;

            Sequence seq = DOTween.Sequence();
            // From() makes the fade run from alpha 0 up to the renderer's current alpha over 0.3
            // s.
            seq.Append(messy.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).From().SetEase(Ease.Linear));
            seq.OnComplete(() =>
            {
            });
        }

        return true;
    }
}
