/*
 * On a client, this sends the object's position to the server every 0.75 seconds. The server moves
 * its copy of the object to each received position.
 */
using UnityEngine;
using System.Collections;

public class SendMarkerPosition : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(Network.peerType == NetworkPeerType.Client){
			StartCoroutine(SendInformation());
		}
	}
	
	IEnumerator SendInformation(){
		networkView.RPC("SendPosition", RPCMode.Server, this.transform.position);
		
        yield return new WaitForSeconds(.75f);

        StartCoroutine(SendInformation());    // Function recursively calls itself.
	}
	
	[RPC]
	void SendPosition(Vector3 position){
		this.transform.position = position;
	}
}
