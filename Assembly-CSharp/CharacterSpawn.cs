/*
 * Spawns the local fighter and an AI opponent onto tracked image markers, and handles the pause
 * between rounds. InstantPlayer and InstantEnemy each create a "Home" object under a marker, then
 * place a copy of GUImenu.selectedPlayableCharacter under that home at 0.05 scale and connect its
 * fists back to the character. On Start, resetGameConditions checks whether a round winner is
 * recorded. If so, it runs CheckGameComplete, directly when offline or as an RPC on all peers when
 * networked. CheckGameComplete either puts the fighters back at their homes and shows the winner
 * for three seconds, or loads level 2 after the last round.
 */
using UnityEngine;
using System.Collections;

public class CharacterSpawn : MonoBehaviour{

	/// <summary>
	/// Marker objects are found by tag and stay null until they exist in the scene.
	/// </summary>
	GameObject imageMarkerPlayer;
	GameObject imageMarkerEnemy;

	public GameObject enemy;
	
	GameObject player;

	public GameObject home;

	public GUISkin currentskin;

	public bool multServerSpawned;
	public bool multClientSpawned;

	public bool serverFoundMat;
	public bool clientFoundMat;

	public GameObject serverMat;
	public GameObject clientMat;

	/// <summary>
	/// Both must be assigned before CheckGameComplete runs on a networked peer, because it moves
	/// both back to their parents and clears their Stats round flag.
	/// </summary>
	public GameObject serverCharacter;
	public GameObject clientCharacter;

	public bool playerSpawned;
	public bool enemySpawned;

	public GameObject LionMarkerInstant;
	public GameObject RobotMarkerInstant;

	/// <summary>
	/// OnGUI reads this flag to draw the winner box, and EnemyFistCollision reads it to block hits
	/// while the message is shown.
	/// </summary>
	public bool showWinner;

	// Use this for initialization
	void Start () {
		showWinner = false;
		DetectMarkers();
		resetGameConditions();
	}

