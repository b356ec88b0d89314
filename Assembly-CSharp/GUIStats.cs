using UnityEngine;
using System.Collections;

/*
 * 
 * GUIStats
 * A script that provides the graphical user interface for the game and handles back buttons and other miscelaneous things
 * 
 */

public class GUIStats : MonoBehaviour 
{
	public GUISkin gameSkin;
	public Texture2D healthTexture, healthBoarder;
	GameObject[] characters;

	CameraDevice.FocusMode mFocusMode = CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO;
	
	void Start()
	{
		// Slot 0 holds the player or server fighter and slot 1 the enemy or client fighter. Each
		// row is placed 10% of the screen height lower than the one before.
		characters = new GameObject[2];
		
		CheckForCharacters();
		StartCoroutine(focusCamera());
	}
	
	void OnGUI()
	{
		GUI.skin = gameSkin;
		
		if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.01f, Screen.width*0.1f, Screen.height*0.1f), "Back"))
		{
			Application.LoadLevel(0);
		}
		
		for(int i = 0; i < characters.Length; i ++)
		{
			if(characters[i])
			{
				float health = characters[i].GetComponent<Stats>().actualHealth; // character's health
				float maxHealth = characters[i].GetComponent<Stats>().totalHealth;
				GUI.DrawTexture(new Rect(Screen.width - 250, Screen.height * (0.01f + 0.1f * i), 240, Screen.height * 0.05f), healthBoarder);
				// The group width is health's share of maxHealth, so the 200-pixel bar is clipped to
				// that share. With 80 of 200 health, 80 pixels show.
				GUI.BeginGroup(new Rect(Screen.width - 240, Screen.height * (0.024f + 0.1f * i), health / maxHealth * 200, Screen.height * 0.04f));
				GUI.DrawTexture(new Rect(0,0, 200, Screen.height * 0.025f), healthTexture);
				GUI.EndGroup();
				GUI.Label(new Rect(Screen.width - 240, Screen.height * (-0.01f + 0.1f * i), 230, Screen.height * 0.1f), characters[i].name);
			}
			else
			{
				// An empty slot triggers a new lookup every GUI event, so a fighter that spawns
				// later is picked up without a restart.
				CheckForCharacters();
			}
		}
		
		
	}
	
	void CheckForCharacters()
	{
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			characters[0] = GameObject.FindWithTag("Player");
			characters[1] = GameObject.FindWithTag("Enemy");
		}
		else
		{
			// When networked, only empty slots are filled, so a fighter that is already found is
			// kept.
			if(!characters[0])
			{
				characters[0] = GetComponent<CharacterSpawn>()
								.serverCharacter;
			}
			if(!characters[1])
			{
				characters[1] = GetComponent<CharacterSpawn>()
								.clientCharacter;
				
			}
		}
		
		
	}
	IEnumerator focusCamera()
    {
		if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO))
		{
			mFocusMode = CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO;
		}
		
		yield return new WaitForSeconds(5);
		 
		 // Each pass requests a single trigger-auto focus and then starts a fresh coroutine after
		 // the wait, so the camera refocuses every 5 seconds for as long as this object lives.
		 StartCoroutine(focusCamera());
	}
	
}
