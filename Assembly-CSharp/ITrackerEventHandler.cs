using UnityEngine;

/// <summary>
/// Interface to receive tracker event callbacks from Vuforia trackable manager.
/// </summary>
public interface ITrackerEventHandler
{
	// This handler is called after each frame update in which trackables are updated
	void OnTrackablesUpdated();
}
