/*
 * Runs a paged tool bench: each page change resets the tools on the page being left, initializes
 * the tools on the new page, and updates the bench background, the action tip and the faded
 * "think" tip images. Call InitPageView once to register the change handler and
 * InitPageViewContent to reset both page views to page 0. _pageIndex holds the previously shown
 * page, so the reset reaches the page being left. The Set*Enabled methods toggle drag or trigger
 * flags on groups of tools.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HairCanvasController : MonoBehaviour
{
    [Header("Tool Bench")]

    public PageViewController _pageViewController;

    public RectTransform _pageView;

    public RectTransform _pageContent;

    public RectTransform _pageViewBlockLayer;

    [Header("Top Button")]

    public PageView _btnPageView;

    /// <summary>
    /// Page shown before the current change; starts at 0 and is updated only at the end of
    /// OnToolPageChanged.
    /// </summary>
    private int _pageIndex;

    public GameObject _benchBg;

    public GameObject _tipAction;

    public Image _thinkTipBg;

    public Image _thinkTipComb;

    public Image _thinkTipDryer;

    public GameObject[] _arrayToolDye;

    public ToolHairDryer _toolHairDryer;

    public ToolComb _toolComb;

    public GameObject[] _arrayToolWash;

    public void InitPageView()
    {
        // Each call adds another listener, so calling this twice runs the handler twice per
        // change.
        _pageViewController.OnPageChange.AddListener(OnToolPageChanged);
    }

    public void InitPageViewContent()
    {
        _pageViewController.Init();
        _pageViewController.GetComponent<PageView>().GotoPage(0, false);
        // Hidden here; ShowToolAnim shows it only while the bench slides in.
        _pageViewBlockLayer.gameObject.SetActive(false);

        _btnPageView.GetComponent<PageViewController>().Init();
        _btnPageView.GotoPage(0, false);
    }

    public void ShowToolAnim()
    {
        _pageViewBlockLayer.gameObject.SetActive(true);
        _pageView.DOAnchorPosX(0f, 1f).SetDelay(0.1f).SetEase(Ease.Linear)
            .OnComplete(() => { _pageViewBlockLayer.gameObject.SetActive(false); });
    }

    public void OnToolPageChanged()
    {
        // Reset must come before _pageIndex is overwritten below, because it reads the old page
        // index.
        ResetToolsStatus();
        InitToolsStatus();

        bool isHairDryer = false;
        bool isHairComb = false;

        // Page 1 asks for the dryer tip, page 2 for the comb tip plus bench background, and page 3
        // hides the background; page 0 requests neither tip, so both fade out.
        switch (_pageViewController.PageView.CurrentPage) {
            case 1:
                isHairDryer = true;
                break;
            case 2:
                isHairComb = true;
                _benchBg.SetActive(true);
                _tipAction.SetActive(true);
                break;
            case 3:
                _benchBg.SetActive(false);
                _tipAction.SetActive(false);
                break;
        }

        // The shared background fades in if either tip reports it is shown, e.g. page 1 with the
        // dryer unused gives true.
        bool isNeedShowThinkTipBg = false;

        if (ShowCombTip(isHairComb))
        {
            isNeedShowThinkTipBg = true;
        }
        if (ShowDryerTip(isHairDryer))
        {
            isNeedShowThinkTipBg = true;
        }
        ShowThinkTip(isNeedShowThinkTipBg, _thinkTipBg);
  

        _pageIndex = _pageViewController.PageView.CurrentPage;
    }

    public void InitToolsStatus()
    {
        // Assumes the child order of _pageContent matches page indices.
        BaseTool[] scripts = _pageContent.GetChild(_pageViewController.PageView.CurrentPage).GetComponentsInChildren<BaseTool>();
        foreach(BaseTool tool in scripts)
        {
            tool.InitStatus();
        }
    }

    public void ResetToolsStatus()
    {
        BaseTool[] scripts = _pageContent.GetChild(_pageIndex).GetComponentsInChildren<BaseTool>();
        foreach (BaseTool tool in scripts)
        {
            tool.ResetStatus();
        }
    }

    public void ChangePage(int index)
    {
        // Moves the tool pages and the top buttons to the same index so they stay in step.
        _pageView.GetComponent<PageView>().GotoPage(index, true);
        _btnPageView.GotoPage(index, true);
    }

    public void SetDyeEnabled(bool isEnabled)
    {
        for (int i = 0; i < _arrayToolDye.Length; i++)
        {
            GameObject tool = _arrayToolDye[i];
            UGUIDrag drag = tool.GetComponent<UGUIDrag>();
            drag.IsCanDrag = isEnabled;
            drag.IsLockByOtherItem = !isEnabled;
        }
    }

    public void SetWashEnabled(bool isEnabled)
    {
        for (int i = 0; i < _arrayToolWash.Length; i++)
        {
            GameObject tool = _arrayToolWash[i];
            // The dryer is checked first; an object with neither component is left unchanged.
            if (tool.GetComponent<ToolHairDryer>())
            {
                tool.GetComponent<ToolHairDryer>().IsEnabledTrigger = isEnabled;
            }
            else if (tool.GetComponent<ToolHairWet>())
            {
                tool.GetComponent<ToolHairWet>().IsEnabledTrigger = isEnabled;
            }
            else
            {

            }
        }
    }

    public void SetCombEnabled(bool isEnabled)
    {
        _toolComb.GetComponent<UGUIDrag>().IsCanDrag = isEnabled;
    }

    private void ShowThinkTip(bool isShow, Image target)
    {
        // Stops a running fade so a fade-out's completion cannot disable the image after a later
        // fade-in.
        target.DOKill();
        if (isShow)
        {
            target.enabled = true;
            target.DOFade(1, 0.5f);
        }
        else
        {
            target.DOFade(0, 0.5f).OnComplete(() =>
            {
                target.enabled = false;
            });
        }
    }

    public bool ShowDryerTip(bool isShow)
    {
        // A show request is refused (returns false, image untouched) once dry hair is shown or
        // combing is done; hide requests always go through and return false.
        if (_toolHairDryer._dryHair.enabled || _toolComb.IsHairCombDone)
        {
            if (isShow)
            {
                return false;
            }
        }

        ShowThinkTip(isShow, _thinkTipDryer);

        return isShow;
    }

    public bool ShowCombTip(bool isShow)
    {
        if (_toolComb.IsHairCombDone && isShow)
        {
            return false;
        }

        ShowThinkTip(isShow, _thinkTipComb);

        return isShow;
    }
}
