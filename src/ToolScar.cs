/*
 * Shows or hides sprites tagged ScarBeard as the tool touches them, faded in over 0.1 seconds when
 * _isShow is true and switched off at once otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class ToolScar : MonoBehaviour {

    public bool _isShow = true;

	// Use this for initialization
	void Start () {
       
    }
	
	// Update is called once per frame
	void Update () {
       
	}


    public void OnScarTrigger(CollisionTriggerTool tool)
    {
        // Returns early when the tool is touching no collider.
        if (!tool.CurrentCollider)
        {
            return;
        }

        GameObject go = tool.CurrentCollider.gameObject;

        if (go.tag != "ScarBeard")
            return;

        if (_isShow)
        {
            // Skips visible sprites so repeated trigger calls don't restart the fade.
            if (go.GetComponent<SpriteRenderer>().enabled)
                return;

            go.GetComponent<SpriteRenderer>().enabled = true;
            Sequence resultSeq = DOTween.Sequence();
            // From() runs the fade from alpha 0 back up to the sprite's current alpha.
            resultSeq.Append(go.GetComponent<SpriteRenderer>().DOFade(0f, 0.1f).From().SetEase(Ease.Linear));
            resultSeq.OnComplete(delegate 
            {  }
               );

        }
        else
        {
            // Skips sprites that are already hidden.
            if (!go.GetComponent<SpriteRenderer>().enabled)
                return;

            go.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
