/*
 * Runs on the owning peer each frame and mirrors this object's collider state to the other peers.
 * When the collider is disabled, the other peers hide every renderer under the object with the
 * same name and turn off its collider; when it is enabled, they show and enable them again.
 * Objects are matched only by GameObject.Find on the name, so each name must be unique in the
 * scene.
 */
using UnityEngine;

public class DisableNetworkRenderer : MonoBehaviour 
{
	void Update () 
	{
		if(networkView.isMine)
		{
			if(Network.peerType != NetworkPeerType.Disconnected)
			{
				if(!collider.enabled)
				{
				networkView.RPC("DisableCollider",RPCMode.Others,transform.name);
				}
				else
				{
					networkView.RPC("EnableCollider",RPCMode.Others,transform.name);
				}
			}
		}
	}

	[RPC]
	void DisableCollider(string characterName)
	{
		// The RPC arrives every frame, and this check makes repeats do nothing once the state
		// already matches.
		if(GameObject.Find(characterName).collider.enabled == true)
		{
			Renderer[] Renderers = GameObject.Find(characterName).GetComponentsInChildren<Renderer>();
			
			for(int i = 0; i < Renderers.Length; i++)
			{
				Renderers[i].enabled = false;
			}
			
			GameObject.Find(characterName).transform.collider.enabled = false;
		}
	}

	[RPC]
	void EnableCollider(string characterName)
	{
		if(GameObject.Find(characterName).collider.enabled == false)
		{
			Renderer[] Renderers = GameObject.Find(characterName).GetComponentsInChildren<Renderer>();
			
			for(int i = 0; i < Renderers.Length; i++)
			{
				Renderers[i].enabled = true;
			}
			
			GameObject.Find(characterName).transform.collider.enabled = true;
		}
	}

}
