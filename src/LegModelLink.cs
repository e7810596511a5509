/*
 * Binds the scene's ten tool objects to named layers inside a leg model. Assigning Leg stores the
 * transform and at once runs every Link step. Each step finds a child of the leg by name and
 * writes its painter or container into a slot of the tool's component. Tools that derive data from
 * those slots, such as bubble check data and collider lists, are refreshed right after assignment.
 * If a named child is missing, Find returns null and the following GetComponent call throws.
 */
using DG.Tweening;
using UnityEngine;

public class LegModelLink : MonoBehaviour
{
    public GameObject _toolSoap;
    public GameObject _toolScrub;
    public GameObject _toolTowel;
    public GameObject _toolShower;
    public GameObject _toolElectricShaver;
    public GameObject _toolForceps;
    public GameObject _toolWax;
    public GameObject _toolPaper;
    public GameObject _toolWoundplast;
    public GameObject _toolLotion;

    private Transform _leg;

    public Transform Leg
    {
        get { return _leg; }
        // Each assignment rebinds all tools, so setting a newly built model moves every tool onto
        // it. A null value makes the first Find in LinkSoap throw.
        set
        {
            _leg = value;
            LinkReference();
        }
    }

    private void LinkReference()
    {
        LinkSoap();
        LinkScrub();
        LinkTowel();
        LinkShower();
        LinkElectricShaver();
        LinkForceps();
        LinkWax();
        LinkPaper();
        LinkWoundplast();
        LinkLotion();
    }

    private void LinkSoap()
    {
        var container = _leg.Find("BubbleContainer");
        var toolBubble = _toolSoap.GetComponent<BubbleTool>();
        toolBubble._bubbleContainer = container;
        // The check data is copied from the container's CheckData before RefreshCheckData runs, so
        // the tool recomputes against the new leg.
        toolBubble._checkData = container.GetComponent<CheckData>()._checkData;
        toolBubble.RefreshCheckData();
    }

    private void LinkScrub()
    {
        var toolScribble = _toolScrub.GetComponent<ScribbleTool>();
        // Only slot 0 is written. The array must already have at least one element, or the
        // assignment throws.
        toolScribble._arrayPainter[0] = _leg.Find("Scrub").GetComponent<RenderTexturePainter>();
    }

    private void LinkTowel()
    {
        var toolScribble = _toolTowel.GetComponent<ScribbleTool>();
        toolScribble._arrayPainter[0] = _leg.Find("Water").GetComponent<RenderTexturePainter>();
    }

    private void LinkShower()
    {
        var toolBubbleClean = _toolShower.GetComponent<BubbleCleanTool>();
        // The shower tool is given two painters, Scrub and Dirt. Scrub is the same layer the scrub
        // tool draws on.
        toolBubbleClean._painterCanvas[0] = _leg.Find("Scrub").GetComponent<RenderTexturePainter>();
        toolBubbleClean._painterCanvas[1] = _leg.Find("Dirt").GetComponent<RenderTexturePainter>();
    }

    private void LinkElectricShaver()
    {
        var toolScribble = _toolElectricShaver.GetComponent<ScribbleTool>();
        // This MessyLayer painter is also handed to the paper tool, in its slot 1.
        toolScribble._arrayPainter[0] = _leg.Find("MessyLayer").GetComponent<RenderTexturePainter>();
    }

    private void LinkForceps()
    {
        var toolCollisionTrigger = _toolForceps.GetComponent<CollisionTriggerTool>();
        toolCollisionTrigger._arrayCollidersContainer[0] = _leg.Find("Messy");
        // The collider list is rebuilt after the container is swapped. Without this, the tool
        // would keep colliders from the previous leg.
        toolCollisionTrigger.RefreshCollidersList();
    }

    private void LinkWax()
    {
        var toolScribble = _toolWax.GetComponent<ScribbleTool>();
        toolScribble._arrayPainter[0] = _leg.Find("Wax").GetComponent<RenderTexturePainter>();
    }

    private void LinkPaper()
    {
        var toolScribble = _toolPaper.GetComponent<ScribbleTool>();
        // The paper tool works on three layers. MessyLayer and Wax are the same painter instances
        // the shaver and wax tools use, so all of them act on one shared layer.
        toolScribble._arrayPainter[0] = _leg.Find("MessyDirt").GetComponent<RenderTexturePainter>();
        toolScribble._arrayPainter[1] = _leg.Find("MessyLayer").GetComponent<RenderTexturePainter>();
        toolScribble._arrayPainter[2] = _leg.Find("Wax").GetComponent<RenderTexturePainter>();
    }

    private void LinkWoundplast()
    {
        var toolCollisionTrigger = _toolWoundplast.GetComponent<CollisionTriggerTool>();
        // Same pattern as LinkForceps, but pointed at the Scar container.
        toolCollisionTrigger._arrayCollidersContainer[0] = _leg.Find("Scar");
        toolCollisionTrigger.RefreshCollidersList();
    }

    private void LinkLotion()
    {
        var toolScribble = _toolLotion.GetComponent<ScribbleTool>();
        toolScribble._arrayPainter[0] = _leg.Find("Lotion").GetComponent<RenderTexturePainter>();
    }
}
