/*
 * Holds the hand objects whose colliders CharacterControls enables during attacks.
 */
using UnityEngine;

public class CharacterHands : MonoBehaviour {
	public GameObject leftHand;
	public GameObject rightHand;
}
