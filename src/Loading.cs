using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;

/// <summary>
/// Loading screen ("LoadingDefault", "LoadingCustom"). Set _nextSceneName right after Instantiate;
/// it then outlives the scene change, loads that scene and runs its bar to the end. The new scene
/// calls Remove, which fades it out before OnRemoved fires and it is destroyed.
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// The loading screen that is up now, if any.
    /// </summary>
    public static Loading _current = null;

    public string _nextSceneName;
    // Seconds of unscaled time: the bar runs at least _progressTime (and until the scene is in),
    // the fade-out _fadeTime. The optional bar's x scale goes from 0 to 1.
    public float _progressTime = 1f;
    public float _fadeTime = 0.3f;
    public RectTransform _progressBar;

    public event Action<Loading> OnLoadStart;
    public event Action<Loading> OnLoadEnd;
    public event Action<Loading> OnRemoved;

    private bool _isLoadingProgressEnded = false;
    private bool _isRemoving = false;

    public bool IsLoadingProgressEnded
    {
        get { return _isLoadingProgressEnded; }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        _current = this;
        StartCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        SetProgress(0f);
        if (null != OnLoadStart)
            OnLoadStart(this);

        AsyncOperation operation = SceneManager.LoadSceneAsync(_nextSceneName);
        float time = 0f;
        while (time < _progressTime || !operation.isDone)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            float progress = _progressTime > 0f ? Mathf.Clamp01(time / _progressTime) : 1f;
            // The bar holds just short of the end until the scene is in.
            if (!operation.isDone)
                progress = Mathf.Min(progress, 0.9f);
            SetProgress(progress);
        }

        SetProgress(1f);
        _isLoadingProgressEnded = true;
        if (null != OnLoadEnd)
            OnLoadEnd(this);
    }

    private void SetProgress(float progress)
    {
        if (null != _progressBar)
            _progressBar.localScale = new Vector3(progress, 1f, 1f);
    }

    /// <summary>
    /// Fades the screen out; OnRemoved fires only after that, then it is destroyed.
    /// </summary>
    public void Remove()
    {
        if (_isRemoving)
            return;
        _isRemoving = true;
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        Graphic[] graphics = GetComponentsInChildren<Graphic>();
        float[] alphas = new float[graphics.Length];
        for (int i = 0; i < graphics.Length; i++)
            alphas[i] = graphics[i].color.a;

        // At least one frame passes, so OnRemoved can be hooked right after calling Remove.
        float time = 0f;
        do
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            float rate = 1f - Mathf.Clamp01(time / _fadeTime);
            for (int i = 0; i < graphics.Length; i++)
            {
                Color color = graphics[i].color;
                graphics[i].color = new Color(color.r, color.g, color.b, alphas[i] * rate);
            }
        }
        while (time < _fadeTime);

        if (null != OnRemoved)
            OnRemoved(this);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (_current == this)
            _current = null;
    }
}
