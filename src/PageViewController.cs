using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits beside a PageView and passes its page changes on to OnPageChange once Init has run.
/// </summary>
public class PageViewController : MonoBehaviour
{
    [SerializeField]
    protected UnityEvent _onPageChange = new UnityEvent();
    public UnityEvent OnPageChange { get { return _onPageChange; } }

    private PageView _pageView;
    public PageView PageView
    {
        get
        {
            if (null == _pageView)
            {
                _pageView = GetComponent<PageView>();
            }
            return _pageView;
        }
    }

    /// <summary>
    /// Hooks the page view; calling it again does not hook it twice.
    /// </summary>
    public void Init()
    {
        PageView.OnPageChanged -= OnPageViewChanged;
        PageView.OnPageChanged += OnPageViewChanged;
    }

    private void OnPageViewChanged(int pageIndex)
    {
        _onPageChange.Invoke();
    }
}
