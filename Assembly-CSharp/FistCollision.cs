using UnityEngine;

/// <summary>
/// Sits on a hand. parent must be the fighter holding CharacterControls and Stats.
/// </summary>
public class FistCollision : MonoBehaviour{	
	public GameObject parent;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerExit(Collider hit){		
		// Damage is applied on exit, and the enemy is matched by name. Because DoDamage disables
		// the collider, one swing damages at most once. Online only the fist's owner sends it.
		if (parent.GetComponent<CharacterControls>().isAttacking && collider.enabled && !GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().showWinner)
		{
			if (hit.gameObject.name == parent.GetComponent<CharacterControls>().enemy.name)
			{
				if(Network.peerType == NetworkPeerType.Disconnected)
					DoDamage(hit.transform.name);
				else if(networkView.isMine)
					networkView.RPC("DoDamage", RPCMode.All, hit.transform.name);
			}
		}
	}
	void OnTriggerEnter(Collider hit){
		if (parent.GetComponent<CharacterControls>().isAttacking && collider.enabled && hit.gameObject.name == parent.GetComponent<CharacterControls>().enemy.name){
			// Plays the clip the attack button assigned.
			parent.GetComponent<AudioSource>().Play();
			if(Network.peerType == NetworkPeerType.Disconnected)
				hit.gameObject.animation.Play(parent.GetComponent<CharacterControls>().hitReactionToPlay );
			else
			{
				networkView.RPC("playHitReaction", RPCMode.All, hit.gameObject.name, parent.GetComponent<CharacterControls>().hitReactionToPlay);
			}
		}
	}

	[RPC] void playHitReaction(string enemyName, string hitReactionToPlay )
	{
		print ("Hitting " + enemyName);
		GameObject.Find(enemyName).animation.Play(hitReactionToPlay );
	}
	
	[RPC] void DoDamage(string enemyToDamage){
		GameObject enemy = GameObject.Find(enemyToDamage);
		enemy.GetComponent<Stats>().actualHealth -= parent.GetComponent<Stats>().strength;		
		// killedBy is set once health reaches zero or below.
		if(enemy.GetComponent<Stats>().actualHealth <= 0.0f){
			enemy.GetComponent<Stats>().killedBy = parent.name;
		}
		// EnableFistColliders turns this back on for the next matching attack.
		collider.enabled = false;
	}
}
