/*
 * Holds a global input-block flag and tells whether the pointer or first touch is over a UI
 * element.
 */
using UnityEngine; 
using UnityEngine.EventSystems; 

public class InputController : MonoBehaviour
{
	static bool _isBlockInput=false;

	public static bool IsBlockInput
	{
		get{return _isBlockInput;}
		set{_isBlockInput = value;}
	}

	public static bool IsOnUGUI()
	{

		// Without an EventSystem nothing counts as over UI.
		if (null == EventSystem.current) {
			return false;
		}

		// The first touch's fingerId is used because the no-argument overload checks the mouse
		// pointer.
		if (Input.touchSupported) {
			if (Input.touchCount > 0) {
				return EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId);
			}
		}
		return EventSystem.current.IsPointerOverGameObject ();	
	}
}
