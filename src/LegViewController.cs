/*
 * Builds role-dependent asset paths, instantiates the leg model and runs the water and lotion
 * effects on it. Every path getter reads GameManager's current role. The mask getters add "b" for
 * the five roles listed and "g" for any other role, then a fixed suffix. InitModel must run before
 * InitVars, ShowWater or LegSR, since it is what sets _water and _leg. The effects run as
 * coroutines on this component, so they stop if it is disabled or destroyed.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class LegViewController : MonoBehaviour
{
    /// <summary>
    /// Set only by InitModel, from the model's "Water" child.
    /// </summary>
    private Transform _water;
    private SpriteRenderer _leg;
    /// <summary>
    /// Kept so that a new FadeLotion call stops the running fade instead of running two fades on
    /// the same painters.
    /// </summary>
    private Coroutine _fadeLotionRoutine;

    public SpriteRenderer LegSR
    {
        get { return _leg; }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public string GetLegPath()
    {
        var path = "Leg/Art/Leg/";
        // The first four roles give "b_leg_w", the next gives "b_leg_b", and the last two give
        // "g_leg_w" and "g_leg_b". For example, the first group yields "Leg/Art/Leg/b_leg_w.png".
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber)
            path += "b_leg_w";
        else if (GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "b_leg_b";
        else if (GameManager.Instance.RoleIndex == GameManager.Role.ScarlettJohansson)
            path += "g_leg_w";
        else if (GameManager.Instance.RoleIndex == GameManager.Role.OprahWinfrey) path += "g_leg_b";
        path += ".png";
        return path;
    }

    public string GetLegMessy()
    {
        var path = "Leg/Art/Mask/";

        // The boy roles use the "b" mask set, every other role "g"; InitModel splits roles the same
        // way.
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "b";
        else
            path += "g";
        // Gives "Leg/Art/Mask/b_heihei.png" for the five listed roles and
        // "Leg/Art/Mask/g_heihei.png" for any other.
        path += "_heihei.png";
        return path;
    }

    public string GetLegScrub()
    {
        var path = "Leg/Art/Mask/";
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "b";
        else
            path += "g";
        // Same split as the other mask getters; only the suffix differs. Any role outside the five
        // gives "Leg/Art/Mask/g_scrub.png".
        path += "_scrub.png";
        return path;
    }

    public string GetLegWax()
    {
        var path = "Leg/Art/Mask/";
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "b";
        else
            path += "g";
        path += "_wax.png";
        return path;
    }

    public string GetLegDirt()
    {
        var path = "Leg/Art/Mask/";
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "b";
        else
            path += "g";
        path += "_wuzi.png";
        return path;
    }

    public string GetLegLotion()
    {
        var path = "Leg/Art/Mask/";
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "b";
        else
            path += "g";
        path += "_body_lotion.png";
        return path;
    }

    public GameObject InitModel()
    {
        var path = "LegModel/";
        if (GameManager.Instance.RoleIndex == GameManager.Role.KimKardashian ||
            GameManager.Instance.RoleIndex == GameManager.Role.DonaldTrump ||
            GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles ||
            GameManager.Instance.RoleIndex == GameManager.Role.JustinBieber ||
            GameManager.Instance.RoleIndex == GameManager.Role.WillSmith)
            path += "LegBoy";
        else
            path += "LegGirl";
        // The Resources.Load path is relative to a Resources folder and has no extension.
        var modelPrefab = Resources.Load<GameObject>(path);

        var model = Instantiate(modelPrefab);

        // The prefab's local position and scale are saved before reparenting and written back
        // afterwards. SetParent keeps the world pose by default, which would otherwise recompute
        // these values relative to this object.
        var rectTransPos = model.transform.localPosition;
        var rectTransScale = model.transform.localScale;

        model.transform.SetParent(transform);
        model.transform.localPosition = rectTransPos;
        model.transform.localScale = rectTransScale;

        _water = model.transform.Find("Water");
        _leg = model.transform.Find("Leg").GetComponent<SpriteRenderer>();
        return model;
    }

    public void InitVars()
    {
        // X and y are set to 0 to hide the water until ShowWater scales it back to 1.
        _water.localScale = new Vector3(0, 0, 1);
    }

    public void ShowWater()
    {
        // The painter is put in eraser mode and reset on every show, so each showing starts from a
        // fresh layer.
        _water.GetComponent<RenderTexturePainter>().IsEraser = true;
        _water.GetComponent<RenderTexturePainter>().Reset();
        _water.localScale = new Vector3(1, 1, 1);
        // From() makes the water start 0.2 higher and settle to its current y over 0.6 s.
        _water.DOLocalMoveY(_water.localPosition.y + 0.2f, 0.6f).From().SetEase(Ease.OutSine);
        StartCoroutine(FadeWater());
    }

    IEnumerator FadeWater()
    {
        var material = _water.GetComponent<MeshRenderer>().materials[0];
        // Alpha starts at 0.2 and rises 0.1 every 0.1 s. The check runs before each set, so the
        // last value written to _Alpha is below 1.
        var alpha = 0.2f;
        while (true)
        {
            if (alpha >= 1)
                break;
            material.SetFloat("_Alpha", alpha);
            alpha += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void FadeLotion(ScribbleTool tool)
    {
        if (_fadeLotionRoutine != null) StopCoroutine(_fadeLotionRoutine);
        _fadeLotionRoutine = StartCoroutine(FadeLotionAction(tool));
    }

    private IEnumerator FadeLotionAction(ScribbleTool tool)
    {
        // Only painters reporting IsInited are faded and disposed; the rest are skipped.
        foreach (var painter in tool._arrayPainter)
        {
            if (painter.IsInited)
            {
                var i = 0;
                // i runs 0, 2, … 98, giving 50 frames with alpha going from 1 down to 0.02.
                // Painters fade one after another, so three inited painters take 150 frames.
                while (i < 100)
                {
                    painter.CanvasAlpha = 1 - i * 0.01f;
                    yield return new WaitForEndOfFrame();
                    i += 2;
                }

                // Dispose runs right after the painter's own fade ends, before the next painter
                // starts.
                painter.Dispose();
            }
        }
    }
}
