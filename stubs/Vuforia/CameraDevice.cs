// Stand-in for the AR SDK's camera device: there is no camera; it records the focus mode asked for.
public class CameraDevice
{
	public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

	public static readonly CameraDevice Instance = new CameraDevice();

	public FocusMode focusMode = FocusMode.FOCUS_MODE_NORMAL;
	/// <summary>How many times a focus mode was asked for.</summary>
	public int focusRequests;

	public bool SetFocusMode(FocusMode mode)
	{
		focusMode = mode;
		focusRequests++;
		return true;
	}
}
