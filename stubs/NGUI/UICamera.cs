// Stand-in for NGUI's UICamera: the state of the touch that NGUI's camera is delivering. No input
// arrives here, so the host (a test or the example) sets these values and sends the NGUI message
// (OnPress, OnDrag, OnClick, ...) to the touched object, as the camera would.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller
    }

    public class MouseOrTouch
    {
        public bool isOverUI;
    }

    public static Vector3 lastWorldPosition = Vector3.zero;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;
    public static Camera currentCamera;
    public static ControlScheme currentScheme = ControlScheme.Mouse;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }
}
