/*
 * Resolves the current role's asset paths and builds that role's hair model under this object. It
 * also passes the role's dye image pattern to HairDye and forwards emotion start to ModelEmotion.
 */
using UnityEngine;

public class HairViewController : MonoBehaviour
{
    public ModelEmotion _modelEmotion;

	void Start ()
    {
	    
	}
	
	void Update ()
    {
	    
	}

    public string GetBodyPath()
    {
        // With RoleIndex 3 this gives "Model/3/st.png". SceneHairManager preloads this path and
        // later reads it back from its cache with the same string.
        var path = string.Format("Model/{0}/st.png", GameManager.Instance.RoleIndex.ToString());
        return path;
    }
    public string GetHairPath()
    {
        var path = string.Format("Model/{0}/hair.png", GameManager.Instance.RoleIndex.ToString());
        return path;
    }

    public GameObject InitModel()
    {
        var key = string.Format("HairModel/{0}", GameManager.Instance.RoleIndex.ToString());
        var original = Resources.Load<GameObject>(key);
        var model = Object.Instantiate(original);

        var position = model.transform.localPosition;
        var scale = model.transform.localScale;

        // SetParent keeps world position by default, which would change the local values. So the
        // prefab's own local position and scale, read just before, are written back afterwards.
        model.transform.SetParent(transform);
        model.transform.localPosition = position;
        model.transform.localScale = scale;

        _modelEmotion.InitFace(model);

        var hairDye = transform.GetComponent<HairDye>();
        // The "{0}" is left in the string as a placeholder for HairDye to fill per dye image. Only
        // the role index is substituted here.
        hairDye.FormatImage = "Hair/Dye/" + GameManager.Instance.RoleIndex.ToString() + "/{0}.png";

        return model;
    }

    public void StartEmotion()
    {
        _modelEmotion.StartEmotion();
    }
}
