/*
 * Places bubble objects on a fixed grid of check points while the player drags over an area, and
 * removes them on request. Bubbles are keyed by their check point's "x-y" string, so each point
 * holds at most one bubble. Selection goes through the shared BaseTool._currentTool: clicking a
 * tool that has a hand image shows the hand and makes that tool current, a second click releases
 * it, and the static DisableCurrentBubbleTool hides whichever bubble tool is current. Update acts
 * only for the current tool, and after the mouse moves more than 10 pixels from the press it adds
 * bubbles each frame. Start must run before AddBubble or RemoveBubble, because it loads the points
 * and creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BubbleTool : BaseTool {
	
	[Space]
	[Header("Bubble Tool Setting")]
	public ScribbleCheckData _checkData;
	/// <summary>
	/// Check points in the bubble container's local space, taken by reference from _checkData.
	/// </summary>
	private List<Vector2> _listBubbleAreaPoint;

	public Image _hand;

	public Transform _bubblePrefab;
	public Transform _bubbleContainer;
	/// <summary>
	/// Maps a check point's "x-y" key to the bubble placed there; BubbleCleanTool reads its size
	/// through DicBubbleCount.
	/// </summary>
	private Dictionary<string, Transform> _dicBubble;
	/// <summary>
	/// The hand's starting local position, restored each time the tool is selected.
	/// </summary>
	private Vector3 _cacheHandPos;

	[Header("Particle Effect")]
	public ParticleSystem _particleDragging;

	[Header("Random Offset / Scale")]
	public float _randomOffset = 0.25f;
	public float _randomScale = 0.5f;
	
	[Header("Sound Effect")]
    public AudioClip _soundAddBubble;
    public AudioClip _soundRemoveBubble;
    
    public string _soundPathAddBubble;
    public string _soundPathRemoveBubble;
    
    /// <summary>
    /// Set once the pointer has travelled past the 10-pixel threshold during a press, and cleared
    /// on release.
    /// </summary>
    private bool _isMouseMoved = false;
    private Vector3 _mousePressPos;

    public int DicBubbleCount{
		get{
			return _dicBubble.Count;
		}
	}

	protected override void Start()
	{
		base.Start ();

		if (null != _hand)
            _cacheHandPos = _hand.transform.localPosition;

		RefreshCheckData ();

		_dicBubble = new Dictionary<string, Transform> ();
	}

	public void RefreshCheckData()
	{
		_listBubbleAreaPoint = _checkData._listCheckPoint;
	}

	protected override void OnClickTool()
	{
		base.OnClickTool ();
		if (null == _hand)
			return;

		if (this != BaseTool._currentTool) 
		{
			DisableCurrentBubbleTool ();
			PlayRotateAnim ();
			BaseTool._currentTool = this;
			_hand.gameObject.SetActive (true);
			_hand.transform.SetAsLastSibling ();
			_hand.DOKill ();
			_hand.transform.localPosition = _cacheHandPos;
			// Starts the hand fully transparent so the 0.5 s fade-in begins from zero.
			_hand.color = new Color (1f, 1f, 1f, 0f);
			_hand.DOFade(1f, 0.5f);
			if (null != _spritePickup)
			{
				_imageDefault.sprite = _spritePickup;
			}
		}
		else
		{
			DisableCurrentBubbleTool ();
		}
	}

	protected override void OnDragToolBegin (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragToolBegin (drag, eventData);

		if (_particleDragging)
		{
			_particleDragging.Play ();
		}

		// A tool with a hand is selected by clicking, so only a handless tool becomes current by
		// being dragged.
		if (null != _hand)
			return;
		BaseTool._currentTool = this;
	}

	protected override void OnDragTool (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragTool (drag, eventData);

		if (null != _hand)
			return;
	}

	protected override void OnDragToolEnd (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragToolEnd (drag, eventData);

		if (_particleDragging)
		{
			_particleDragging.Stop ();
		}
	}

	/// <summary>
	/// Does nothing unless the current tool is a BubbleTool. The selection is cleared at once, but
	/// the hand is deactivated only when its fade-out completes.
	/// </summary>
	public static void DisableCurrentBubbleTool()
	{
		if (null != BaseTool._currentTool) 
		{
			if (BaseTool._currentTool is BubbleTool)
			{
				BaseTool._currentTool.ResetAnim ();
				var tool = BaseTool._currentTool as BubbleTool;
				tool._hand.DOKill ();
				tool._hand.DOFade (0f, 0.5f).OnComplete (() => {
					tool._hand.gameObject.SetActive (false);
				});
				BaseTool._currentTool = null;
				if (null != tool._spritePickup)
				{
					tool._imageDefault.sprite = tool._spriteDefault;
				}
			}
		}
	}

	public override void ResetStatus ()
	{
		ResetAnim ();

		if (!string.IsNullOrEmpty (_soundPathDragging))
		{
			AudioManager.Instance.StopMusicByPath (_soundPathDragging);
		}
		if (_soundDragging && !string.IsNullOrEmpty (_draggingSoundId))
		{
			AudioManager.Instance.StopMusicByGUID (_draggingSoundId);
		}
		_imageDefault.sprite = _spriteDefault;

		// Unless the status is kept, every bubble under the container shrinks away and the
		// dictionary is emptied.
		if (!_isKeepStatus) {
			for (int i = 0; i < _bubbleContainer.childCount; i++) {
				RemoveBubbleAnim (_bubbleContainer.GetChild (i));
			}
			_hand.DOKill ();
			_hand.DOFade (0f, 0.5f).OnComplete (() => {
				_hand.gameObject.SetActive (false);
			});
			if (null != BaseTool._currentTool && BaseTool._currentTool is BubbleTool) {
				BaseTool._currentTool = null;
			}

			ClearBubbleData ();
		}
	}

	public override void InitStatus ()
	{
	}

	public void AddBubble(Vector3 worldPos)
	{
		Vector2 localPos = _bubbleContainer.InverseTransformPoint (worldPos);
		for (var k = 0; k < _listBubbleAreaPoint.Count; k++) 
		{
			Vector2 check = _listBubbleAreaPoint [k];
			string key = check.x + "-" + check.y;

            // The reach is the grid's x size times 0.01; for example, a grid size of 50 gives a
            // radius of 0.5 local units.
            if (!_dicBubble.ContainsKey(key) && Vector2.Distance(localPos, check) < _checkData._gridSize.x * 0.01f)
            {
				Transform bubble = Instantiate (_bubblePrefab);
				bubble.parent = _bubbleContainer;
                bubble.localScale = Vector3.zero;
				float posX = check.x + Random.Range (-_randomOffset, _randomOffset);
				float posY = check.y + Random.Range (-_randomOffset, _randomOffset);
				// z grows with the child count, so each new bubble sits at a different depth; with
				// 3 children, z is 0.03.
				bubble.localPosition = new Vector3 (posX, posY, _bubbleContainer.childCount*0.01f);
				// The target scale is the prefab's x scale plus a random amount within
				// ±_randomScale; with 1 and 0.5 it falls between 0.5 and 1.5.
				bubble.DOScale (_bubblePrefab.localScale.x + Random.Range (-_randomScale, _randomScale), 0.3f);
				_dicBubble [key] = bubble;

                if (_soundAddBubble)
                {
                    AudioManager.Instance.PlaySoundEffect(_soundAddBubble, 1f, 0f);
                }
                else if (!string.IsNullOrEmpty(_soundPathAddBubble))
                {
                    AudioManager.Instance.PlaySoundEffect(_soundPathAddBubble, 1f, 0f);
                }
			}
		}
	}

	public void RemoveBubble(Vector3 worldPos, float radius)
	{
		Vector2 localPos = _bubbleContainer.InverseTransformPoint (worldPos);
		for (var k = 0; k < _listBubbleAreaPoint.Count; k++) 
		{
			Vector2 check = _listBubbleAreaPoint [k];
			string key = check.x + "-" + check.y;

			// Removes every bubble whose point lies within the radius, not only the nearest one.
			if (_dicBubble.ContainsKey (key) && Vector2.Distance (localPos, check) < radius)
			{
				var bubble = _dicBubble [key];
				RemoveBubbleAnim (bubble);
				// The entry is dropped at once, so the count falls before the shrink animation
				// destroys the object.
				_dicBubble.Remove (key);
			}
		}
	}

	public bool HasBubble()
	{
		return _dicBubble.Count > 0;
	}

	private void RemoveBubbleAnim(Transform bubble)
	{
        if (_soundRemoveBubble)
        {
            AudioManager.Instance.PlaySoundEffect(_soundRemoveBubble, 1f, 0f);
        }
        else if (!string.IsNullOrEmpty(_soundPathRemoveBubble))
        {
            AudioManager.Instance.PlaySoundEffect(_soundPathRemoveBubble, 1f, 0f);
        }
		bubble.DOScale (0f, 0.25f).OnComplete (() => {
			Destroy(bubble.gameObject);
		});
	}

	/// <summary>
	/// Clears only the bookkeeping; bubble objects stay in the scene unless they are removed
	/// separately.
	/// </summary>
	public void ClearBubbleData()
	{
		_dicBubble.Clear ();
	}

	private void Update()
	{
		if (BaseTool._currentTool != this)
			return;
		
		if (Input.GetMouseButtonDown (0))
		{
			if (null == _hand)
			{
				BaseTool._currentTool = this;
			}
			
			// Records the press position only when no drag is already under way.
			if(!_isMouseMoved)
				_mousePressPos = Input.mousePosition;

			_onToolStart.Invoke ();
			
			if(_soundStartDrag)
	        {
	            AudioManager.Instance.PlaySoundEffect(_soundStartDrag, 1f, 0f);
	        }
	        else if (!string.IsNullOrEmpty(_soundPathStartDrag))
	        {
	            AudioManager.Instance.PlaySoundEffect(_soundPathStartDrag, 1f, 0f);
	        }
		}

		if (Input.GetMouseButton (0)) 
		{
			if (!_isMouseMoved && Vector3.Distance(Input.mousePosition, _mousePressPos) > 10f)
			{
				_isMouseMoved = true;
			}
			
			if (_isMouseMoved)
			{
				Vector2 localPos;
				// With a hand, the hand follows the mouse within its parent rect, and bubbles are
				// added only while the hand is the last sibling.
				if (_hand && RectTransformUtility.ScreenPointToLocalPointInRectangle (_hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out localPos)) {
					if (_hand.transform.GetSiblingIndex () == _hand.transform.parent.childCount - 1) {
						_hand.rectTransform.anchoredPosition = localPos;
						AddBubble (_hand.transform.position);
					}
				} else {
					Vector3 worldPos;
					// Without a hand, bubbles follow the drag's trigger point; otherwise the mouse
					// position is converted to world space.
					if (null == _hand && null != _drag) {
						Transform triggerTarget = null != _drag._triggerPosition ? _drag._triggerPosition : _drag._dragTarget;
						worldPos = triggerTarget.position;
					} else {
						worldPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					}
					AddBubble (worldPos);
				}
			}
		}

		// Only a release after movement ends the tool and clears the selection, so a plain click
		// keeps the tool current.
		if (Input.GetMouseButtonUp (0) && _isMouseMoved)
		{
			_isMouseMoved = false;
			_onToolEnd.Invoke ();
			BaseTool._currentTool = null;
		}
	}

}
