/*
 * Tracks a fighter's health and closes a round once health reaches zero. Offline, the death writes
 * the killer into FightCompletion.winners, advances roundNumber, refills both fighters' health and
 * resets through CharacterSpawn. On the server, a non-Enemy death is reported through
 * IncreaseRoundNumber instead. That method advances the round and sends showWinnerMessage to every
 * peer, and each peer then syncs roundNumber, records the winner and resets.
 */
using UnityEngine;

public class Stats : MonoBehaviour {

	/// <summary>
	/// actualHealth is the live value, and each refill copies totalHealth into it.
	/// </summary>
	public int totalHealth = 200;
	public float actualHealth = 200;
	public string killedBy = "";
	public int strength = 10;
	public int defaultStrength = 10;
	/// <summary>
	/// This keeps a fighter that stays at zero health from calling IncreaseRoundNumber on every
	/// frame.
	/// </summary>
	public bool roundNumberUpdated = false;
	
	void Update(){
		CheckHealth();
	}
	
	void CheckHealth(){
		if(actualHealth <= 0){
			if(this.transform.name != "Enemy"){
				if(Network.peerType == NetworkPeerType.Disconnected){
					print("player dead");
					// Rounds stop being scored once roundNumber equals totalRounds. For example,
					// with 3 rounds, deaths in rounds 0, 1 and 2 fill winners[0] through
					// winners[2].
					if(FightCompletion.roundNumber != FightCompletion.totalRounds){
						FightCompletion.winners[FightCompletion.roundNumber] = killedBy;
						FightCompletion.winner = killedBy;
						if(Network.peerType == NetworkPeerType.Disconnected)
							FightCompletion.roundNumber++;
						actualHealth = totalHealth;
						// The opponent, found by tag, is refilled too, so both fighters start the
						// next round at full health.
						GameObject.FindWithTag("Enemy").GetComponent<Stats>().actualHealth = GameObject.FindWithTag("Enemy").GetComponent<Stats>().totalHealth;
						GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().resetGameConditions();
					}
				}else if(Network.peerType == NetworkPeerType.Server){
					if(!roundNumberUpdated){
						print("increase rounds not enemy");
						IncreaseRoundNumber();
						roundNumberUpdated = true;
					}
						
				}

			}else{
				if(FightCompletion.roundNumber != FightCompletion.totalRounds){
					print("enemy dead");
					FightCompletion.winners[FightCompletion.roundNumber] = killedBy;
					FightCompletion.winner = killedBy;
					
					if(Network.peerType == NetworkPeerType.Disconnected){
						FightCompletion.roundNumber++;
					}
					actualHealth = totalHealth;
					GameObject.FindWithTag("Player").GetComponent<Stats>().actualHealth = GameObject.FindWithTag("Player").GetComponent<Stats>().totalHealth;
					GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().resetGameConditions();
				}else if(Network.peerType == NetworkPeerType.Server){
					if(!roundNumberUpdated){
						print("increase rounds is enemy");
						IncreaseRoundNumber();
					}
				}
				
			}
			
		}
	}
	
	[RPC]
	void IncreaseRoundNumber(){
		if(Network.peerType == NetworkPeerType.Server){
			FightCompletion.roundNumber++;
			networkView.RPC("showWinnerMessage", RPCMode.All, killedBy, this.transform.name, FightCompletion.roundNumber);
			roundNumberUpdated = true;
		}
	}
	
	[RPC]
	void showWinnerMessage(string killedByPlayer, string playerKilled, int currentRoundNumber){
		// Peers adopt the server's count, so all of them index winners with the same round.
		if(FightCompletion.roundNumber != currentRoundNumber){
			print("curent round number is not equal to static round number");
			FightCompletion.roundNumber = currentRoundNumber;
		}
		// The sent number has already been advanced, so the finished round is one less. For
		// example, a value of 2 writes winners[1].
		if(currentRoundNumber-1 != FightCompletion.totalRounds){
			if(GameObject.Find(playerKilled)){
				GameObject.Find(playerKilled).GetComponent<Stats>().killedBy = killedByPlayer;
			}
			FightCompletion.winners[currentRoundNumber-1] = killedByPlayer;
			FightCompletion.winner = killedByPlayer;
			// The RPC arrives on the dead fighter's own networkView, so this refills the fighter
			// that died.
			actualHealth = totalHealth;
			if(GameObject.Find(killedByPlayer)){
				GameObject.Find(killedByPlayer).GetComponent<Stats>().actualHealth = GameObject.Find(killedByPlayer).GetComponent<Stats>().totalHealth;
			}
			print("about to reset game conditions and check winner");
			GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().resetGameConditions();
		}
		
		
	}
	
}
