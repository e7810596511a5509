/*
 * Reacts to a tool's current collider on leg-mess objects. In cut mode, a visible MessyLeg object
 * has its collider switched off, drops 5 units while rotating to 100 degrees over 1.2 s, then is
 * hidden and put back. Otherwise, a hidden one is shown with a fade-in. TriggerMessy returns
 * whether anything happened; OnMessyTrigger discards that result.
 */
using UnityEngine;
using DG.Tweening;

public class ToolLegMessy : MonoBehaviour
{
    public bool _isCut = true;

    private void Start()
    {
    }

    private void Update()
    {     
    }

    public void OnMessyTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
            return;

        TriggerMessy(tool);
    }

    public bool TriggerMessy(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
            return false;

        if (_isCut)
        {
            // Cut mode needs the object active and its sprite shown, and the other mode needs the
            // opposite, so each object is handled only in the matching state.
            if (!tool.CurrentCollider.gameObject.activeSelf || !tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled)
                return false;
        }
        else
        {
            if (tool.CurrentCollider.gameObject.activeSelf && tool.CurrentCollider.GetComponent<SpriteRenderer>().enabled)
                return false;
        }

        var messy = tool.CurrentCollider.gameObject;
        // Only objects tagged MessyLeg are handled.
        if (messy.tag != "MessyLeg")
            return false;

        if (_isCut)
        {
            // A disabled collider marks an object that is already falling, so a second hit during
            // the animation returns false.
            if (!tool.CurrentCollider.enabled)
                return false;
            
            tool.CurrentCollider.enabled = false;

            var pos = messy.transform.localPosition;
            var rotate = messy.transform.localRotation;

            var seq = DOTween.Sequence();
            seq.Append(messy.transform.DOLocalMoveY(pos.y - 5, 1.2f).SetEase(Ease.Linear));
            seq.Join(messy.transform.DOLocalRotate(new Vector3(0, 0, 100), 1.2f, RotateMode.Fast));
            seq.OnComplete(() =>
            {
                messy.GetComponent<SpriteRenderer>().enabled = false;

                // Restoring the saved pose leaves the hidden object in place, ready to be shown
                // again.
                messy.transform.localRotation = rotate;
                messy.transform.localPosition = pos;
            });
        }
        else
        {
            messy.GetComponent<SpriteRenderer>().enabled = true;

            var seq = DOTween.Sequence();
            // From() fades the sprite from alpha 0 up to its current alpha over 0.3 s.
            seq.Append(messy.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).From().SetEase(Ease.Linear));
            seq.OnComplete(() =>
            {
            });
        }

        return true;
    }
}
