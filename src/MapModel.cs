using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapModel : MonoBehaviour {

	public Spine.Unity.SkeletonAnimation _model;
	
	private int _normalAnimTotal;
	private int _normalAnimCount;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StartAnim()
	{
		StartCoroutine (ShowAnim ());
	}

	IEnumerator ShowAnim()
	{
		// A random delay of 0 to 1.9 s staggers the models so they do not start in sync.
		yield return new WaitForSeconds (Random.Range (0.0f, 1.9f));
		_model.state.SetAnimation (0, "animation", true);
	}
	
	private void InitAnim()
	{
		// The integer Range excludes its maximum, so the total is 2 to 5.
		_normalAnimTotal = Random.Range (2, 6);
		// NextAnim sets a non-looping animation, so Complete keeps firing and the chain continues.
		_model.state.Complete += delegate(Spine.TrackEntry trackEntry) {
			// Parameter: Current track data you have set to loop / run once
			NextAnim ();
		};
	}
	
	private void NextAnim()
	{
		_normalAnimCount ++;
		string animName = "animation";
		// For example, with a total of 3, "animation" plays twice and then "animation2" plays
		// once.
		if (_normalAnimCount == _normalAnimTotal) {
			animName = "animation2";
			_normalAnimCount = 0;
			_normalAnimTotal = Random.Range(2, 6);
		}
		_model.state.SetAnimation (0, animName, false);
	}
}
