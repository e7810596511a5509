/*
 * On click, it moves an optional particle effect to the button and plays it. It then has the
 * scene's SceneMapManager show its block view and go to this area's entry type. The particle is
 * stopped 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Map button area.
/// </summary>
public class MapBtnArea : BaseButton
{
	public AudioClip _vo;
	public Particle2DSystem _particle;
	public SceneMapManager.MAP_ENTRY_TYPE _entryType = SceneMapManager.MAP_ENTRY_TYPE.NONE;

	protected override void OnStart ()
	{
		base.OnStart ();
	}

	/// <summary>
	/// Raises the click event.
	/// </summary>
	public override void OnClick ()
	{
		base.OnClick ();

		// Show particle
		if (null != _particle) {
			float z = _particle.transform.localPosition.z;
			Vector3 localPosition = this.transform.localPosition;
			// Local units are divided by 100 to place the particle, and its own z is kept.
			_particle.transform.localPosition = new Vector3 (localPosition.x / 100.0f, localPosition.y / 100.0f, z);
			_particle.Play ();
		}

		// Tell manager a action from click button
		SceneMapManager map = GameObject.Find ("SceneMapManager").GetComponent<SceneMapManager> ();
		map.ShowBlockView ();
		RectTransform rcArea = this.GetComponent<RectTransform> ();
		Vector3 pos = rcArea.localPosition;
		float scale = rcArea.localScale.x * 100.0f;
		// Position is divided by scale x times 100: at (200, -100) with scale 1, toPos is (2, -1).
		Vector2 toPos = new Vector2 (pos.x / scale, pos.y / scale);
		map.GotoScene (_entryType, toPos, _vo);

		// Stop particle
		StartCoroutine (StopParticle ());
	}

	IEnumerator StopParticle()
	{
		yield return new WaitForSeconds (1.5f);
		if (null != _particle) {
			_particle.Stop (false);
		}
	}
}
