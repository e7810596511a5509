/*
 * Builds three copies of the current role's map model, one under each of the beard, hair and leg
 * anchors, then starts their animations and swings their signs in a staggered order. Start loads
 * the prefab whose name comes from the role index, then clones and places each copy. It hands all
 * three copies to the ShowAnim coroutine, which calls StartAnim on one model and AnimSign on one
 * sign at each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class MapViewController : MonoBehaviour 
{
    public Transform _beardModel;
    public Transform _hairModel;
    public Transform _legModel;
	public Transform _signBeard;
	public Transform _signHair;
	public Transform _signLeg;

    void Start()
    {
        // The resource name is "MapModel" followed by the role index as text; if no prefab has
        // that name, Resources.Load gives null here.
        string modelName = string.Format("MapModel{0}", GameManager.Instance.RoleIndex.ToString());
		MapModel prefabMapModel = Resources.Load<MapModel>(modelName);

        MapModel cloneModelBeard = Instantiate(prefabMapModel);
        // Each clone is reparented and then its local transform is reset, so it sits exactly on
        // its anchor at unit scale.
        cloneModelBeard.transform.SetParent(_beardModel);
        cloneModelBeard.transform.localPosition = Vector3.zero;
        cloneModelBeard.transform.localRotation = Quaternion.Euler(Vector3.zero);
        cloneModelBeard.transform.localScale = Vector3.one;

        MapModel cloneModelHair = Instantiate(prefabMapModel);
        cloneModelHair.transform.SetParent(_hairModel);
        cloneModelHair.transform.localPosition = Vector3.zero;
        cloneModelHair.transform.localRotation = Quaternion.Euler(Vector3.zero);
        cloneModelHair.transform.localScale = Vector3.one;

        MapModel cloneModelLeg = Instantiate(prefabMapModel);
        cloneModelLeg.transform.SetParent(_legModel);
        cloneModelLeg.transform.localPosition = Vector3.zero;
        cloneModelLeg.transform.localRotation = Quaternion.Euler(Vector3.zero);
        cloneModelLeg.transform.localScale = Vector3.one;

		StartCoroutine(ShowAnim(cloneModelBeard, cloneModelHair, cloneModelLeg));
    }

    void Update()
    {
        
    }

	void AnimSign(Transform sign){
		// The sign first turns to -25 degrees over one second. Only then does the looping part
		// begin: it swings to +25 while growing to 1.2 scale, then yoyos back without end (-1
		// loops).
		sign.DOLocalRotate(new Vector3(0, 0, -25), 1f, RotateMode.Fast).OnComplete(()=>{
			float timeAnim = 1.1f;
			Sequence seq = DOTween.Sequence();
			seq.Append(sign.DOLocalRotate(new Vector3(0, 0, 25), timeAnim, RotateMode.Fast));
			seq.Join(sign.DOScale(new Vector3(1.2f, 1.2f, 1f), timeAnim));
			seq.SetLoops(-1, LoopType.Yoyo); // Ping-pong
		});
	}

	IEnumerator ShowAnim(MapModel beardModel, MapModel hairModel, MapModel legModel)
	{
		// A zero-second wait still puts the first step off to a later frame.
		yield return new WaitForSeconds(0);

		hairModel.StartAnim();
		AnimSign(_signBeard);

		// Timing: the hair model and beard sign start at once, the beard model and hair sign after
		// 1 s, and the leg model and leg sign 0.5 s after that (1.5 s in total).
		yield return new WaitForSeconds(1f);

		beardModel.StartAnim();
		AnimSign(_signHair);

		yield return new WaitForSeconds(0.5f);

		legModel.StartAnim();
		AnimSign(_signLeg);
	}
}
