/*
 * Drives a face's Spine emotion track as a queue. Update takes the next name from a working list,
 * plays it once on track 0 with its voice line, and a completion callback waits briefly before
 * asking for another. The list is refilled from the active target set (default, happy or
 * eye-move), and InsertSad can push the sad clip to its front. An entry of "1" also shows the eye
 * and lets the pupil follow the held mouse within a small box. InitFace must run first because it
 * finds the eye, the pupil and the skeleton.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using System;

public class ModelEmotion : MonoBehaviour 
{
	public ModelVoice _modelVoice;

	SkeletonAnimation _faceAnim;

	GameObject _eye;
	Transform _pupil;

	string _nextEmotion;
	bool _emotionDone;

	bool _isEyeMoving;
	bool _isHasEyeMove;
	/// <summary>
	/// Rest position of the pupil, captured in InitVars; each eye movement offset is added to this
	/// value.
	/// </summary>
	Vector3 _markPupilPos = Vector3.zero;
	/// <summary>
	/// Largest offset, in local units, that the pupil may move from its rest position on each axis.
	/// </summary>
	float _limitPupilHorizontal = 0.1f;
	float _limitPupilVertical = 0.1f;

	private const string NAME_SAD = "tongku";
	private bool _isPlayingSad;
	private bool _isShowingSad = false;

	/// <summary>
	/// Each string is played as an animation name on the face skeleton; "1" is played too, and
	/// PlayNextAnim also turns on eye following for it.
	/// </summary>
	string[] _emotionDefaultStrings = new string[] {"zhayan", "tp", "zhayan", "xiangxiakan"};
	string[] _emotionHappyStrings = new string[] {"1", "1", "1", "1", "1", "1", "daxiao"};
	string[] _emotionEyeMoveStrings = new string[] {"1", "1", "1", "1", "1", "1", "zhayan", "zhayan", "xiangxiakan"};

	List<string> _targetEmotionStrings = new List<string>();
	List<string> _listEmotionName = new List<string>();

    void Start()
    {
		
    }

	void Update(){
		// Once a delayed completion sets the flag, that frame is spent only dequeuing the next
		// name; the clip is played on a later frame.
		if(_emotionDone){ 
			_emotionDone = false;
			NextAnim();
			return;
		}

		// Starting a new clip ends the frame, unless that clip is the "1" entry, in which case eye
		// following also runs in the same frame.
		if(PlayNextAnim() && !_isEyeMoving){ return; }

		// Eye move
		if(_isEyeMoving){ 
			// Get position on tap
			if(Input.GetMouseButton(0)) 
            {
				Vector3 currMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Example: a world x of 3 gives 0.06, which is inside the 0.1 limit; a world x of
				// 10 gives 0.2, which is clamped to 0.1.
				float horizontalMove = currMousePos.x / 50;    // Convert pixgure => unit
				float verticalMove = currMousePos.y / 50;


				// Limit move
				if(horizontalMove < -_limitPupilHorizontal){
					horizontalMove = -_limitPupilHorizontal;
				}
				if(horizontalMove > _limitPupilHorizontal){
					horizontalMove = _limitPupilHorizontal;
				}

				if(verticalMove < -_limitPupilVertical){
					verticalMove = -_limitPupilVertical;
				}
				if(verticalMove > _limitPupilVertical){
					verticalMove = _limitPupilVertical;
				}

				// change eye position
				_pupil.transform.localPosition = _markPupilPos + new Vector3(horizontalMove, verticalMove, 0);
			}
		}
	}


    public void InitFace(GameObject model)
    {
		_eye = model.transform.Find("Eye").gameObject;
		_pupil = _eye.transform.Find("Pupil");
        _faceAnim = model.transform.Find("Emotion").GetComponent<SkeletonAnimation>();
      
		InitVars();
    }

	void InitVars(){
		_isEyeMoving = false;
		_emotionDone = false;
		_isHasEyeMove = false;

		_isPlayingSad = false;
		_isShowingSad = false;

		_markPupilPos = _pupil.transform.localPosition;
		SetTargetEmotionStrings(_emotionDefaultStrings);
		// needReset false leaves the track untouched here; the Complete handler is added again
		// each time InitFace runs.
		SetEmotionCallbackEnabled(true, false);

		_eye.SetActive(false);
	}

	/// <summary>
	/// Start next emotion
	/// </summary>
	bool PlayNextAnim(){
		// Returns false when nothing is queued; otherwise plays the queued name once on track 0,
		// plays its voice, clears the slot and returns true.
		if(_nextEmotion == null || string.IsNullOrEmpty(_nextEmotion)){ return false; }

		if("1" == _nextEmotion){
			_eye.SetActive(true);
			_isEyeMoving = true;
		}else{
			_eye.SetActive(false);
			_isEyeMoving = false;
		}

		// Check is sad animation
		if(_nextEmotion == NAME_SAD){
			_isPlayingSad = true;
		}

		_faceAnim.state.SetAnimation(0, _nextEmotion, false);
		_modelVoice.PlayVo(_nextEmotion);

		_nextEmotion = null;

		return true;
	}

	public void StartEmotion()
	{
		// Target daxiao
		_nextEmotion = "daxiao";
	}

	void CallbackEmotionComplete(Spine.TrackEntry trackEntry)
    {
		// When _isHasEyeMove is set, the gap before the next clip is 0.1 s instead of 1.3 s.
		float delay = 1.3f;
		if(_isHasEyeMove){
			delay = 0.1f;
		}

		Sequence mySequence = DOTween.Sequence();
		mySequence.PrependInterval(delay);
		mySequence.AppendCallback(delegate {
			// Update sees this flag on its next frame and dequeues the next name.
			_emotionDone = true;

			// Auto hide SAD animation
			if(_isPlayingSad){
				// Finishing any clip while a sad clip is marked as playing clears both sad flags,
				// so InsertSad can queue the sad clip again.
				_isPlayingSad = false;
				_isShowingSad = false;
			}
		});
	}

	void SetEmotionCallbackEnabled(bool isEnabled, bool needReset = true){
		if(needReset){
			_faceAnim.state.SetEmptyAnimation(0, 0);
		}

		// Set MovementEventCallFunc
		if(isEnabled){
            _faceAnim.state.Complete += CallbackEmotionComplete;
        }else{
            _faceAnim.state.Complete -= CallbackEmotionComplete;
        }
	}


	void SetTargetEmotionStrings(string[] names){
		// Replaces the target set and at once refills the working list from it, which drops
		// anything still queued.
		_targetEmotionStrings.Clear();
		for (int i = 0; i < names.Length; i++)
		{
			_targetEmotionStrings.Add(names[i]);
		}

		// A sad clip still queued goes with the old queue, so InsertSad may queue it again.
		if(_listEmotionName.Contains(NAME_SAD)){ _isShowingSad = false; }
		RefreshListEmotionName();
	}

	void RefreshListEmotionName(){
		_listEmotionName.Clear();
		foreach (var item in _targetEmotionStrings)
		{
			_listEmotionName.Add(item);
		}
	}

	void NextAnim(){
		// A name that is already waiting to play is not replaced.
		if(_nextEmotion != null){ return; }

		if(_listEmotionName.Count == 0){
			RefreshListEmotionName();
		}


		int currIndex = 0;
		// Always takes the front entry, so a set plays in its written order and then repeats; an
		// inserted sad clip goes first.
		string nextEmotion = _listEmotionName[currIndex];
		_listEmotionName.RemoveAt(currIndex);

		_nextEmotion = nextEmotion;
	}

	public void SetShowDefault(bool isShow){
		// SetShowDefault(true) clears _isHasEyeMove; SetShowHappy and SetShowEyeMove call it with
		// true when they are switched off.
		_isHasEyeMove = !isShow;
		SetTargetEmotionStrings(_emotionDefaultStrings);
	}
	public void SetShowHappy(bool isShow){
		_isHasEyeMove = isShow;

		if(!isShow){
			SetShowDefault(true);
			return;
		}

		SetTargetEmotionStrings(_emotionHappyStrings);
	}

	public void SetShowEyeMove(bool isShow){
		_isHasEyeMove = isShow;

		if(!isShow){
			SetShowDefault(true);
			return;
		}

		SetTargetEmotionStrings(_emotionEyeMoveStrings);
	}

	public void InsertSad(){
		// Only insert one time
		if(_isShowingSad){ return; }
		_isShowingSad = true;

		// Puts the sad clip at the front of the list, so it is the next name NextAnim takes.
		_listEmotionName.Insert(0, NAME_SAD);
	}
}
