using UnityEngine;

/// <summary>
/// Draws the object's name in a box to the left of its screen position.
/// </summary>
public class CharacterNameGUI : MonoBehaviour {

	void OnGUI()
	{
		Vector3 hejHopp = Camera.main.WorldToScreenPoint(transform.position);
		// WorldToScreenPoint y grows upward and GUI y grows downward, so y is flipped.
		GUI.Box(new Rect(hejHopp.x - Screen.width * 0.2f, Screen.height - hejHopp.y, Screen.width * 0.2f, Screen.height * 0.15f), transform.name);
	}
}