	[RPC]
	void UpdateMarkerNames(string name, string tag)
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Searches by tag every frame until both markers are found; after that the check is cheap
		// and DetectMarkers is no longer called.
		if(!GameObject.FindWithTag("imageEnemy") || !GameObject.FindWithTag("imagePlayer"))
		{
			DetectMarkers();
		}
	}

	void DetectMarkers()
	{
			imageMarkerEnemy = GameObject.FindWithTag("imageEnemy");
			imageMarkerPlayer = GameObject.FindWithTag("imagePlayer");

		if (!imageMarkerEnemy || !imageMarkerPlayer){
			print ("no marker found");
		}
	}

	public void InstantPlayer(Transform homeMarker)
	{
		// The home is parented to the marker so that it follows the tracked marker.
		GameObject homeInstant =  Instantiate(home,homeMarker.transform.position,Quaternion.identity) as GameObject;
		homeInstant.transform.parent = homeMarker;
		homeInstant.name = "Home";
		player = Instantiate(GUImenu.selectedPlayableCharacter, homeInstant.transform.position, Quaternion.identity) as GameObject;
		player.name = GUImenu.confirmedUserName;
		// The character is first parented to the marker, so the 0.05 scale is relative to the
		// marker. Reparenting to the home keeps the world transform, so the character keeps that
		// size.
		player.transform.parent = homeMarker;
		player.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
		player.transform.parent = homeInstant.transform;
		player.GetComponent<CharacterControls>().gameSkin = currentskin;
		player.GetComponent<CharacterHands>().leftHand.GetComponent<FistCollision>().parent = player;
		// Fist colliders start off; an attack turns them on only for the length of the swing.
		player.GetComponent<CharacterHands>().leftHand.collider.enabled = false;
		player.GetComponent<CharacterHands>().rightHand.GetComponent<FistCollision>().parent = player;
		player.GetComponent<CharacterHands>().rightHand.collider.enabled = false;
		
		// Called last, after the character is parented, named and given its skin.
		player.GetComponent<CharacterControls>().updateVariablesAfterSpawn();
		playerSpawned = true;
	}

	public void InstantEnemy(Transform homeMarker)
	{
		GameObject homeInstant =  Instantiate(home,homeMarker.transform.position,Quaternion.identity) as GameObject;
		homeInstant.transform.parent = homeMarker;
		homeInstant.name = "Home";
		enemy = Instantiate(GUImenu.selectedPlayableCharacter, homeInstant.transform.position, Quaternion.identity) as GameObject;
		enemy.name = "Enemy";
		// The "Enemy" tag is what showWinnerMessage uses to find this object again.
		enemy.tag = "Enemy";
		enemy.transform.parent = homeMarker;
		enemy.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
		enemy.transform.parent = homeInstant.transform;
		
		// The enemy uses the same prefab as the player. Here the AI and EnemyFistCollision are
		// switched on, and the player's FistCollision and CharacterControls are switched off.
		enemy.GetComponent<EnemyAI>().enabled = true;
		enemy.GetComponent<CharacterHands>().leftHand.AddComponent<EnemyFistCollision>();
		enemy.GetComponent<CharacterHands>().leftHand.GetComponent<EnemyFistCollision>().parent = enemy;
		enemy.GetComponent<CharacterHands>().leftHand.collider.enabled = false;
		
		enemy.GetComponent<CharacterHands>().rightHand.AddComponent<EnemyFistCollision>();
		enemy.GetComponent<CharacterHands>().rightHand.GetComponent<EnemyFistCollision>().parent = enemy;
		enemy.GetComponent<CharacterHands>().rightHand.collider.enabled = false;
		
		enemy.GetComponent<CharacterHands>().leftHand.GetComponent<FistCollision>().enabled = false;
		enemy.GetComponent<CharacterHands>().rightHand.GetComponent<FistCollision>().enabled = false;
		
		enemy.GetComponent<CharacterControls>().enabled = false;
		
		// updateVariablesAfterSpawn looks up "Enemy/raycast object" and reads the parent, so the
		// name and parent must be set before this call.
		enemy.GetComponent<EnemyAI>().updateVariablesAfterSpawn();
		enemySpawned = true;

	}

	public void resetGameConditions()
	{
		// On the first load no winner is recorded yet, so nothing happens.
		if(FightCompletion.winner != string.Empty)
		{
			if(Network.peerType == NetworkPeerType.Disconnected)
			{
				CheckGameComplete();
			}
			else
			{
				networkView.RPC("CheckGameComplete",RPCMode.All);
			}
		}
	}

	[RPC]
	void CheckGameComplete()
	{
		// Example: with totalRounds 3 and roundNumber 1, the fighters are reset and the message is
		// shown. At roundNumber 3, the results level loads instead.
		if(FightCompletion.roundNumber != FightCompletion.totalRounds)
		{
			if(Network.peerType != NetworkPeerType.Disconnected)
			{
				serverCharacter.transform.position = serverCharacter.transform.parent.position;
				serverCharacter.GetComponent<Stats>().roundNumberUpdated = false;
				clientCharacter.transform.position = clientCharacter.transform.parent.position;
				clientCharacter.GetComponent<Stats>().roundNumberUpdated = false;
			}
			else
			{
				player.transform.position = player.transform.parent.position;
				enemy.transform.position = enemy.transform.parent.position;
			}
			// Started by name, so that the StopCoroutine call with the same string inside the
			// coroutine matches it.
			StartCoroutine("showWinnerMessage");
		}
		if(FightCompletion.roundNumber == FightCompletion.totalRounds)
		{
			if(Network.peerType == NetworkPeerType.Disconnected)
			{
				LoadWinningLevel();
			}
			else
			{
				LoadWinningLevel();
			}
		}
	}

	[RPC]
	void LoadWinningLevel()
	{
		// Level 2 is the index that FightCompletion.OnLevelWasLoaded treats as the results screen.
		Application.LoadLevel(2);
	}

	IEnumerator showWinnerMessage()
	{
		// This local variable hides the enemy field and looks up the opponent again by tag.
		GameObject enemy = GameObject.FindWithTag("Enemy");
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			// Offline only, the AI is paused for the three seconds of the message and then
			// resumed.
			enemy.GetComponent<EnemyAI>().gameBegan = false;
		}
		showWinner = true;
		yield return new WaitForSeconds(3);
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			enemy.GetComponent<EnemyAI>().gameBegan = true;
			// Clears the AI's hit flag so that the next round starts fresh.
			enemy.GetComponent<EnemyAI>().otherObjectHit = false;
		}
		showWinner = false;
		StopCoroutine("showWinnerMessage");
	}

	void OnGUI()
	{
		if(showWinner)
		{
			GUI.Box(new Rect(Screen.width * 0.2f,Screen.height * 0.2f,Screen.width * 0.6f,Screen.height * 0.3f),"The winner of the round is: " + FightCompletion.winner);
		}
	}
}
