/*
 * Wires a freshly spawned character model into the scene's tool objects. Assigning Model calls
 * LinkReference, which finds the model's "Beard" child. For each tool, it fills fixed slots of
 * that tool's painter array and collider-container array with named beard children, then asks the
 * tool to refresh. Because slots are written by index, each tool's arrays must already be long
 * enough for the indices used here. Reassigning Model relinks every tool to the new model.
 */
using UnityEngine;

public class BeardModelLink : MonoBehaviour
{
	/// <summary>
	/// Tool objects set in the inspector. Each must carry the components its Link method fetches
	/// (ScribbleTool, CollisionTriggerTool or BubbleTool), or the slot writes below fail.
	/// </summary>
	public GameObject _toolGrowBeard;
	public GameObject _toolScraper;
	public GameObject _toolElectricShaverRound;
	public GameObject _toolScissors;
	public GameObject _toolShaver;
	public GameObject _toolElectricShaver;
	public GameObject _toolBubble;
	public GameObject _toolWoundplast;
	public GameObject _toolForceps;
	public GameObject _toolUnguent;
	public GameObject _toolAfterShave;

	private GameObject _model;
	private Transform _beard;

	public GameObject Model {
		get {
			return _model;
        }
		// The setter is what performs the linking, so assigning Model is the only way in.
		set {
			_model = value;
            LinkReference();
        }
    }

	private void LinkReference() {
		Transform model = Model.transform;
		// Every lookup below is relative to this "Beard" child; if it is missing, _beard is null
		// and the first Find on it throws.
		_beard = model.Find("Beard");

		LinkGrowBeard();
		LinkScraper();
		LinkElectricShaverRound();
		LinkScissors();
		LinkShaver();
		LinkElectricShaver();
		LinkBubble();
		LinkWoundplast();
		LinkForceps();
		LinkUnguent();
		LinkAfterShave();
	}

    private void LinkGrowBeard() {
        ScribbleTool tool = _toolGrowBeard.GetComponent<ScribbleTool>();
        // Painter slots 0, 1 and 2 get the Bottom, Middle and Front layers, in that order.
        tool._arrayPainter[0] = _beard.Find("Bottom").GetComponent<RenderTexturePainter>();
        tool._arrayPainter[1] = _beard.Find("Middle").GetComponent<RenderTexturePainter>();
        tool._arrayPainter[2] = _beard.Find("Front").GetComponent<RenderTexturePainter>();

        CollisionTriggerTool triggerTool = _toolGrowBeard.GetComponent<CollisionTriggerTool>();
        // Four containers are linked: Messy, Red, Scar and Fur. RefreshCollidersList runs after
        // all slots are written so that the tool sees the new containers.
        triggerTool._arrayCollidersContainer[0] = _beard.Find("Messy");
        triggerTool._arrayCollidersContainer[1] = _beard.Find("Red");
        triggerTool._arrayCollidersContainer[2] = _beard.Find("Scar");
        triggerTool._arrayCollidersContainer[3] = _beard.Find("Fur");
		triggerTool.RefreshCollidersList();
    }

    /// <summary>
    /// Uses the same three painter layers as the grow-beard tool but only three containers (no
    /// Fur); any fourth slot is left untouched.
    /// </summary>
    private void LinkScraper() {
        ScribbleTool tool = _toolScraper.GetComponent<ScribbleTool>();
		tool._arrayPainter[0] = _beard.Find("Bottom").GetComponent<RenderTexturePainter>();
		tool._arrayPainter[1] = _beard.Find("Middle").GetComponent<RenderTexturePainter>();
		tool._arrayPainter[2] = _beard.Find("Front").GetComponent<RenderTexturePainter>();

        CollisionTriggerTool triggerTool = _toolScraper.GetComponent<CollisionTriggerTool>();
        triggerTool._arrayCollidersContainer[0] = _beard.Find("Messy");
        triggerTool._arrayCollidersContainer[1] = _beard.Find("Red");
        triggerTool._arrayCollidersContainer[2] = _beard.Find("Scar");
		triggerTool.RefreshCollidersList();
    }

