using UnityEngine;

/// <summary>
/// Interface to receive trackable event callbacks from Vuforia trackables,
/// like ImageTarget, MultiTarget and MarkerBehaviour.
/// </summary>
public interface ITrackableEventHandler
{
	/// <summary>
	/// Called with the old and the new status whenever a trackable's tracking status changes.
	/// </summary>
	void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus);
}
