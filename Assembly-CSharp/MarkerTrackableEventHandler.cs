using UnityEngine;

/// <summary>
/// Sits on each marker. A found marker shows its children and spawns this side's fighter on it: offline
/// the player on imagePlayer, then the enemy on imageEnemy once the player exists; online the host's
/// fighter on imagePlayer and the client's on imageEnemy, through NetworkConnectionHandler. A lost
/// marker hides its children.
/// </summary>
public class MarkerTrackableEventHandler : MonoBehaviour, ITrackableEventHandler {

	bool found;

	void Start () {
		GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		found = newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED;
		foreach(Renderer childRenderer in GetComponentsInChildren<Renderer>()){
			childRenderer.enabled = found;
		}
		foreach(Collider childCollider in GetComponentsInChildren<Collider>()){
			childCollider.enabled = found;
		}
	}

	// Checked every frame while found, so the enemy appears as soon as the player exists.
	void Update () {
		if(!found){
			return;
		}
		GameObject camera = GameObject.FindWithTag("MainCamera");
		CharacterSpawn spawn = camera.GetComponent<CharacterSpawn>();
		if(Network.peerType == NetworkPeerType.Disconnected){
			if(tag == "imagePlayer" && !spawn.playerSpawned){
				spawn.InstantPlayer(transform);
			}
			if(tag == "imageEnemy" && spawn.playerSpawned && !spawn.enemySpawned){
				spawn.InstantEnemy(transform);
			}
		}
		else if((Network.peerType == NetworkPeerType.Server && tag == "imagePlayer" && !spawn.serverCharacter)
			|| (Network.peerType == NetworkPeerType.Client && tag == "imageEnemy" && !spawn.clientCharacter)){
			camera.GetComponent<NetworkConnectionHandler>().trackableTransform = transform;
			camera.GetComponent<NetworkConnectionHandler>().instantPlayers = true;
		}
	}
}
