/*
 * Drives a paged tool bench whose page view and top button strip move together. On each page
 * change, the tools on the page being left are reset and the tools on the new page are
 * initialised. Page 2 also shows the bench background and the action tip, and page 3 hides them.
 * InitPageView must run before page changes reach OnToolPageChanged. InitPageViewContent puts both
 * views on page 0 without animation.
 */
using DG.Tweening;
using UnityEngine;

public class LegCanvasController : MonoBehaviour
{
    [Header("Tool Bench")] public PageViewController _pageViewController;
    public RectTransform _pageView;
    public RectTransform _pageContent;
    public RectTransform _pageViewBlockLayer;

    [Header("Top Button")] public PageView _btnPageView;

    /// <summary>
    /// Page whose tools were last initialised. ResetToolsStatus reads it to reach the page being
    /// left, so it is only overwritten after that reset.
    /// </summary>
    private int _pageIndex = 0;
    public GameObject _benchBg;
    public GameObject _tipAction;

    public void InitPageView()
    {
        _pageViewController.OnPageChange.AddListener(OnToolPageChanged);
    }

    // Init for page view content
    public void InitPageViewContent()
    {
        _pageViewController.Init();
        _pageViewController.GetComponent<PageView>().GotoPage(0, false);
        _pageViewBlockLayer.gameObject.SetActive(false);

        _btnPageView.GetComponent<PageViewController>().Init();
        _btnPageView.GotoPage(0, false);
    }

    public void ShowToolAnim()
    {
        // The block layer stays on while the bench slides to x 0 over 1 second after a 0.1 s
        // delay. OnComplete turns it off again.
        _pageViewBlockLayer.gameObject.SetActive(true);
        _pageView.DOAnchorPosX(0, 1)
            .SetDelay(0.1f)
            .SetEase(Ease.Linear)
            .OnComplete(delegate { _pageViewBlockLayer.gameObject.SetActive(false); });
    }

    public void OnToolPageChanged()
    {
        // Order matters: the reset uses the old _pageIndex and the init uses CurrentPage, and both
        // run before _pageIndex is updated at the end.
        ResetToolsStatus();
        InitToolsStatus();
        switch (_pageViewController.PageView.CurrentPage)
        {
            // Pages other than 2 and 3 leave the background and tip as they were.
            case 2:
                _benchBg.SetActive(true);
                _tipAction.SetActive(true);
                break;
            case 3:
                _benchBg.SetActive(false);
                _tipAction.SetActive(false);
                break;
        }

        _pageIndex = _pageViewController.PageView.CurrentPage;
    }

    public void InitToolsStatus()
    {
        // Child N of _pageContent is taken to hold the tools of page N.
        foreach (var itemTool in _pageContent.GetChild(_pageViewController.PageView.CurrentPage)
            .GetComponentsInChildren<BaseTool>())
            itemTool.InitStatus();
    }

    public void ResetToolsStatus()
    {
        foreach (var itemTool in _pageContent.GetChild(_pageIndex).GetComponentsInChildren<BaseTool>())
            itemTool.ResetStatus();
    }

    public void ChangePage(int index)
    {
        // Both views animate to the same index so the top buttons stay in step with the tool page.
        _pageView.GetComponent<PageView>().GotoPage(index, true);
        _btnPageView.GotoPage(index, true);
    }
}
