/*
 * Runs the start menu as a state machine: OnGUI runs on every GUI pass, draws the one screen
 * picked by the integer state, and button handlers change state to move between screens. Choosing
 * a character writes static skin, skybox and prefab fields and spawns a spinning preview copy
 * tagged "lion" or "Cyborg", which DestroyTempGameObjects later finds by tag and removes. The
 * rounds and wager screens write straight into FightCompletion's static counters and lists before
 * scene 1 is loaded. In multiplayer the server keeps four parallel player lists, fills them from
 * client RPCs and rebroadcasts them so every client rebuilds the same entries in the same index
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Calls to networkView.RPC go through the NetworkView component, so the object carrying this
/// script also needs one for the multiplayer screens to work.
/// </summary>
public class GUImenu : MonoBehaviour {
	//define guiskins for separate characters, also used to choose which one is to be activated when game begins
	public GUISkin	    Cyborgskin;
	public GUISkin	    Lionskin;
	/// <summary>
	/// startskin is the skin in use until a character is picked, and Start gives it a smaller font
	/// on short screens.
	/// </summary>
	public GUISkin	    startskin;
	
	//define menu skin
	public static GUISkin currentskin;
	
	//define texture for logo on main menu
	public Texture2D BeerMatText;

	//Fonts being changed for low resolutions such as all iphones
	public Font		    startSmall;
	/// <summary>
	/// These fonts are put into the three skins by Start when the screen is under 640 pixels high.
	/// </summary>
	public Font		    robotSmall;
	public Font		    lionSmall;
	
	//define menu states used to move between wanted state
	private int state;
	/// <summary>
	/// Play and Multiplayer go to their screens only when both characterchosen and namechosen are
	/// true. Otherwise they send the player to settings first.
	/// </summary>
	private bool characterchosen;
	private bool namechosen;
	
	//spinning characters to show which character is which
	public Material	startSky;
	public Material	lionsky;
	public Material	Cyborgsky;
	/// <summary>
	/// The skin and skybox are static, so they keep their values for as long as the class is loaded
	/// and are not tied to this menu object.
	/// </summary>
	public static Material currentSkyBox;
	
	//variables to set tracability and ensure the game cannot progress without complete tasks
	private bool settings;
	/// <summary>
	/// ChangeWagersArray raises this flag while it resizes the wager lists, and the wager rows are
	/// drawn only while it is false.
	/// </summary>
	private bool changingValues;
	/// <summary>
	/// This is set by InstantTempGameCharacters and cleared by DestroyTempGameObjects. Play reads
	/// it so that a new preview is spawned only when none exists.
	/// </summary>
	private bool spinningCharacterBool;
	/// <summary>
	/// The Play or Back-to-menu button on the wager screens is hidden until "Confirm amount" has
	/// been pressed.
	/// </summary>
	private bool confirmedwagers;
	
	//Prebuilt character objects
	public GameObject   Cyborg;
	public GameObject	Lion;
	/// <summary>
	/// The spin prefabs are used only for the menu preview. Lion and Cyborg are the prefabs stored
	/// as the playable choice.
	/// </summary>
	public GameObject	spinlion;
	public GameObject	SpinCyborg;
	
	//store which of the characters are selected
	private int selectedCharacter;
	
	//enemy game object and selected character
	public static GameObject enemyGame;
	/// <summary>
	/// This stays null until a choose button is pressed. Handlers use that null to skip respawning
	/// a preview that was never chosen.
	/// </summary>
	public static GameObject selectedPlayableCharacter;

	//used to store temporary object for spinning in menu background
	public GameObject spinningCharacter;
	/// <summary>
	/// spinningCharacter holds the prefab last passed to InstantTempGameCharacters, not the spawned
	/// copy. This string holds the tag given to that copy, and together they let a preview be
	/// respawned.
	/// </summary>
	private string spinningCharacterString = string.Empty;

	//store enemy game object
	public static GameObject selectedEnemyCharacter;

	//variables for wagers asked for at the start
	private int currentAmountOfWagers;

	//variables for multiplayer to ensure data isnt being changed when gameplay is running
	private bool wantingToConnect;
	/// <summary>
	/// The lobby shows this text after the player count, and its wording changes with the count.
	/// </summary>
	private string networkMessage = "connected";
	/// <summary>
	/// This list keeps the same index order as networkPlayers and the two static player lists.
	/// </summary>
	private List<int> networkPlayersSelectedCharacterInt = new List<int>();

	//variables to be used during menu setup
	private string userName = "Insert Username";
	private string settingsConfirmation = string.Empty;
	private string errormessage = string.Empty;
	/// <summary>
	/// This backs the rounds text field. It is kept to digits only and clamped to at most 5.
	/// </summary>
	private string numberOfRoundsString = "2";
	private string numberOfWagers = "0";
	private string currentcharacter = string.Empty;

	//text variables
	private string instructions = "To play the game the two different markers must be printed and present. Each player must look at the markers through the in game camera to see their characters; both characters must be present for battle. The battle can then commence. " +
    "Each player has 4 attacks of which two are immediately accessible. The other two can only be accessed after using the main two attacks.";
	/// <summary>
	/// This is the starting text of the LAN address field. The user finishes typing the host
	/// address here.
	/// </summary>
	private string IPAddress = "192.168.";

	
	//Multiplayer constructors
	public static bool multiplayerGame = false;				//used as a switch to ensure multiplayer processes correctly and only happens when expected
	public static string confirmedUserName = string.Empty;			//used to send username across network
	/// <summary>
	/// Index x in networkPlayers, networkPlayersNames, networkPlayersSelectedCharacterGameObject
	/// and the private int list all describe the same player, so every add or remove must touch all
	/// four.
	/// </summary>
	public static List<NetworkPlayer> networkPlayers = new List<NetworkPlayer>();	//used to store network players
	public static List<string> networkPlayersNames = new List<string>();			//used to store network players names
	public static List<GameObject> networkPlayersSelectedCharacterGameObject = new List<GameObject>();		//used to store network players characters

	/// <summary>
	/// Start puts every shared static back to its menu default, because statics keep their values
	/// when this scene is entered again.
	/// </summary>
	void Start(){
		//disconnect from network in case an error occured previously, to ensure safety
		if(Network.peerType != NetworkPeerType.Disconnected){
			// Leaving any old session here lets the server or client buttons open a new one.
			Network.Disconnect();
		}
		
		//editing fonts for htc hero as the text takes up too much space
		if(Screen.height < 640){
			// Smaller fonts keep the button labels inside their rectangles on short screens.
			startskin.font = startSmall;
			Cyborgskin.font = robotSmall;
			Lionskin.font = lionSmall;
		}

		//reset menu variables to blank, ensuring nothing has been saved from a previous state machine reset
		currentskin = startskin;
		currentSkyBox = startSky;
		// The enemy defaults to the Cyborg prefab.
		enemyGame = Cyborg;
		selectedEnemyCharacter = enemyGame;
		// New lists are made rather than emptied in place, so no player data from an earlier
		// session stays in them.
		networkPlayers = new List<NetworkPlayer>();
		networkPlayersNames = new List<string>();
		networkPlayersSelectedCharacterGameObject = new List<GameObject>();
		// The fight round counter starts again from zero for each menu visit.
		FightCompletion.roundNumber = 0;
		}
	
	/// <summary>
	/// Unity may call OnGUI several times a frame, for example for layout and for repaint. Each
	/// screen method just draws from current fields, and a state change takes effect on the next
	/// call.
	/// </summary>
	void OnGUI(){
		//running screens appropriate for current state of the start menu
		if(state == 0){
			showmainmenu();
		}
		
		if(state == 1){
			showsettings();
		}
		
		if(state == 2){
			showGameFeatures();
		}

		if(state == 3){
			ShowMultiplayerScreen();
		}

		if(state == 4){
			ShowHostConnectionScreen();
		}

		if(state == 5){
			MultiplayerLanConnection();
		}

		if(state == 6){
			MultiplayerInternetConnection();
		}

		if(state == 7){
			ShowMultiplayerWagers();
		}

		if(state == 8)
		{
			ShowInstructions();
		}
	}

	//show instructions screen
	void ShowInstructions(){
		// Every screen sets GUI.skin first, because the skin follows the chosen character and can
		// change between calls.
		GUI.skin = currentskin;
		GUI.Box(new Rect(Screen.width*0.127f, Screen.height*0.2f, Screen.width*0.75f, Screen.height*0.75f), instructions);

		if(GUI.Button(new Rect(Screen.width * 0.575f, Screen.height * 0.075f, Screen.width * 0.3f, Screen.height * 0.1f), "Return")){
			state = 0;
		}
	}
	
	/// <summary>
	/// The main menu has two layouts, iPhone and everything else, with the same button logic and
	/// different vertical positions. Changes to the logic must be made in both branches.
	/// </summary>
	void showmainmenu(){
		//variable GUI skin for each character
		GUI.skin = currentskin;

		//Banner at the top of the screen, show the logo on screen
		GUI.Label( new Rect (Screen.width*0.125f,Screen.height*0.01f,Screen.width*0.75f,Screen.height*0.15f),BeerMatText);

		//due to low resolution values and limited screen space a new layout is created for a iphone, more buttons need to be shown so layout changes to suit.
		if(SystemInfo.operatingSystem.StartsWith("iPhone") == false){
			//play button, checks weather the player has chosen his character and username, if not then the game automatically sends the player to menu to do this
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.145f, Screen.width*0.5f, Screen.height*0.15f), "Play")) {
				// With a missing name or character the player goes to settings. The name field is
				// reset to its placeholder, and if a character was already chosen its preview is
				// spawned again from the remembered prefab and tag.
				if(characterchosen==false || namechosen==false){
					state = 1;
					userName = "Insert Username";
					if (selectedPlayableCharacter != null){
						InstantTempGameCharacters(spinningCharacter, spinningCharacterString);
					}
				}
				else {
					// A preview is respawned only when the previous one was destroyed. The tag
					// comes from the stored prefab's own tag.
					if( spinningCharacterBool == false){
						InstantTempGameCharacters(spinningCharacter, spinningCharacter.tag);
					}
					state = 2;
				}
			}

			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.32f, Screen.width*0.5f, Screen.height*0.15f), "Instructions")){
				state = 8;
			}

			//settings button, switches state to change where the menu is at
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.495f, Screen.width*0.5f, Screen.height*0.15f), "Settings")) {
				// Setting settings to true makes the features screen show "Back to menu" instead
				// of "Play game".
				state = 1;
				settings = true;
				if (selectedPlayableCharacter != null){
					InstantTempGameCharacters(spinningCharacter, spinningCharacterString);
				}
			}

			//to enter multiplayer choice menu, this has the side effect of also clearing the wagers to ensure nothing happens when doing wagers later
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.67f, Screen.width*0.5f, Screen.height*0.15f), "Multiplayer")) {
				// multiplayerGame is set before the player commits. The Return buttons on the
				// settings and multiplayer choice screens set it back to false.
				multiplayerGame = true;
				// Clearing both wager lists and zeroing currentAmountOfWagers keeps that counter
				// equal to the list length, which ChangeWagersArray depends on.
				FightCompletion.wagers.RemoveRange(0,FightCompletion.wagers.Count);
				FightCompletion.wagersPerson.RemoveRange(0,FightCompletion.wagersPerson.Count);
				currentAmountOfWagers = 0;
				if(characterchosen==false || namechosen==false){
					state = 1;
					userName = "Insert Username";
					if (selectedPlayableCharacter != null){
						InstantTempGameCharacters(spinningCharacter, spinningCharacterString);
					}
				}
				else {
					state = 3;
				}

			}
			
			//to quit the game
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.845f, Screen.width*0.5f, Screen.height*0.15f), "Quit")) {
					// Application.Quit has no effect when the game runs inside the Unity editor.
					Application.Quit();
			}
		}

		else{
			//play button, checks weather the player has chosen his character and username, if not then the game automatically sends the player to menu to do this
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.2f, Screen.width*0.5f, Screen.height*0.15f), "Play")) {
				// This is the same Play flow as the other layout; only the button rectangles
				// differ.
				if(characterchosen==false || namechosen==false){
					state = 1;
					userName = "Insert Username";
					if (selectedPlayableCharacter != null){
						InstantTempGameCharacters(spinningCharacter, spinningCharacterString);
					}
				}
				else {
					if( spinningCharacterBool == false){
						InstantTempGameCharacters(spinningCharacter, spinningCharacter.tag);
					}
					state = 2;
				}
			}
			
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.375f, Screen.width*0.5f, Screen.height*0.15f), "Instructions")){
				state = 8;
			}

			//settings button, switches state to change where the menu is at
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.55f, Screen.width*0.5f, Screen.height*0.15f), "Settings")) {
				state = 1;
				settings = true;
				if (selectedPlayableCharacter != null){
					InstantTempGameCharacters(spinningCharacter, spinningCharacterString);
				}
			}
			
			//to enter multiplayer choice menu, this has the side effect of also clearing the wagers to ensure nothing happens when doing wagers later
			if(GUI.Button(new Rect(Screen.width*0.25f, Screen.height*0.725f, Screen.width*0.5f, Screen.height*0.15f), "Multiplayer")) {
				multiplayerGame = true;
				FightCompletion.wagers.RemoveRange(0,FightCompletion.wagers.Count);
				FightCompletion.wagersPerson.RemoveRange(0,FightCompletion.wagersPerson.Count);
				currentAmountOfWagers = 0;
				if(characterchosen==false || namechosen==false){
					state = 1;
					userName = "Insert Username";
					if (selectedPlayableCharacter != null){
						InstantTempGameCharacters(spinningCharacter, spinningCharacterString);
					}
				}
				else {
					state = 3;
				}
				
			}
		}
	}
	
	/// <summary>
	/// On the settings screen the player enters a username and picks Lion or Cyborg. Each pick
	/// swaps the skin, the skybox and the spinning preview at once.
	/// </summary>
	void showsettings(){
		//changing GUI skin to appropriate character type
		GUI.skin = currentskin;

		//to change the skybox to correct coloured version to suit the character choice
		RenderSettings.skybox = currentSkyBox;

		//textfield to enter in username
		userName = GUI.TextField(new Rect(Screen.width*0.02f, Screen.height*0.02f, Screen.width*0.48f, Screen.height*0.1f), userName, 15);

		//lable to show username was not valid when entered
		GUI.Label(new Rect(Screen.width*0.51f, Screen.height*0.25f, Screen.width*0.49f, Screen.height*0.15f), errormessage);

		//label to confirm username has been changed when pressing confirm button
		GUI.Label( new Rect (Screen.width*0.51f,Screen.height*0.12f,Screen.width*0.5f,Screen.height*0.15f),settingsConfirmation);
		
		//confirm name and selection button, also starts the game
		if(GUI.Button(new Rect(Screen.width*0.02f, Screen.height*0.475f, Screen.width*0.48f, Screen.height*0.28f), "Confirm name\n+\nselection")) {
			// The placeholder text and an empty field are both rejected. In that case namechosen
			// keeps its earlier value and confirmedUserName is not changed.
			if(userName == "Insert Username" || userName == string.Empty){
				settingsConfirmation = "Enter vailid username";
			}
			else{
				changeusername();
				errormessage = string.Empty;
			}

			// The character check runs after the name check, so it decides which error text is
			// finally shown.
			if(characterchosen == false){
				errormessage = "Username or character not set, please try again";
			}
			else {
				errormessage = string.Empty;
			}

			// After confirming, single player goes to the rounds and wagers screen (2) and
			// multiplayer goes to the connection choice screen (3).
			if(characterchosen == true && namechosen == true){
				if(multiplayerGame == false){
					state = 2;
				}
				else{
					state = 3;
				}
			}

		}

		//label to show that a new character has been chosen after button is pressed
		GUI.Label( new Rect (Screen.width*0.51f,Screen.height*0.01f,Screen.width*0.5f,Screen.height*0.2f),"Selected Character:\n" + currentcharacter);
				
		//button to go back to main menu (disables settings variable for game reference)
		if(GUI.Button(new Rect(Screen.width*0.02f, Screen.height*0.775f, Screen.width*0.48f, Screen.height*0.2f), "Return")){
			// Return removes the preview, sets settings back to false and switches the game back
			// to single player.
			settingsConfirmation = string.Empty;
			state = 0;
			settings = false;
			DestroyTempGameObjects();
			multiplayerGame = false;		//stops game thinking its playing multiplayer, changes game to singleplayer
		}
		
		//choose lion button, changes character and skybox vairables, also changes the temporary character through use of other variables
		if(GUI.Button(new Rect(Screen.width*0.28f, Screen.height*0.15f, Screen.width*0.22f, Screen.height*0.3f), "Choose\nLion\nCharacter")) {
			// Picking Lion sets the prefab, the skin and the skybox together, so the next GUI pass
			// already uses the Lion look.
			selectedPlayableCharacter = Lion;
			characterchosen = true;
			currentcharacter = "Lion";
			currentskin = Lionskin;
			currentSkyBox = lionsky;
			
			if (selectedPlayableCharacter != null){
				// Any earlier preview is destroyed by tag before the new one is spawned, so only
				// one preview is in the scene. The tag strings must match those searched in
				// DestroyTempGameObjects, including case.
				DestroyTempGameObjects();
				InstantTempGameCharacters(spinlion, "lion");
			}
			
			selectedPlayableCharacter = Lion;
			// 0 is the Lion code sent over the network and turned back into a prefab by
			// UpdateSelectedGameObjectList.
			selectedCharacter = 0;
		}
		
		//choose cyborg button, changes character and skybox vairables, also changes the temporary character through use of other variables
		if(GUI.Button(new Rect(Screen.width*0.02f, Screen.height*0.15f, Screen.width*0.22f, Screen.height*0.3f), "Choose\nCyborg\nCharacter")) {
				selectedPlayableCharacter = Cyborg;
				characterchosen = true;
				currentcharacter = "Cyborg";
				currentskin = Cyborgskin;
				currentSkyBox = Cyborgsky;
			
			if (selectedPlayableCharacter != null){
				DestroyTempGameObjects();
				InstantTempGameCharacters(SpinCyborg, "Cyborg");
			}
			
			selectedPlayableCharacter = Cyborg;
			// 1 is the Cyborg code used in the same mapping.
			selectedCharacter = 1;
		}
	}

	/// <summary>
	/// This screen sets the round count and the wager list for single player. Its values go
	/// straight into FightCompletion on every pass.
	/// </summary>
	void showGameFeatures(){
		//changing GUI skin to appropriate current character
		GUI.skin = currentskin;

		//rounds lable
		GUI.Box(new Rect (Screen.width*0.01f,Screen.height*0.26f,Screen.width*0.38f,Screen.height*0.1f),"Number of rounds");

		//textfield entry of rounds
		numberOfRoundsString = GUI.TextField(new Rect(Screen.width*0.15f, Screen.height*0.38f, Screen.width*0.1f, Screen.height*0.1f), numberOfRoundsString, 2);
		// Non-digit characters are removed and the value is clamped to 5. For example, "a3"
		// becomes "3" and "9" becomes "5". The field allows two characters, so "12" also becomes
		// "5".
		numberOfRoundsString = Regex.Replace(numberOfRoundsString, "[^0-9]", string.Empty);
		if(numberOfRoundsString != string.Empty && int.Parse(numberOfRoundsString) > 5){
			numberOfRoundsString = "5";
		}
		// An empty field leaves totalRounds at its last value, and int.Parse is never given an
		// empty string.
		if(numberOfRoundsString != string.Empty){
		FightCompletion.totalRounds = int.Parse(numberOfRoundsString);
		}

		
		//wager size lable
		GUI.Box(new Rect (Screen.width*0.01f,Screen.height*0.01f,Screen.width*0.38f,Screen.height*0.1f),"Amount of wagers");
		
		//textfield entry of wagers
		numberOfWagers = GUI.TextField(new Rect(Screen.width*0.15f, Screen.height*0.135f, Screen.width*0.1f, Screen.height*0.1f), numberOfWagers, 2);
		// Non-digits are removed here too. An empty field becomes "0", so ChangeWagersArray can
		// always parse the text.
		numberOfWagers = Regex.Replace(numberOfWagers, "[^0-9]", string.Empty);
		if(numberOfWagers != string.Empty && int.Parse(numberOfWagers) > 8){
			numberOfWagers = "7";
		}
		if(string.IsNullOrEmpty(numberOfWagers)){
			numberOfWagers = "0";
		}
		
		//button to confirm the amount of wagers and allow simulated winners and losers
		if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.5f, Screen.width*0.38f, Screen.height*0.1f), "Confirm amount")) {
			// Pressing the button resizes both wager lists to the typed amount and shows the Play
			// button.
			ChangeWagersArray();
			confirmedwagers = true;
		}		

		//wager list, ensures there is wagers in the array and we are not changing wager values at this time
		if(FightCompletion.wagers.Count != 0 && changingValues == false){
			for(int x=0; x < FightCompletion.wagers.Count; x++){
				print(FightCompletion.wagersPerson[x]);

				//user entry for wager text
				FightCompletion.wagers[x] = GUI.TextField(new Rect(Screen.width*0.59f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.4f, Screen.height*0.1f), FightCompletion.wagers[x], 30);
				
				//series of buttons to set inside array that someone is winner or loser
				if(FightCompletion.wagersPerson[x] == "winner"){
					if(GUI.Button(new Rect(Screen.width*0.425f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "[W]")){
						FightCompletion.wagersPerson[x] = "winner";
					}
				
					if(GUI.Button(new Rect(Screen.width*0.5f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "L")){
						FightCompletion.wagersPerson[x] = "loser";
					}
				}
				else{
					if(GUI.Button(new Rect(Screen.width*0.425f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "W")){
						FightCompletion.wagersPerson[x] = "winner";
					}
				
					if(GUI.Button(new Rect(Screen.width*0.5f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "[L]")){
						FightCompletion.wagersPerson[x] = "loser";
					}
				}

			}			
		}
		
		//play button, start playing the game
		if(confirmedwagers == true){
			if(settings == false){
				if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.65f, Screen.width*0.38f, Screen.height*0.1f), "Play game")) {
					// The winners array is sized to the round count before scene 1 loads. For
					// example, 3 rounds gives three empty slots.
					FightCompletion.winners = new string[FightCompletion.totalRounds];
					Application.LoadLevel(1);
				}
			}
			else{
				// When settings was opened from the main menu, this button returns there instead
				// of starting a game.
				if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.65f, Screen.width*0.38f, Screen.height*0.1f), "Back to menu")) {
					state = 0;
					settings = false;
					DestroyTempGameObjects();
				}
			}
		}
		
		//destroy temporary character button, returns to settings screen
		if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.8f, Screen.width*0.38f, Screen.height*0.1f), "Back")) {
			// Back leaves the preview in place because the settings screen shows it again.
			settingsConfirmation = string.Empty;
			state = 1;
		}
	}

	//destroy the spinning characters when moving from settings screen, to ensure no character leakage
	void DestroyTempGameObjects(){
		// FindWithTag returns a single object, so cleanup assumes at most one preview of each tag.
		GameObject findCyborg = GameObject.FindWithTag("Cyborg");
		GameObject findLion = GameObject.FindWithTag("lion");

		if(findCyborg != null){
			Destroy(findCyborg);
		}

		if(findLion != null){
			Destroy(findLion);
		}
		// Clearing the flag lets the Play button respawn the preview later.
		spinningCharacterBool = false;
	}

	//instatiate temporary game objects in this part of the method, used to set tag and also keep track of the characters constant spin
	void InstantTempGameCharacters(GameObject charToInstantiate, string gameObjectTag){
		// The preview is spawned at a fixed world position with no rotation.
		GameObject spinningCharacterObject = Instantiate (charToInstantiate, new Vector3(30f,-26.62901f,51.23883f), Quaternion.identity) as GameObject;

		// The copy is given the tag so that DestroyTempGameObjects and ShowMultiplayerScreen can
		// find it by tag.
		spinningCharacterObject.tag = gameObjectTag;
		// The stored value is the prefab, so the same character can be spawned again after the
		// copy has been destroyed.
		spinningCharacter = charToInstantiate;
		spinningCharacterBool = true;
		spinningCharacterString = gameObjectTag;
	}
	
	//function to change username, used instead of function to make multiplayer work
	void changeusername(){
		// confirmedUserName is the static that OnServerInitialized and OnConnectedToServer send to
		// the server.
		confirmedUserName = userName;
		settingsConfirmation = "Username changed to " + confirmedUserName;
		namechosen = true;
	}
	
	//change amount of wagers in the game, uses RPC functionality for multiplayer
	[RPC]
	void ChangeWagersArray(){
		changingValues = true;
		// Example: with 2 wagers and "5" typed, x runs from 2 to 4, which adds three pairs and
		// raises currentAmountOfWagers to 5. This assumes the counter equals the list length.
		if(int.Parse(numberOfWagers) > FightCompletion.wagers.Count){
			print ("add wagers");
			for(int x = currentAmountOfWagers; x < int.Parse (numberOfWagers); x++){
				FightCompletion.wagers.Add("Insert Wager");
				FightCompletion.wagersPerson.Add("loser");
				currentAmountOfWagers++;
			}
		}
		
		// Example: with 5 wagers and "3" typed, x runs from 4 down to 3. Removing from the end
		// keeps the text of the earlier wagers.
		if(int.Parse(numberOfWagers) < FightCompletion.wagers.Count){
			print ("remove wagers    " + FightCompletion.wagers.Count + "     " + numberOfWagers);
			
			for(int x = (FightCompletion.wagers.Count-1); x >= int.Parse (numberOfWagers); x--){
				FightCompletion.wagers.RemoveAt(x);
				FightCompletion.wagersPerson.RemoveAt(x);

				print( x + "     " + FightCompletion.wagers.Count);
				currentAmountOfWagers--;
			}
		}
		changingValues = false;
	}
	
	
	//the following code is mostly for multiplayer network functionality, also has the menu for it
	void ShowMultiplayerScreen(){
		// Both previews are looked up before the buttons are drawn so that Return can destroy
		// whichever one exists.
		GameObject spinCy = GameObject.FindWithTag("Cyborg");
		GameObject spinLi = GameObject.FindWithTag("lion");

		GUI.skin = currentskin;

		//button to change state to go to lan/wifi screen
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.3f, Screen.height*0.2f), "LAN / Wi-Fi")) {
			state = 5;
		}

		//button to change state to go to the internet (master server) screen
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.4f, Screen.width*0.3f, Screen.height*0.2f), "Internet")) {
			state = 6;
		}

		//returning to main menu from choice screen, destroying temporary spinning characters as well
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.6f, Screen.width*0.3f, Screen.height*0.2f), "Return")) {
			// Returning from the choice screen goes back to single player and removes the previews
			// directly.
			multiplayerGame = false;
			state = 0;
			if(spinCy != null){
				Destroy(spinCy);
			}
			if(spinLi != null){
				Destroy(spinLi);
			}
		}
	}

	//setting multiplayer wagers, again uses RPC functions and is in line with singleplayer menu
	void ShowMultiplayerWagers(){
		// This screen matches showGameFeatures except in two places: Play game sends everything to
		// the other peers through RPCs, and Back returns to the lobby.
		GUI.skin = currentskin;

		GUI.Box(new Rect (Screen.width*0.01f,Screen.height*0.26f,Screen.width*0.38f,Screen.height*0.1f),"Number of rounds");
		
		numberOfRoundsString = GUI.TextField(new Rect(Screen.width*0.15f, Screen.height*0.38f, Screen.width*0.1f, Screen.height*0.1f), numberOfRoundsString, 2);
		numberOfRoundsString = Regex.Replace(numberOfRoundsString, "[^0-9]", string.Empty);
		if(numberOfRoundsString != string.Empty && int.Parse(numberOfRoundsString) > 5){
			numberOfRoundsString = "5";
		}
		if(numberOfRoundsString != string.Empty){
			FightCompletion.totalRounds = int.Parse(numberOfRoundsString);
		}
		
		
		//wager size lable
		GUI.Box(new Rect (Screen.width*0.01f,Screen.height*0.01f,Screen.width*0.38f,Screen.height*0.1f),"Amount of wagers");
		
		//textfield entry of wagers
		numberOfWagers = GUI.TextField(new Rect(Screen.width*0.15f, Screen.height*0.135f, Screen.width*0.1f, Screen.height*0.1f), numberOfWagers, 2);
		numberOfWagers = Regex.Replace(numberOfWagers, "[^0-9]", string.Empty);
		if(numberOfWagers != string.Empty && int.Parse(numberOfWagers) > 8){
			numberOfWagers = "7";
		}
		if(string.IsNullOrEmpty(numberOfWagers)){
			numberOfWagers = "0";
		}
		
		//button to confirm the amount of wagers and array
		if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.5f, Screen.width*0.38f, Screen.height*0.1f), "Confirm amount")) {
			ChangeWagersArray();
			confirmedwagers = true;
		}		
		
		//wager list y value =  (0.01f + 0.11f * x), x8
		if(FightCompletion.wagers.Count != 0 && changingValues == false){
			for(int x=0; x < FightCompletion.wagers.Count; x++){
				print(FightCompletion.wagersPerson[x]);
				
				FightCompletion.wagers[x] = GUI.TextField(new Rect(Screen.width*0.59f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.4f, Screen.height*0.1f), FightCompletion.wagers[x], 30);
				
				if(FightCompletion.wagersPerson[x] == "winner"){
					if(GUI.Button(new Rect(Screen.width*0.425f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "[W]")){
						FightCompletion.wagersPerson[x] = "winner";
					}
					
					if(GUI.Button(new Rect(Screen.width*0.5f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "L")){
						FightCompletion.wagersPerson[x] = "loser";
					}
				}
				else{
					if(GUI.Button(new Rect(Screen.width*0.425f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "W")){
						FightCompletion.wagersPerson[x] = "winner";
					}
					
					if(GUI.Button(new Rect(Screen.width*0.5f, Screen.height*(0.01f + 0.11f * x), Screen.width*0.06f, Screen.height*0.1f), "[L]")){
						FightCompletion.wagersPerson[x] = "loser";
					}
				}
			}			
		}
		
		if(confirmedwagers == true){
			if(settings == false){
				if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.65f, Screen.width*0.38f, Screen.height*0.1f), "Play game")) {
					//loading level on both client and server based on RPC functions
					networkView.RPC("ChangeRounds", RPCMode.Others, FightCompletion.totalRounds);

					// Each wager is sent with its index and side. Receivers append the wagers in
					// the order the calls arrive.
					for(int x = 0; x < FightCompletion.wagers.Count; x++){
						print("update wagers array at " + x);
						networkView.RPC ("ChangeWagers", RPCMode.Others, FightCompletion.wagers[x], x, FightCompletion.wagersPerson[x]);
					}
					// RPCMode.All includes the sender, so the host loads scene 1 together with the
					// clients.
					networkView.RPC ("LoadNetworkLevel", RPCMode.All);
					// The host sizes its own winners array here, while clients size theirs in
					// ChangeRounds.
					FightCompletion.winners = new string[FightCompletion.totalRounds];
				}
			}
			else{
				if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.65f, Screen.width*0.38f, Screen.height*0.1f), "Back to menu")) {
					state = 0;
					settings = false;
					DestroyTempGameObjects();
				}
			}
		}
		
		//back button, state machine to return to host connection
		if(GUI.Button(new Rect(Screen.width*0.01f, Screen.height*0.8f, Screen.width*0.38f, Screen.height*0.1f), "Back")) {
			settingsConfirmation = string.Empty;
			// Back returns to the lobby (4), not to the main menu.
			state = 4;
		}
	}

	//series of RPC functions used to send variables across the network at same time	
	[RPC]
	void ChangeRounds(int numberOfRounds){
		//the rounds menu only allows between 0 and 5 rounds
		if(numberOfRounds < 0 || numberOfRounds > 5){
			return;
		}
		// Example: 3 gives a winners array of three empty slots and sets totalRounds to 3.
		FightCompletion.winners = new string[numberOfRounds];
		FightCompletion.totalRounds = numberOfRounds;
		print(numberOfRounds);
	}

	[RPC]
	void ChangeWagers(string wager, int arrayIndex, string wagersPersonString){
		// The wager and its side are appended. arrayIndex is used only for a bounds-checked log
		// line.
		FightCompletion.wagersPerson.Add (wagersPersonString);
		FightCompletion.wagers.Add(wager);
		if(arrayIndex >= 0 && arrayIndex < FightCompletion.wagers.Count){
			print(FightCompletion.wagers[arrayIndex]);
		}
	}
	
	//series for connecting across LAN or Wifi
	void MultiplayerLanConnection(){
		// The LAN screen either hosts a server or connects to a typed address, both on port 25000.
		GUI.skin = currentskin;
		
		//start server
		if(GUI.Button(new Rect(Screen.width*0.6f, Screen.height*0.2f, Screen.width*0.3f, Screen.height*0.2f), "Start  server")){
			// Arguments: one allowed connection, port 25000, and NAT punch-through turned on when
			// the machine has no public address.
			Network.InitializeServer(1, 25000, !Network.HavePublicAddress());

			// Hosting hides the address field.
			wantingToConnect = false;
		}

		//ask for IP address
		if(wantingToConnect == true){
			// The address field appears only after Connect has been pressed once.
			IPAddress = GUI.TextField(new Rect(Screen.width*0.01f, Screen.height*0.45f, Screen.width*0.98f, Screen.height*0.2f), IPAddress);
		}

		//button to join server
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.3f, Screen.height*0.2f), "Connect")){
			// The first press only reveals the address field. The next press connects to the typed
			// address on port 25000, the port the server listens on.
			if(wantingToConnect == false){
                wantingToConnect = true;
            }
			else{
				Network.Connect(IPAddress, 25000);
			}
		}
		
		//return button
		if(GUI.Button(new Rect(Screen.width*0.35f, Screen.height*0.7f, Screen.width*0.3f, Screen.height*0.2f), "Return")){
			// Returning also hides the address field again.
			state = 3;
			wantingToConnect = false;
		}
	}

	//series of nodes to connect through master server
	void MultiplayerInternetConnection(){
		GUI.skin = currentskin;

		
		//host is initialising again
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.3f, Screen.height*0.2f), "Start  server")){
			//protect server to allow, registering host
			Network.InitializeServer(32, 25000,!Network.HavePublicAddress());
			// The host registers with the master server under a game type string. Clients must
			// request the host list with the same string to find it. A successful registration
			// moves to the wager screen through OnMasterServerEvent.
			MasterServer.RegisterHost("BeerMatFighting 1v1","Beer mat fighting Northgate Uni","Fight! Fight!" );
		}

		//debug join internet server
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.5f, Screen.width*0.3f, Screen.height*0.2f), "Debug server")){
			// Clearing the host list first drops old hosts. The reply arrives later, so the list
			// is polled on every GUI pass.
			MasterServer.ClearHostList();
			MasterServer.RequestHostList("BeerMatFighting 1v1");
		}

		// One button is drawn for each host found, labelled with that host's comment.
		if(MasterServer.PollHostList().Length != 0){
			HostData[] resoults = MasterServer.PollHostList();
				
			for(int x = 0; x < resoults.Length; x++){
				if(GUI.Button(new Rect(Screen.width*0.5f, Screen.height*(0.2f + 0.1f * x), Screen.width*0.3f, Screen.height*0.1f), resoults[x].comment)){
					// The joined address string is used only for the log line. Network.Connect is
					// given the whole address array and the host's own port.
					string[] servers = resoults[x].ip;					
					string ipAddress = string.Empty;					
					int ipPort = 25000;					
					ipPort = resoults[x].port;
						
					for(int y = 0; y < servers.Length; y++){
						ipAddress += servers[y];
					}
					print("Server to connect to: " + ipAddress + "  " + ipPort);
					Network.Connect(servers,ipPort);
				}
			}
		}
		
		//return
		if(GUI.Button(new Rect(Screen.width*0.02f, Screen.height*0.775f, Screen.width*0.48f, Screen.height*0.2f), "Return")){
			state = 3;
		}
	}

	//show the connection approved screen information
	void ShowHostConnectionScreen(){
		// The lobby screen: the server shows its address, the player list and the Wagers button,
		// and clients show the player list. Both have Disconnect.
		GUI.skin = currentskin;
		string ipAddress = string.Empty;
		ipAddress += Network.player.ipAddress;
		
		if(Network.peerType == NetworkPeerType.Server){
			GUI.Label(new Rect(Screen.width*0.01f, Screen.height*0.01f, Screen.width*1.0f, Screen.height*0.2f),"Your Server IP " + ipAddress);
			
			// Wording by count: 0 gives "players connected.", 1 gives "player connected." and more
			// than 1 ends with a colon before the list.
			if(networkPlayers.Count == 0){
				networkMessage = "players connected.";
			}
			if(networkPlayers.Count == 1){
				networkMessage = "player connected.";
			}
			if(networkPlayers.Count > 1){
				networkMessage = "players connected:";
			}


			//as only the host can initialise wagers, only the host can chage state to the screen
			if(networkPlayers.Count > 1){
				// The host adds itself to the list, so a count above 1 means at least one client
				// has joined. Opening the wager screen empties all wager state first.
				if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.3f, Screen.height*0.2f),"Wagers")){
					FightCompletion.wagers.RemoveRange(0,FightCompletion.wagers.Count);
					FightCompletion.wagersPerson.RemoveRange(0,FightCompletion.wagersPerson.Count);
					currentAmountOfWagers = 0;
					numberOfWagers = "0";
					state = 7;
				}
			}

			GUI.Label(new Rect(Screen.width*0.5f, Screen.height*(0.2f), Screen.width*0.4f, Screen.height*0.2f),networkPlayers.Count + " " + networkMessage); 
		
			//ensuring we are not accessing the arrays out of sequence to prevent overflows
			for(int x = 0; x < networkPlayers.Count; x++){
				// Each label reads index x from the name list and the prefab list, so these lists
				// must stay the same length as networkPlayers.
				GUI.Label(new Rect(Screen.width*0.5f, Screen.height*(0.3f + 0.21f * x), Screen.width*0.4f, Screen.height*0.2f), networkPlayersNames[x] + " using:\n " + networkPlayersSelectedCharacterGameObject[x].name);
			}
		}
	
		// A client's list is rebuilt from the server's SendPlayerInformationToEveryone calls.
		if(Network.peerType == NetworkPeerType.Client){
			GUI.Label(new Rect(Screen.width*0.5f, Screen.height*(0.2f), Screen.width*0.5f, Screen.height*0.2f),"Players in game: ");
			
			for(int x = 0; x < networkPlayers.Count; x++){
				GUI.Label(new Rect(Screen.width*0.5f, Screen.height*(0.4f + 0.21f * x), Screen.width*0.5f, Screen.height*0.2f), networkPlayersNames[x] + " using:\n" + networkPlayersSelectedCharacterGameObject[x].name);
			}
		}
		
		//disconnect
		if(GUI.Button(new Rect(Screen.width*0.1f, Screen.height*0.5f, Screen.width*0.3f, Screen.height*0.2f),"Disconnect")){
			// The server first tells every client to run ForceDisconnect, then leaves the session
			// itself.
			if(Network.peerType == NetworkPeerType.Server){
				networkView.RPC("ForceDisconnect", RPCMode.Others);
			}
			Network.Disconnect();
			// This is called directly, not as an RPC, so it empties only this peer's lists.
			SendClearArrays();
			MasterServer.UnregisterHost();
			state = 3;
		}			
	}

	//automatically change state when connecting through master server
	void OnMasterServerEvent (MasterServerEvent msEvent){
		// Registering with the master server goes straight to the multiplayer wager screen.
		if(msEvent == MasterServerEvent.RegistrationSucceeded){
			state = 7;
		}
	}

	//what happens when the user connects to the server side, send connected players variable
	void OnConnectedToServer(){
		Debug.Log ("Connected to server");
		// The client sends its name, its own NetworkPlayer and its character code to the server
		// only, then opens the lobby.
		networkView.RPC("SendUserNameToServer", RPCMode.Server, confirmedUserName, Network.player, selectedCharacter);
		state = 4;
	}

	//what happens when the server is instantiated, add client variables to server arrays
	void OnServerInitialized(){
		print ("Server Initialized");
		// The host adds itself first, so it is always index 0 in the server's lists.
		networkPlayersNames.Add(confirmedUserName);
		networkPlayers.Add (Network.player);
		networkPlayersSelectedCharacterInt.Add(selectedCharacter);

		//update the game object list
		UpdateSelectedGameObjectList(selectedCharacter);
		state = 4;
	}

	//when a player connects to the server
	void OnPlayerConnected(NetworkPlayer player){
		print("Client connected to the server");
	}

	//clearing arrays when a network player disconnects to level the server up
	void OnPlayerDisconnected(NetworkPlayer player){
		// When a player drops, the entry at the matching index is removed from all four parallel
		// lists.
		for (int x = 0; x < networkPlayers.Count; x++){
			if(networkPlayers[x] == player){
				networkPlayers.RemoveAt(x);
				networkPlayersNames.RemoveAt(x);
				networkPlayersSelectedCharacterInt.RemoveAt (x);
				networkPlayersSelectedCharacterGameObject.RemoveAt(x);
			}
		}
	}
	
	//the following variables are RPC functions used to start the network level
	[RPC]
	void LoadNetworkLevel(){
		// Scene 1 is loaded on every peer that receives this call.
		Application.LoadLevel(1);
	}

	//sending clients information from server switch
	[RPC]
	void SendUserNameToServer(string nameToSend, NetworkPlayer player, int selectedCharacterInt){
		// This runs on the server. It adds the new player, tells clients to empty their lists,
		// then resends the full list so each client rebuilds it in the server's order.
		print ("Recieved RPC message from client");
		networkPlayersNames.Add(nameToSend);
		networkPlayers.Add (player);
		networkPlayersSelectedCharacterInt.Add(selectedCharacterInt);

		//update the game object list
		UpdateSelectedGameObjectList(selectedCharacterInt);
		print(nameToSend + "   " + player.ipAddress + "   " + Network.player.ipAddress);

		//clear all arrays at once on the clients
		networkView.RPC("SendClearArrays", RPCMode.Others);

		//send playerinformation to other players after arrays were cleared
		for(int x = 0; x < networkPlayers.Count; x++){
			// OthersBuffered makes the server keep these calls and replay them to players who
			// connect later.
			networkView.RPC("SendPlayerInformationToEveryone", RPCMode.OthersBuffered, networkPlayersNames[x], networkPlayers[x], networkPlayersSelectedCharacterInt[x]);
		}
	}
	
	//send player information to clients
	[RPC]
	void SendPlayerInformationToEveryone(string nameToSend, NetworkPlayer player, int networkCharacter){
		// This runs on clients and appends one player in the order the server sends them.
		networkPlayersNames.Add (nameToSend);
		networkPlayers.Add(player);
		networkPlayersSelectedCharacterInt.Add(networkCharacter);
		
		//update the game object list
		UpdateSelectedGameObjectList(networkCharacter);
		print (nameToSend + "  " + player.ipAddress);
	}
	
	//clearing arrays when there is a chance it would be necessary
	[RPC]
	void SendClearArrays(){
		print ("clearing arrays");

		// The loop counts down from the last index and empties all four lists. It uses
		// networkPlayers.Count as the length for all of them.
		for(int x = networkPlayers.Count-1; x > -1; x--){
			networkPlayers.RemoveAt(x);
			networkPlayersNames.RemoveAt(x);
			networkPlayersSelectedCharacterInt.RemoveAt (x);
			networkPlayersSelectedCharacterGameObject.RemoveAt(x);
		}
		print ("arrays cleared");
	}

	//make it so a client can force itself to disconnect
	[RPC]
	void ForceDisconnect(){
		// Clients run this when the host disconnects. It asks every peer to empty its player
		// lists, then leaves the session and returns to the choice screen.
		print("forcing disconnect");
		networkView.RPC("SendClearArrays",RPCMode.All);
		Network.Disconnect();
		state = 3;

	}
	
	//define game object list to store what objects need to be accessed to grab position and scripts
	void UpdateSelectedGameObjectList(int networkSelectedCharacter){
		// 0 adds the Lion prefab and 1 adds the Cyborg prefab. Any other code adds nothing.
		print("running update game objects");
		if(networkSelectedCharacter == 0){
			networkPlayersSelectedCharacterGameObject.Add(Lion);
		}
		if(networkSelectedCharacter == 1){
			networkPlayersSelectedCharacterGameObject.Add(Cyborg);
		}
	}
}
