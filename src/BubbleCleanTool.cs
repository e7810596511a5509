/*
 * Erases the bubbles spawned by a set of bubble tools while the player drags this tool. Drag begin
 * plays the particle effect, puts each initialised painter canvas into eraser mode with this
 * tool's pen and scale, and releases the current bubble tool. Each drag step removes bubbles
 * within the clean radius of the drag point and erases paint at that screen point. Drag end closes
 * the strokes and leaves eraser mode. The clean-done event fires at most once per drag, when a
 * step both removed a bubble and left every bubble tool empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BubbleCleanTool : BaseTool
{
	[Space]
	[Header("Bubble Clean Tool")]
	public ParticleSystem _cleanParticle;
	public BubbleTool[] _bubbleTools;
	public RenderTexturePainter[] _painterCanvas;
	public Texture2D _penTexture;
	public float _cleanRadius = 0.2f;
	public float _penScale = 1f;

	[SerializeField]
	protected UnityEvent _onCleanDone = new UnityEvent();

	/// <summary>
	/// Keeps OnCleanDone to one call per drag; cleared at both drag begin and drag end.
	/// </summary>
	bool _isCleanDone = false;

	public UnityEvent OnCleanDone {
		get {
			return _onCleanDone;
		}
	}

	protected override void OnDragToolBegin (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragToolBegin (drag, eventData);

		_isCleanDone = false;
		if (_cleanParticle)
		{
			_cleanParticle.Play ();
		}

		for (int i = 0; i < _painterCanvas.Length; i++)
		{
			var canvas = _painterCanvas [i];
			if (canvas.IsInited)
			{
				// Leaves the canvas's own pen texture in place when none is assigned here.
				canvas._penTexture = null != _penTexture ? _penTexture : canvas._penTexture;
				canvas._brushScale = _penScale;
				canvas.IsEraser = true;
			}
		}

		BubbleTool.DisableCurrentBubbleTool ();

		_onToolStart.Invoke ();
	}

	protected override void OnDragTool (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragTool (drag, eventData);

		bool isTotalEmpty = true;
		bool isBubbleRemoved = false;
		for (int i = 0; i < _bubbleTools.Length; i++)
		{
			var tool = _bubbleTools [i];
			int oldCount = tool.DicBubbleCount;
			// Measures from the drag's trigger point if it has one, otherwise from the dragged
			// object.
			tool.RemoveBubble ((null != _drag._triggerPosition ? _drag._triggerPosition : _drag._dragTarget).position, _cleanRadius);
			if (oldCount > tool.DicBubbleCount)
			{
				isBubbleRemoved = true;
			}
			if (tool.DicBubbleCount > 0)
			{
				isTotalEmpty = false;
			}
		}
		// Because isBubbleRemoved is required, dragging over tools that are already empty never
		// fires the event.
		if (!_isCleanDone && isTotalEmpty && isBubbleRemoved)
		{
			_isCleanDone = true;
			OnCleanDone.Invoke ();
		}

		for (int i = 0; i < _painterCanvas.Length; i++)
		{
			var canvas = _painterCanvas [i];
			if (canvas.IsInited)
			{
				Transform triggerTarget = null != _drag._triggerPosition ? _drag._triggerPosition : _drag._dragTarget;
				canvas.Drawing (Camera.main.WorldToScreenPoint (triggerTarget.position), null, false);
			}
		}
	}

	protected override void OnDragToolEnd (UGUIDrag drag, PointerEventData eventData)
	{
		base.OnDragToolEnd (drag, eventData);

		_isCleanDone = false;

		for (int i = 0; i < _painterCanvas.Length; i++)
		{
			var canvas = _painterCanvas [i];
			if (canvas.IsInited)
			{
				canvas.EndDraw ();
				canvas.IsEraser = false;
			}
		}

		_onToolEnd.Invoke ();
	}

	protected override void OnDragToolTweenOver (UGUIDrag drag)
	{
		base.OnDragToolTweenOver (drag);

		if (_cleanParticle)
		{
			_cleanParticle.Stop ();
		}
	}

    /// <summary>
    /// Resets every canvas, initialised or not, and leaves each in eraser mode.
    /// </summary>
    public void ResetPainter()
    {
        for (int i = 0; i < _painterCanvas.Length; i ++)
        {
            var canvas = _painterCanvas[i];
            canvas.IsEraser = true;
            canvas.ResetCanvas();
        }
    }

	public override void ResetStatus ()
	{
	}

	public override void InitStatus ()
	{
	}
}
