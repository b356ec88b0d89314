/*
 * Turns this object each frame to face the opponent. Offline the opponent is found by tag; when
 * hosting or joining it is taken from the CharacterSpawn on the main camera.
 */
using UnityEngine;

public class HomeLookAt : MonoBehaviour {
	public GameObject enemy;

	// Update is called once per frame
	void Update () {
		if(!enemy){
			if(Network.peerType == NetworkPeerType.Disconnected){
        			enemy = GameObject.FindWithTag("Enemy");
        		}
        		if(Network.peerType == NetworkPeerType.Server){
        			// The server faces the client's fighter, and the client faces the server's
        			// fighter.
        			enemy = GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().clientCharacter;
        		}
        		if(Network.peerType == NetworkPeerType.Client){
        			enemy = GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().serverCharacter;
        		}
		}
		if(enemy){
			this.transform.LookAt(enemy.transform);
		}
	}
}
