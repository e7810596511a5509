/*
 * Builds resource paths for the current role and spawns that role's character model, keying
 * everything on GameManager.Instance.RoleIndex written as its enum name. The path getters return
 * strings under Model/<role>/, which the scene manager uses both for preloading and for looking up
 * cached sprites. InitModel loads the prefab at BeardModel/<role> from Resources, parents it under
 * this object and passes it to _modelEmotion. StartEmotion can only be used after that.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 小人物相机控制类
/// </summary>
public class BeardViewController : MonoBehaviour {

    /// <summary>
    /// 表情管理类
    /// </summary>
    public ModelEmotion _modelEmotion;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 获取小人身体路径
    /// </summary>
    public string GetBodyPath()
    {
        // For example, a role whose enum name is X gives "Model/X/st.png".
        string bodyPath = string.Format("Model/{0}/st.png", GameManager.Instance.RoleIndex.ToString());
        return bodyPath;
    }

    /// <summary>
    /// 获取小人头发路径
    /// </summary>
    public string GetHairPath()
    {
        string hairPath = string.Format("Model/{0}/hair", GameManager.Instance.RoleIndex.ToString());

        // The two roles compared here get "hair1.png"; every other role gets "hair.png".
        if (GameManager.Instance.RoleIndex == GameManager.Role.HarryStyles)
        {
            hairPath += "1";
        }
        else if (GameManager.Instance.RoleIndex == GameManager.Role.ScarlettJohansson)
        {
            hairPath += "1";
        }

        hairPath += ".png";
        return hairPath;
    }

    /// <summary>
    /// 获得小人胡子右半脸路径
    /// </summary>
    public string GetFrontBeardPath()
    {
        string beardPath = string.Format("Model/{0}/Beard/huzi.png", GameManager.Instance.RoleIndex.ToString());
        return beardPath;
    }

    /// <summary>
    /// 获得小人胡子左半脸路径
    /// </summary>
    public string GetMiddleBeardPath()
    {
        string beardPath = string.Format("Model/{0}/Beard/huzha.png", GameManager.Instance.RoleIndex.ToString());
        return beardPath;
    }

    /// <summary>
    /// 加载显示模型
    /// </summary>
    public GameObject InitModel() {
        string path = string.Format("BeardModel/{0}", GameManager.Instance.RoleIndex.ToString());
        // Resources.Load returns null when no prefab exists at this path, and Instantiate then
        // fails.
        GameObject prefabModel = Resources.Load<GameObject>(path);
        GameObject model = Instantiate(prefabModel);
        // Local position and scale are saved before SetParent and written back afterwards, so the
        // model keeps its prefab-authored local values under this transform.
        Vector3 localPosition = model.transform.localPosition;
        Vector3 localScale = model.transform.localScale;
        model.transform.SetParent(this.transform);
        model.transform.localPosition = localPosition;
        model.transform.localScale = localScale;
        // InitFace prepares the face on the new model, which StartEmotion later relies on.
        _modelEmotion.InitFace(model);
        return model;
    }

    /// <summary>
    /// 显示小朋友眨眼表情
    /// </summary>
    public void StartEmotion() {
        _modelEmotion.StartEmotion();
    }
}
