using UnityEngine;

public class RotateAround : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Transform Target = transform.parent;
		// Orbits the parent's position around the parent's forward axis at 60 degrees per second,
		// clockwise because of the minus sign. Throws if there is no parent.
		transform.RotateAround(Target.position, Target.forward, -60 * Time.deltaTime);
	}
}
