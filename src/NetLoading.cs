using UnityEngine;

/// <summary>
/// Net loading.
/// </summary>
public class NetLoading : MonoBehaviour
{
	private static NetLoading _instance = null;

	void Awake()
	{
		gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public static void Show()
	{
		// Only one overlay exists at a time, so a second Show while it is alive does nothing.
		if (null != _instance) {
			return;
		}
		_instance = GameObject.Instantiate<NetLoading>(Resources.Load<NetLoading>("NetLoading"));
	}

	/// <summary>
	/// Remove the specified delay.
	/// </summary>
	/// <param name="delay">Delay.</param>
	public static void Remove(float delay = 0.0f)
	{
		if (null == _instance) {
			return;
		}
		if (delay > 0.0f) {
			_instance.Invoke ("Dispose", delay);
		} else {
			_instance.Dispose ();
		}
	}

	public void Dispose()
	{
		GameObject.Destroy (this.gameObject);
	}

	void OnDestroy(){
		// Clearing the static here lets the next Show create a fresh overlay after either an
		// immediate or a delayed Dispose.
		_instance = null;
	}
}
