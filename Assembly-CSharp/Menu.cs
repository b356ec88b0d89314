using UnityEngine;

/// <summary>
/// Two-page IMGUI menu. The chosen name and fighter are held in statics, so they outlive this
/// component when another level loads.
/// </summary>
public class Menu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		currentPage = Pages.main;
	}

	private enum Pages {
		main,
		characterSelect
	}
	/// <summary>
	/// Selects which page OnGUI draws. Start always sets it to the main page.
	/// </summary>
	private Pages currentPage;
	private string userName = "";
	private bool changeUserName = false;
	/// <summary>
	/// Left unset: Update fills GUImenu.confirmedUserName, the name that the fight reads.
	/// </summary>
	public static string confirmedUserName = "";
	public string userNameMessage = "";
	private string settingsConfirmation = "";
	
	public GameObject lion;
	public GameObject brute;
	
	/// <summary>
	/// Left unset: the Lion and Brute buttons set GUImenu.selectedPlayableCharacter, the fighter
	/// that the fight spawns.
	/// </summary>
	private static GameObject selectedPlayableCharacter;
	
	// Update is called once per frame
	void Update () {
		// Confirm raises this flag only when a name was typed. The copy happens on the next Update,
		// so the check made right after Confirm still sees the old confirmedUserName. A first
		// Confirm with a new name shows the warning, and a second press is needed to load the level.
		if(changeUserName){
			GUImenu.confirmedUserName = userName;
			userName = "";
			userNameMessage = "";
			settingsConfirmation = "Username changed to " + GUImenu.confirmedUserName;
			changeUserName = false;
		}
	}
	
	void OnGUI(){
		switch(currentPage){
		case Pages.main:
			mainMenuPage();
			break;
		case Pages.characterSelect:
			characterSelectPage();
			break;
		}
	}
	
	void mainMenuPage(){
		// Every rect is a fraction of the screen size, so the layout scales with resolution. Here:
		// x 25%, y 30%, width 50%, height 20%.
		if(GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.30f, Screen.width * 0.5f, Screen.height * 0.20f),"Play"))
		{
			// Jumps to the character page when the name or the fighter is missing.
			if(GUImenu.confirmedUserName != "" && GUImenu.selectedPlayableCharacter != null){
				Application.LoadLevel("FightingSceneTest");
			}else{
				currentPage = Pages.characterSelect;
				userNameMessage = "Please enter a username and select a character to play as";
			}
			
		}
		
		if(GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.525f, Screen.width * 0.5f, Screen.height * 0.20f), "Settings"))
		{
			
       		currentPage = Pages.characterSelect;
		}
		if(GUI.Button(new Rect(Screen.width * 0.25f, Screen.height * 0.75f, Screen.width * 0.5f, Screen.height * 0.20f), "Quit"))
		{
       		Application.Quit();
		}
	}
	
	void characterSelectPage(){
		
		// The third argument caps the text field at 10 characters.
		userName = GUI.TextField(new Rect(Screen.width * 0.2f, Screen.height * 0.30f, Screen.width * 0.4f, Screen.height * 0.20f), userName, 10);
		GUI.Label(new Rect(Screen.width * 0.3f, Screen.height * 0.50f, Screen.width * 0.6f, Screen.height * 0.1f), settingsConfirmation);
		
		if(GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.30f, Screen.width * 0.3f, Screen.height * 0.20f), "Confirm name + selection"))
		{
			changeUserName = userName != "";
			// Both checks run before Update copies userName, so they test the previously confirmed
			// name.
			if(GUImenu.confirmedUserName != "" && GUImenu.selectedPlayableCharacter != null){
				Application.LoadLevel("FightingSceneTest");
			}else{
				// Each later check overwrites the message, so the last one that matches is the one
				// shown. The combined message must therefore stay last.
				if(GUImenu.confirmedUserName == ""){
					userNameMessage = "Please enter a username in the settings";
				}
				if(!GUImenu.selectedPlayableCharacter){
					userNameMessage = "Please select a character to play as";
				}
				if(GUImenu.confirmedUserName == "" && !GUImenu.selectedPlayableCharacter){
					userNameMessage = "Please enter a username in the settings and select a character to play as";
				}
			}
			

		}
		
		GUI.Label(new Rect(Screen.width * 0.7f, Screen.height * 0.30f, Screen.width * 0.3f, Screen.height * 0.20f), userNameMessage);
		
		if(GUI.Button(new Rect(Screen.width * 0.2f, Screen.height * 0.80f, Screen.width * 0.2f, Screen.height * 0.20f), "Return"))
		{
			settingsConfirmation = "";
       		currentPage = Pages.main;
		}
		
		if(GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.60f, Screen.width * 0.2f, Screen.height * 0.20f), "Lion"))
		{
			GUImenu.selectedPlayableCharacter = lion;
			
		}
		
		if(GUI.Button(new Rect(Screen.width * 0.2f, Screen.height * 0.60f, Screen.width * 0.2f, Screen.height * 0.20f), "Brute"))
		{
			GUImenu.selectedPlayableCharacter = brute;
			
		}
	}
	
}
