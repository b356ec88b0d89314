using UnityEngine;

/// <summary>
/// Turns the renderer back on every frame, overriding anything that disabled it.
/// </summary>
public class EnabledRenderer : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		renderer.enabled = true;
	}
}
