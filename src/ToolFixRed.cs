/*
 * When the tool's current collider is a visible "ScarBeard" sprite, hides that sprite and places a
 * cream prefab in its spot under the same parent, fades it out over 0.5s, then destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class ToolFixRed : MonoBehaviour
{
    public GameObject _prefabCream;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnRedTrigger(CollisionTriggerTool tool)
    {
        if (!tool.CurrentCollider)
        {
            return;
        }

        GameObject target = tool.CurrentCollider.gameObject;

        if (target.tag != "ScarBeard")
        {
            return;
        }

        // A hidden sprite was already treated, so repeat triggers spawn no more cream.
        if (!target.GetComponent<SpriteRenderer>().enabled)
        {
            return;
        }

        target.GetComponent<SpriteRenderer>().enabled = false;

        GameObject cream = Instantiate(_prefabCream);
        cream.transform.SetParent(target.transform.parent);
        // Copies local position and scale so the cream covers the hidden sprite exactly.
        cream.transform.localPosition = target.transform.localPosition;
        cream.transform.localScale = target.transform.localScale;

        SpriteRenderer sr = cream.GetComponent<SpriteRenderer>();
        DOTween.Sequence()
            .Append(sr.DOFade(0.0f, 0.5f).SetEase(Ease.Linear))
            .OnComplete(() =>
            {
                DestroyImmediate(cream, true);
            });
    }
}
