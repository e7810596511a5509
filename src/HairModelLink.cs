/*
 * Connects the parts of a newly built hair model to the hair tools, so the tools act on that
 * model. Assigning Model calls LinkReference. LinkReference caches the model's "Hair" child and
 * then runs one Link method per tool. Each Link method finds named children under Hair, such as
 * Wet, Dry, Messy or Front/MainPainter, and writes their renderers, colliders or transforms into
 * that tool's public fields. Several Link methods then call a refresh method, so the tool rebuilds
 * its state from the new references.
 */
using UnityEngine;

public class HairModelLink : MonoBehaviour
{
    //hair tools
    public GameObject _toolShampoo;
    public GameObject _toolShower;
    public GameObject _toolHairDryer;
    public GameObject _toolScissors;
    public GameObject _toolComb;
    public GameObject _toolScraper;
    public GameObject _toolDyeRed;
    public GameObject _toolDyeGreen;
    public GameObject _toolDyeBlue;
    public GameObject _toolDyePurple;

    private GameObject _model;
    /// <summary>
    /// Every assignment relinks all tools, so a replacement model is picked up at once. The value
    /// must be a model with a "Hair" child. Otherwise Transform.Find returns null and the first
    /// Link method throws when it reads from it.
    /// </summary>
    public GameObject Model
    {
        get { return _model; }
        set
        {
            _model = value;
            LinkReference();
        }
    }
    /// <summary>
    /// Set by LinkReference before any Link method runs, and read by all of them. Calling a Link
    /// method on its own before a model is assigned would find it null.
    /// </summary>
    private Transform _hair;
    private void LinkReference()
    {
        var model = Model.transform;
        _hair = model.Find("Hair");

        LinkShampoo();
        LinkShower();
        LinkHairDryer();
        LinkScissors();
        LinkComb();
        LinkScraper();
        LinkDyeRed();
        LinkDyeGreen();
        LinkDyeBlue();
        LinkDyePurple();
    }

    private void LinkShampoo()
    {
        // The shampoo tool gets both the container transform and the CheckData stored on it.
        // RefreshCheckData comes last, after both fields are in place.
        var tr_bubble = _hair.Find("BubbleContainer");
        var bubbleTool = _toolShampoo.GetComponent<BubbleTool>();
        bubbleTool._bubbleContainer = tr_bubble;
        bubbleTool._checkData = tr_bubble.GetComponent<CheckData>()._checkData;
        bubbleTool.RefreshCheckData();
    }
    private void LinkShower()
    {
        // The shower starts from dry hair. Its only trigger collider is Dry's BoxCollider2D, which
        // matches ToolHairWet reacting only to the "DryHair" tag.
        var tr_dry = _hair.Find("Dry");

        var toolHairWet = _toolShower.GetComponent<ToolHairWet>();
        toolHairWet._wetHair = _hair.Find("Wet").GetComponent<SpriteRenderer>();
        toolHairWet._dryHair = tr_dry.GetComponent<SpriteRenderer>();
        toolHairWet._waterHair = _hair.Find("Water").GetComponent<SpriteRenderer>();
        toolHairWet._messyHair = _hair.Find("Messy").gameObject;

        var ctt = _toolShower.GetComponent<CollisionTriggerTool>();
        ctt._colliders = new [] { tr_dry.GetComponent<BoxCollider2D>() };
        ctt.RefreshCollidersList();
    }
    private void LinkHairDryer()
    {
        // The dryer mirrors the shower and listens only on the Wet collider. ToolHairDryer accepts
        // only the "WetHair" tag.
        var tr_wet = _hair.Find("Wet");

        var toolHairDryer = _toolHairDryer.GetComponent<ToolHairDryer>();
        toolHairDryer._wetHair = tr_wet.GetComponent<SpriteRenderer>();
        toolHairDryer._dryHair = _hair.Find("Dry").GetComponent<SpriteRenderer>();
        toolHairDryer._waterHair = _hair.Find("Water").GetComponent<SpriteRenderer>();
        toolHairDryer._messyHair = _hair.Find("Messy").gameObject;

        var ctt = _toolHairDryer.GetComponent<CollisionTriggerTool>();
        ctt._colliders = new [] { tr_wet.GetComponent<BoxCollider2D>() };
        ctt.RefreshCollidersList();
    }
    private void LinkScissors()
    {
        var ctt = _toolScissors.GetComponent<CollisionTriggerTool>();
        // Only slot 0 of the existing container array is replaced with Messy, and other slots keep
        // their values. The array must already hold at least one element.
        ctt._arrayCollidersContainer[0] = _hair.Find("Messy");
        ctt.RefreshCollidersList();
    }
    private void LinkComb()
    {
        var tr_dry = _hair.Find("Dry");

        var toolComb = _toolComb.GetComponent<ToolComb>();
        toolComb._dryHair = tr_dry.GetComponent<SpriteRenderer>();
        toolComb._cleanHair = _hair.Find("Clean").GetComponent<SpriteRenderer>();
        // The comb's final "done" sprite is the same Front/MainPainter renderer that the dye tools
        // paint into.
        toolComb._doneHair = _hair.Find("Front/MainPainter").GetComponent<SpriteRenderer>();

        var ctt = _toolComb.GetComponent<CollisionTriggerTool>();
        ctt._colliders = new [] { tr_dry.GetComponent<BoxCollider2D>() };
        ctt.RefreshCollidersList();
    }
    private void LinkScraper()
    {
        var ctt = _toolScraper.GetComponent<CollisionTriggerTool>();
        // Same pattern as the scissors, but slot 0 is pointed at the "Side" child that
        // ToolHairSide handles.
        ctt._arrayCollidersContainer[0] = _hair.Find("Side");
        ctt.RefreshCollidersList();
    }
    private void LinkDyeRed()
    {
        var toolScribble = _toolDyeRed.GetComponent<ScribbleTool>();
        // All four dye methods are identical apart from the tool object. Each puts MainPainter in
        // slot 0 and TempPainter in slot 1, so every dye tool's painter array needs at least two
        // slots.
        toolScribble._arrayPainter[0] = _hair.Find("Front/MainPainter").GetComponent<RenderTexturePainter>();
        toolScribble._arrayPainter[1] = _hair.Find("Front/TempPainter").GetComponent<RenderTexturePainter>();
    }
    private void LinkDyeGreen()
    {
        var toolScribble = _toolDyeGreen.GetComponent<ScribbleTool>();
        toolScribble._arrayPainter[0] = _hair.Find("Front/MainPainter").GetComponent<RenderTexturePainter>();
        toolScribble._arrayPainter[1] = _hair.Find("Front/TempPainter").GetComponent<RenderTexturePainter>();
    }
    private void LinkDyeBlue()
    {
        var toolScribble = _toolDyeBlue.GetComponent<ScribbleTool>();
        toolScribble._arrayPainter[0] = _hair.Find("Front/MainPainter").GetComponent<RenderTexturePainter>();
        toolScribble._arrayPainter[1] = _hair.Find("Front/TempPainter").GetComponent<RenderTexturePainter>();
    }
    private void LinkDyePurple()
    {
        var toolScribble = _toolDyePurple.GetComponent<ScribbleTool>();
        toolScribble._arrayPainter[0] = _hair.Find("Front/MainPainter").GetComponent<RenderTexturePainter>();
        toolScribble._arrayPainter[1] = _hair.Find("Front/TempPainter").GetComponent<RenderTexturePainter>();
    }
}
