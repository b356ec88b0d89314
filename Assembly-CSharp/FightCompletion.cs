/*
 * Keeps match results in static fields that survive level loads, and turns them into a results
 * screen when level 2 loads. CharacterSpawn reads winner, roundNumber and totalRounds, and winners
 * holds one name per round. On level 2, countWinTimes collects the distinct names, counts their
 * wins and picks overallWinner or "Draw". CheckLoser, run as an RPC when networked, then picks the
 * loser. OnGUI draws the rounds and wagers, and offers Retry and Home, which reset the static
 * state and load level 1 or 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightCompletion : MonoBehaviour {

	public static string winner = string.Empty;
	public static int roundNumber;
	public static int totalRounds = 1;
	/// <summary>
	/// Sized from totalRounds when the type is first used; resetVariables allocates it again.
	/// </summary>
	public static string[] winners = new string[totalRounds];
	/// <summary>
	/// wagers and wagersPerson are parallel lists. A wagersPerson entry of "winner" points at
	/// overallWinner, and any other value points at overallLoser.
	/// </summary>
	public static List<string> wagers = new List<string>();
	public static List<string> wagersPerson = new List<string>();

	Material thisSky;
	GUISkin thisSkin;

	string[] winnersNames = new string[totalRounds];
	int[] winnersCount = new int[totalRounds];

	int arrayIndexWithMostWins;

	string overallWinner = string.Empty;
	string overallLoser = string.Empty;

	bool showGUIStats;

	string wagerConditionPerson = string.Empty;

	// Use this for initialization
	void Start () {
		thisSkin = GUImenu.currentskin;
		thisSky = GUImenu.currentSkyBox;
	}

	void OnLevelWasLoaded(int loadedLevel)
	{
		if(loadedLevel == 2)
		{
			// Reallocated so that counts from an earlier visit to this level do not carry over.
			winnersNames = new string[totalRounds];
			winnersCount = new int[totalRounds];
			countWinTimes();
			showGUIStats = true;
		}
	}

	void countWinTimes()
	{
		print(winnersNames.Length);

		// Each round's winner goes into the first empty slot of winnersNames, unless an earlier
		// slot already holds it. Example: winners {"A","B","A"} gives winnersNames {"A","B",null}.
		for(int i = 0; i < winners.Length; i++)
		{
			for(int u = 0; u < winnersNames.Length; u++)
			{
				if(winnersNames[u] == null)
				{
					for(int m = 0; m < winnersNames.Length; m++)
					{
						if(m < winnersNames.Length - 1 && winnersNames[m] == winners[i])
						{
							Debug.LogError(winners[i] + " already added to winnersNames array");
							breakParentLoop = true;
							break;
						}
						else if(m == winnersNames.Length - 1 && winnersNames[m] != winners[i])
						{
							print(winners[i] + " added to winnersNames array");
							winnersNames[u] = winners[i];
							breakParentLoop = true;
							break;
						}
					}
					if(breakParentLoop)
					{
						u++;
						break;
					}
				}
				
			}
			breakParentLoop = false;
		}

		// Counts wins per distinct name. With the example above, winnersCount becomes {2,1,0}.
		for(int i = 0; i < winnersCount.Length; i++)
		{
			for(int u = 0; u < winnersCount.Length; u++)
			{
				if(winnersNames[u] != winners[i])
				{
					Debug.LogError("winner name does not equal");
				}
				
				if(winnersNames[u] == winners[i])
				{
					print("winner name equals");
					winnersCount[u]++;
				}
			}

		}

		for(int q = 0; q < winnersCount.Length; q++)
		{
			print(winnersNames[q] + "   " + winnersCount[q]);
		}
		
		bool assignedFirstArrayToCheck = false;
		print("win check started");
		// The first slot with a count above zero becomes the leader, and a later larger count
		// replaces it. An equal count sets "Draw": {2,1,0} gives "A", while {1,1} gives "Draw".
		for(int q = 0; q < winnersNames.Length; q++)
		{
			if(!assignedFirstArrayToCheck)
			{
				if(winnersCount[q] > 0)
				{
					arrayIndexWithMostWins = q;
					overallWinner = winnersNames[arrayIndexWithMostWins];
					assignedFirstArrayToCheck = true;
				}
			}
			else
			{
				if(winnersCount[q] > winnersCount[arrayIndexWithMostWins])
				{
					arrayIndexWithMostWins = q;
					overallWinner = winnersNames[arrayIndexWithMostWins];
				}
				else if(winnersCount[q] == winnersCount[arrayIndexWithMostWins])
				{
					overallWinner = "Draw";
					wagerConditionPerson = "Everyone";
				}
			}
		}

		if(Network.peerType != NetworkPeerType.Disconnected)
		{
			networkView.RPC ("CheckLoser",RPCMode.All);
		}
		else
		{
			CheckLoser();
		}
	
	}

	/// <summary>
	/// If there is no draw, the loser is any network player whose name differs from the winner;
	/// offline, the loser is "Enemy" unless "Enemy" won, and then it is the player.
	/// </summary>
	[RPC]
	void CheckLoser()
	{

		if(overallWinner == "Draw")
		{
			overallLoser = "Everyone";
		}
		else if (Network.peerType != NetworkPeerType.Disconnected)
		{
			// The last name in GUImenu.networkPlayersNames that differs from the winner is kept;
			// with two players, that is the other one.
			for(int i = 0; i < GUImenu.networkPlayersNames.Count; i++)
			{
				if(GUImenu.networkPlayersNames[i] != overallWinner)
				{
					print(GUImenu.networkPlayersNames[i]);
					overallLoser = GUImenu.networkPlayersNames[i];
				}
			}
		}
		else
		{
			overallLoser = overallWinner == "Enemy" ? GUImenu.confirmedUserName : "Enemy";
		}
	}

	void OnGUI()
	{
		// Applied again on every OnGUI call with the values captured from GUImenu in Start.
		RenderSettings.skybox = thisSky;
		GUI.skin = thisSkin;

		if(showGUIStats)
		{

			GUI.Box(new Rect(Screen.width * 0.01f,Screen.height * 0.01f, Screen.width * 0.49f, Screen.height * 0.25f),"Winner:\n " + overallWinner + " with\n"+ winnersCount[arrayIndexWithMostWins] +" win(s)");
			for(int i = 0; i < winners.Length; i++)
			{
				// One box per round, stacked 0.13 of the screen height apart, starting at 0.275.
				GUI.Box(new Rect(Screen.width * 0.01f,Screen.height * (0.275f + 0.13f*i),Screen.width * 0.49f,Screen.height * 0.12f),"Round " + (i+1) + ": \n" + winners[i]);
			}

			// Retry is shown only offline; it clears the round state before reloading level 1.
			if(!GUImenu.multiplayerGame && GUI.Button (new Rect(Screen.width * 0.51f,Screen.height * 0.84f, Screen.width * 0.23f,Screen.height * 0.15f),"Retry"))
			{
				resetVariables ();
				Application.LoadLevel(1);
			}

			if (GUI.Button (new Rect(Screen.width * 0.76f,Screen.height * 0.84f, Screen.width * 0.23f,Screen.height * 0.15f),"Home"))
			{
				if(!GUImenu.multiplayerGame)
				{
					resetVariables();
					GUImenu.selectedPlayableCharacter = null; 
					Application.LoadLevel(0);
				}
				else
				{
					GUImenu.selectedPlayableCharacter = null;
					// When networked, every peer resets and loads level 0 through RPCs.
					networkView.RPC ("resetVariables",RPCMode.All);
					networkView.RPC("LoadNetworkLevel",RPCMode.All,0);
					GUImenu.multiplayerGame = false;
				}
			}

			ShowWagers();
		}
	}
	
	void ShowWagers()
	{
		for(int i = 0; i < wagers.Count; i++)
		{
			if(wagersPerson[i] == "winner")
			{
				// In a draw, overallLoser is "Everyone", so both branches show "Everyone".
				wagerConditionPerson = overallWinner;
			}
			else
			{
				wagerConditionPerson = overallLoser;
			}
			GUI.Box (new Rect(Screen.width * 0.505f, Screen.height*(0.01f + (0.11f * i)), Screen.width * 0.49f, Screen.height*0.1f), (i+1) + ". " + wagerConditionPerson + " does " + wagers[i]);
		}
	}
	[RPC]
	void resetVariables()
	{
		GUImenu.multiplayerGame = false;
		winners = new string[totalRounds];
		winnersNames = new string[totalRounds];
		winnersCount = new int[totalRounds];
		// winner is not cleared here, so CharacterSpawn.resetGameConditions still sees the last
		// round's winner on the next load.
		roundNumber = 0;
	}

	[RPC]
	void LoadNetworkLevel(int level)
	{
		Application.LoadLevel(level);
	}

	/// <summary>
	/// Set by the innermost loop of countWinTimes to leave the slot search, and cleared before the
	/// next round's winner.
	/// </summary>
	bool breakParentLoop;

}
