/*
 * Passes a chosen dye index and this object's ScribbleTool to HairDye, with an empty completion
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class ToolDye : MonoBehaviour
{
    public HairDye _hairDye;

    public void UpdateHairColor(int index)
    {
        _hairDye.UpdateToolTexture(
            transform.GetComponent<ScribbleTool>(), 
            index, 
            updateIndex => {
            }
        );
    }
}
