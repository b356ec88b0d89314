// Stand-in for the AR SDK's trackable (an image marker seen by the camera): the host reports each
// status change, and every registered handler is told of it.
using System.Collections.Generic;
using UnityEngine;

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED }

	List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
	public Status CurrentStatus = Status.NOT_FOUND;

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		handlers.Add(handler);
	}

	/// <summary>The camera's report: the marker is now seen (TRACKED) or lost (NOT_FOUND).</summary>
	public void ReportStatus(Status status)
	{
		Status previous = CurrentStatus;
		CurrentStatus = status;
		foreach (ITrackableEventHandler handler in handlers.ToArray())
			handler.OnTrackableStateChanged(previous, status);
	}
}
