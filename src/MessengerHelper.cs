/*
 * Keeps its object across scene loads and calls Messenger.Cleanup whenever disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
	void Awake() {
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public void OnDisable() {
		Messenger.Cleanup();
	}
}