    private void LinkElectricShaverRound() {
		ScribbleTool tool = _toolElectricShaverRound.GetComponent<ScribbleTool>();
        // Front comes before Middle here, the reverse of the other tools, and no colliders are
        // linked.
        tool._arrayPainter[0] = _beard.Find("Front").GetComponent<RenderTexturePainter>();
        tool._arrayPainter[1] = _beard.Find("Middle").GetComponent<RenderTexturePainter>();
	}

	private void LinkScissors() {
        CollisionTriggerTool tool = _toolScissors.GetComponent<CollisionTriggerTool>();
		// Scissors react only to the Messy container.
		tool._arrayCollidersContainer[0] = _beard.Find("Messy");
		tool.RefreshCollidersList();
	}

    private void LinkShaver() {
		ScribbleTool tool = _toolShaver.GetComponent<ScribbleTool>();
        // This tool paints only the Bottom layer and reacts to Red and Scar, while the electric
        // shaver below paints only Front and reacts to Messy.
        tool._arrayPainter[0] = _beard.Find("Bottom").GetComponent<RenderTexturePainter>();

        CollisionTriggerTool triggerTool = _toolShaver.GetComponent<CollisionTriggerTool>();
        triggerTool._arrayCollidersContainer[0] = _beard.Find("Red");
        triggerTool._arrayCollidersContainer[1] = _beard.Find("Scar");
		triggerTool.RefreshCollidersList();
    }

    private void LinkElectricShaver() {
        ScribbleTool tool = _toolElectricShaver.GetComponent<ScribbleTool>();
        tool._arrayPainter[0] = _beard.Find("Front").GetComponent<RenderTexturePainter>();

        CollisionTriggerTool triggerTool = _toolElectricShaver.GetComponent<CollisionTriggerTool>();
        triggerTool._arrayCollidersContainer[0] = _beard.Find("Messy");
		triggerTool.RefreshCollidersList();
    }

    private void LinkBubble() {
        Transform bubbleContainer = _beard.Find("BubbleContainer");
		BubbleTool tool = _toolBubble.GetComponent<BubbleTool>();
		tool._bubbleContainer = bubbleContainer;
		// The check data comes from a CheckData component on BubbleContainer itself;
		// RefreshCheckData runs only after both fields are set.
		tool._checkData = bubbleContainer.GetComponent<CheckData>()._checkData;
		tool.RefreshCheckData();
	}
    
    private void LinkWoundplast() {
        CollisionTriggerTool tool = _toolWoundplast.GetComponent<CollisionTriggerTool>();
        // Woundplast, forceps and unguent each link a single container: Scar, Fur and Red
        // respectively.
        tool._arrayCollidersContainer[0] = _beard.Find("Scar");
		tool.RefreshCollidersList();
    }

    private void LinkForceps() {
        CollisionTriggerTool tool = _toolForceps.GetComponent<CollisionTriggerTool>();
        tool._arrayCollidersContainer[0] = _beard.Find("Fur");
		tool.RefreshCollidersList();
    }

    private void LinkUnguent() {
        CollisionTriggerTool tool = _toolUnguent.GetComponent<CollisionTriggerTool>();
        tool._arrayCollidersContainer[0] = _beard.Find("Red");
		tool.RefreshCollidersList();
    }

    private void LinkAfterShave() {
        CollisionTriggerTool tool = _toolAfterShave.GetComponent<CollisionTriggerTool>();
        // After-shave reacts to Red and Scar, the same containers as the shaver.
        tool._arrayCollidersContainer[0] = _beard.Find("Red");
        tool._arrayCollidersContainer[1] = _beard.Find("Scar");
		tool.RefreshCollidersList();
    }   
}
