using UnityEngine;

/// <summary>
/// Holds data only: a model reference and a name string, both set in the inspector.
/// </summary>
public class OriginalGameObjectName : MonoBehaviour {

	public GameObject originalModel;
	public string originalName = "";
	// Use this for initialization
	void Start () {
	}
}
