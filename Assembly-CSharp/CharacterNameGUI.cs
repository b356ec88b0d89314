using UnityEngine;

/// <summary>
/// Draws the object's name in a box to the left of its screen position.
/// </summary>
public class CharacterNameGUI : MonoBehaviour {

	void OnGUI()
	{
		Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
		// WorldToScreenPoint y grows upward and GUI y grows downward, so y is flipped.
		GUI.Box(new Rect(screenPosition.x - Screen.width * 0.2f, Screen.height - screenPosition.y, Screen.width * 0.2f, Screen.height * 0.15f), transform.name);
	}
}
