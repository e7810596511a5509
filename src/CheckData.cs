/*
 * Holds a ScribbleCheckData reference on a scene object.
 */
using UnityEngine;

public class CheckData : MonoBehaviour {
	public ScribbleCheckData _checkData;

}
