/*
 * Sets this object's scale to the reference canvas scale times 100, once at Start, also in edit
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Native2DLayerScaler : MonoBehaviour {
	
	public CanvasScaler _referenceCanvas;

	void Start () {
		if(_referenceCanvas)
		{
			transform.localScale = _referenceCanvas.transform.localScale*100;
		}
	}
}
