using UnityEngine;

/// <summary>
/// Interface to receive virtual button event callbacks from a Virtual
/// Button (see VirtualButton.cs and VirtualButtonBehaviour.cs).
/// </summary>
public interface IVirtualButtonEventHandler
{
    /// <summary>
    /// Called when the button becomes pressed. OnButtonReleased is its counterpart when the press
    /// ends.
    /// </summary>
    void OnButtonPressed(VirtualButtonBehaviour vb);

    void OnButtonReleased(VirtualButtonBehaviour vb);
}
