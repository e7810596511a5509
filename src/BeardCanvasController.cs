/*
 * Drives the tool-bench UI: a paged notebook of tools controlled through a PageViewController, a
 * second PageView of top buttons moved to the same page index, and a think-tip bubble faded in and
 * out with DOTween. InitPageView must run before any paging so that page changes reach
 * OnToolPageChanged. That handler resets the tools on the page remembered in _pageIndex,
 * initialises the tools on the new current page, and then records the new index. ChangePage moves
 * both page views together, with animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 胡子guild相机控制类
/// </summary>
public class BeardCanvasController : MonoBehaviour
{    
	[Header("Tool Bench")]
	public PageViewController _pageViewController;
	public RectTransform _pageView;
	public RectTransform _pageContent;
	public RectTransform _pageViewBlockLayer;

	[Header("Top Button")]
	public PageView _btnPageView;

    public GameObject _benchBg;
    public GameObject _tipAction;

	public Image _thinkTipBg;
    public Image _thinkTipBubble;
    public BubbleTool _bubbleTool;

    /// <summary>
    /// Page shown before the latest change. It starts at 0, matching the GotoPage(0) calls in
    /// InitPageViewContent, so the first reset targets child 0 of _pageContent.
    /// </summary>
    private int _pageIndex;

    /// <summary>
    /// 初始化记事本翻页功能
    /// </summary>
    public void InitPageView()
    {
        _pageViewController.OnPageChange.AddListener(OnToolPageChanged);
	}

    /// <summary>
    /// 初始化记事本的页面内容
    /// </summary>
    public void InitPageViewContent() {
		_pageViewController.Init();
		_pageViewController.GetComponent<PageView>().GotoPage(0, false);

        _pageViewBlockLayer.gameObject.SetActive(false);
        _btnPageView.GetComponent<PageViewController>().Init();
		_btnPageView.GotoPage(0, false);
    }
	
    /// <summary>
    /// 显示记事本的动画效果
    /// </summary>
    public void ShowToolAnim() {
        // The block layer stays up for the 0.1 second delay plus the 1 second slide, and is hidden
        // only in OnComplete, so the bench cannot be used mid-animation.
        _pageViewBlockLayer.gameObject.SetActive(true);
        _pageView.DOAnchorPosX(0f, 1f, false).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
			_pageViewBlockLayer.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 翻页监听事件
    /// </summary>
    public void OnToolPageChanged() {
        // Order matters: ResetToolsStatus reads _pageIndex, which still holds the old page at this
        // point, so the index is only updated at the end.
        ResetToolsStatus();
        InitToolsStatus();
		// Only pages 1 and 2 toggle the bench background and the tip; page 0 and any other page
		// leave them as they were.
		switch (_pageViewController.PageView.CurrentPage) {
            case 1:
                _benchBg.SetActive(true);
                _tipAction.SetActive(true);
                break;
            case 2:
                _benchBg.SetActive(false);
                _tipAction.SetActive(false);
                break;
        }
        
        _pageIndex = _pageViewController.PageView.CurrentPage;
    }

    /// <summary>
    /// 初始化当前页
    /// </summary>
    public void InitToolsStatus()
    {
        // Child N of _pageContent is treated as page N, so the children must be ordered like the
        // pages; GetChild throws if the index is out of range.
        BaseTool[] toolList = _pageContent.GetChild(_pageViewController.PageView.CurrentPage).GetComponentsInChildren<BaseTool>();
        for (int i = 0; i < toolList.Length; i++)
        {
            toolList[i].InitStatus();
        }
    }

    /// <summary>
    /// 重置翻页前页面状态
    /// </summary>
    public void ResetToolsStatus() {
		BaseTool[] toolList = _pageContent.GetChild(_pageIndex).GetComponentsInChildren<BaseTool>();
		for (int i = 0; i < toolList.Length; i++) {
			toolList[i].ResetStatus();
		}
	}

    /// <summary>
    /// 直接切换到指定页
    /// </summary>
    public void ChangePage(int index) {
		_pageView.GetComponent<PageView>().GotoPage(index, true);
		_btnPageView.GotoPage(index, true);
	}

    /// <summary>
    /// 显示隐藏思考气泡提示
    /// </summary>
    private void ShowThinkTip(bool isShow, Image target)
    {
        // Running fades are killed first, so an earlier hide cannot disable the image after a new
        // show has started.
        target.DOKill(false);

        if (isShow)
        {
            target.enabled = true;
            target.DOFade(1, 0.5f);
        }
        else
        {
            target.DOFade(0, 0.5f).OnComplete(() => { target.enabled = false; });
        }
    }

    /// <summary>
    /// 显示隐藏思考气泡提示
    /// </summary>
    public void ShowBubbleTip(bool isShow)
    {
        // A show request is dropped while a bubble exists, but a hide request always goes through.
        if (_bubbleTool.HasBubble() && isShow)
        {
            return;
        }

        this.ShowThinkTip(isShow, _thinkTipBg);
        this.ShowThinkTip(isShow, _thinkTipBubble);
        this.ShowThinkTip(isShow, _thinkTipBubble.transform.Find("Cap").GetComponent<Image>());
    }
}
