/*
 * Runs the spawn handshake and connection checks for a two-peer match. On the server, FixedUpdate
 * compares the connection count with GUImenu.networkPlayers and sends every peer back to the first
 * scene when they differ. While instantPlayers is set, each peer asks all peers by RPC to spawn
 * its fighter and a Home object at its marker. InstantPlayersOnNetwork creates the objects only on
 * the peer named by spawner. It then renames the clones after the names in GUImenu and records
 * them on the main camera's CharacterSpawn. UpdateCharacterInformation parents the clones under
 * the marker and clears instantPlayers on all peers.
 */
using UnityEngine;

public class NetworkConnectionHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// This is the marker transform that spawns are placed at. Remote peers look it up by object
	/// name through FindTrackableTransform.
	/// </summary>
	public Transform trackableTransform;

	public string spawnerOwner = "";
	

	// Update is called once per frame
	void FixedUpdate () {

		if(Network.peerType == NetworkPeerType.Server){
			NetworkPlayer[] Connections = Network.connections;
			if(!GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().multClientSpawned){
			}
			// Network.connections on the server lists only clients, so the expected length is the
			// player count minus one. For example, a Count of 2 needs a length of 1, and any other
			// length ends the match for everyone.
			if(Connections.Length != GUImenu.networkPlayers.Count -1){
				print("player has disconnected");
				networkView.RPC("ForceDisconnect", RPCMode.All);
			}
		}

		// This repeats every physics step until UpdateInstantPlayersBool clears the flag, so the
		// spawn RPCs can be sent more than once. The server requests slot 0 of the GUImenu arrays
		// and the client requests slot 1.
		if(instantPlayers){
			if(Network.peerType == NetworkPeerType.Server){
				if(trackableTransform){
					// The marker name is sent first so that other peers resolve trackableTransform
					// before they handle the spawn call, which reads it.
					networkView.RPC("FindTrackableTransform", RPCMode.Others, trackableTransform.name);
					networkView.RPC("InstantPlayersOnNetwork", RPCMode.All, 0, trackableTransform.position, "server", trackableTransform.tag);
				}
			}
			if(Network.peerType == NetworkPeerType.Client){
				if(trackableTransform){
					networkView.RPC("FindTrackableTransform", RPCMode.Others, trackableTransform.name);
					networkView.RPC("InstantPlayersOnNetwork", RPCMode.All, 1, trackableTransform.position, "client", trackableTransform.tag);
				}
			}
		}
		
	}
	
	/// <summary>
	/// This flags the match as ready when at least one connection exists. Each pass of the loop
	/// sets the same flag.
	/// </summary>
	void GetNetworkedPlayers(){
		NetworkPlayer[] Connections = Network.connections;
		foreach(NetworkPlayer Player in Connections){
			print("player connected to fighting game");
			GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().multClientSpawned = true;
		}
	}
	
	/// <summary>
	/// A remote peer calls this to set multClientSpawned on the main camera's CharacterSpawn.
	/// </summary>
	[RPC]
	/// <summary>
	/// This will update the generic MainCamera by updating the bool which determines if the game can start or not
	/// </summary>
	void UpdateClientConnectivity(){
		print("Recieved message to update clientSpawned bool");
		GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().multClientSpawned = true;
	}
	
	void OnLevelWasLoaded(int level) {
	}
   /// <summary>
   /// This will load the main Menu when the connection is lost, unless this is the server
   /// </summary>
	void OnDisconnectedFromServer(NetworkDisconnection info) {
		// The server stays in the scene, and any other peer returns to scene index 0.
		if(Network.peerType != NetworkPeerType.Server){
			print("Connection lost from server");
		    Application.LoadLevel(0);
		}
	}
	
	[RPC]
	void ForceDisconnect(){
		// The server's connection check sends this to every peer, including itself. It loads the
		// first scene, then closes the connection.
		Application.LoadLevel(0);
		Network.Disconnect();
	}
	/// <summary>
	/// FixedUpdate keeps requesting spawns while this is true. UpdateInstantPlayersBool sets it on
	/// all peers.
	/// </summary>
	public bool instantPlayers = false;
	
	[RPC]
	void InstantPlayersOnNetwork(int characterToSpawn, Vector3 markerPosition, string spawner, string markerTag){
		GameObject camera = GameObject.FindWithTag("MainCamera");
		GameObject[] originalObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		// Only the peer that matches spawner calls Network.Instantiate, and it places both objects
		// at its own trackableTransform.
		if(spawner == "server" && Network.peerType == NetworkPeerType.Server){
			Network.Instantiate(GUImenu.networkPlayersSelectedCharacterGameObject[0], trackableTransform.position, Quaternion.identity, 0);
			Network.Instantiate(camera.GetComponent<CharacterSpawn>().home, trackableTransform.position, Quaternion.identity, 0);
			instantPlayers = false;
		}

		if(spawner == "client" && Network.peerType == NetworkPeerType.Client){
			Network.Instantiate(GUImenu.networkPlayersSelectedCharacterGameObject[1], trackableTransform.position, Quaternion.identity, 0);
			Network.Instantiate(camera.GetComponent<CharacterSpawn>().home, trackableTransform.position, Quaternion.identity, 0);
			instantPlayers = false;
		}
		
		
		// This scans every object, including clones that other peers created. For example, if slot
		// 0 is named P1, a Home(Clone) becomes P1Home and the fighter clone is renamed P1.
		GameObject[] afterObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        for (int i = 0; i < afterObjects.Length; i++) {
            if(originalObjects != afterObjects){
            	if(spawner == "server"){
            		if(afterObjects[i].name == "Home(Clone)"){
            			afterObjects[i].name = GUImenu.networkPlayersNames[characterToSpawn] + "Home";
            		}
    					
            		// The match uses the prefab name plus Unity's (Clone) suffix. Renaming the
            		// clone below keeps it from matching again on later calls.
            		if(afterObjects[i].name == GUImenu.networkPlayersSelectedCharacterGameObject[characterToSpawn].name + "(Clone)"){
    					camera.GetComponent<CharacterSpawn>().serverCharacter = afterObjects[i];
    					camera.GetComponent<CharacterSpawn>().serverMat = GameObject.FindWithTag(markerTag);
    					camera.GetComponent<CharacterSpawn>().serverFoundMat = true;
    					camera.GetComponent<CharacterSpawn>().serverCharacter.name = GUImenu.networkPlayersNames[characterToSpawn];
    					// By this point the clone is stored and renamed, so
    					// UpdateCharacterInformation can find the Home by name and reach the
    					// fighter.
    					networkView.RPC("UpdateCharacterInformation", RPCMode.All, spawner, characterToSpawn);
            		}
            	}

            	if(spawner == "client"){
            		if(afterObjects[i].name == "Home(Clone)"){
            			afterObjects[i].name = GUImenu.networkPlayersNames[characterToSpawn] + "Home";
            			
            		}
    					
            		if(afterObjects[i].name == GUImenu.networkPlayersSelectedCharacterGameObject[characterToSpawn].name + "(Clone)"){
    					camera.GetComponent<CharacterSpawn>().clientCharacter = afterObjects[i];
    					camera.GetComponent<CharacterSpawn>().clientMat = GameObject.FindWithTag(markerTag);
    					camera.GetComponent<CharacterSpawn>().clientFoundMat = true;
    					camera.GetComponent<CharacterSpawn>().clientCharacter.name = GUImenu.networkPlayersNames[characterToSpawn];
    					networkView.RPC("UpdateCharacterInformation", RPCMode.All, spawner, characterToSpawn);
            		}
            	}
            	
    			
            }
        }
          
	}
	
	private bool updateCharacterInformationBool = false;
	
	[RPC]
	void UpdateCharacterInformation(string spawner, int spawnerInt){
		if(!updateCharacterInformationBool){
			print("updating character information");
			GameObject camera = GameObject.FindWithTag("MainCamera");
			if(spawner == "server"){
				GameObject serverHome = GameObject.Find(GUImenu.networkPlayersNames[spawnerInt] + "Home");
	    		print(serverHome);
				// This parents Home under the marker and the fighter under Home, so both follow
				// the tracked marker. The scale of 10 is relative to that chain.
				serverHome.transform.parent = camera.GetComponent<CharacterSpawn>().serverMat.transform;
				camera.GetComponent<CharacterSpawn>().serverCharacter.transform.parent = serverHome.transform;
				camera.GetComponent<CharacterSpawn>().serverCharacter.transform.localScale = new Vector3(10f,10f,10f);
				// This clears instantPlayers on every peer so that FixedUpdate stops sending spawn
				// requests.
				networkView.RPC("UpdateInstantPlayersBool", RPCMode.All, false);
			}
			
			if(spawner == "client"){
				GameObject clientHome = GameObject.Find(GUImenu.networkPlayersNames[spawnerInt] + "Home");
				clientHome.transform.parent = camera.GetComponent<CharacterSpawn>().clientMat.transform;
				camera.GetComponent<CharacterSpawn>().clientCharacter.transform.parent = clientHome.transform;
				camera.GetComponent<CharacterSpawn>().clientCharacter.transform.localScale = new Vector3(10f,10f,10f);
				networkView.RPC("UpdateInstantPlayersBool", RPCMode.All, false);
			}
		}
		
		
		
	}
	
	[RPC]
	void FindTrackableTransform(string transformName){
		// The sender's marker is resolved by object name, so each peer needs an object with that
		// exact name.
		trackableTransform = GameObject.Find(transformName).transform;
	}
	
	[RPC]
	void UpdateInstantPlayersBool(bool state){
		instantPlayers = state;
	}
	
	
	
}
