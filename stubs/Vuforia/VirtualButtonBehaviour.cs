// Stand-in for the AR SDK's virtual button (a marker area pressed by covering it): only the type
// that IVirtualButtonEventHandler names.
using UnityEngine;

public class VirtualButtonBehaviour : MonoBehaviour
{
}
