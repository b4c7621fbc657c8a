/*
 * Turns presses and drags on a UI collider into a virtual joystick. A press fixes the stick center
 * and the pointer's starting point. Each drag moves the knob within a scaled radius and writes
 * normalized axes to mAxisH and mAxisV. Release or disable snaps the knob back and zeroes both
 * axes. Update separately turns a two-finger pinch into mZoom, but only while no stick control is
 * active.
 */
#region using

using UnityEngine;

#endregion

public class AlbenorJoystick : MonoBehaviour {
    public GameObject stickRoot;
    public UISprite stickArea;
    public UISprite stickBase;
    public UISprite joystick;
    public bool useTouchPositon = false;
    /// <summary>
    /// Radius in local units; UpdateJoystick multiplies it by lossyScale.x to get the world-space
    /// limit of the knob.
    /// </summary>
    public float radius;

    public bool useAnimation = false;
    public Animator joystickAnimator;

    // private val
    private Vector3 joystickCenter;
    private Vector2 controlCenter;
    private bool mStarted;
    public float mAxisH;
    public float mAxisV;
    public bool useTouchExtendControl = false;
    public Vector2 extendColliderSize;
    /// <summary>
    /// Collider size captured in Start and restored on release when useTouchExtendControl is set.
    /// </summary>
    private Vector2 mOriginalColliderSize;
    private bool underControl = false;
    /// <summary>
    /// Scales the distance between the two touches' per-frame deltas into mZoom.
    /// </summary>
    private float pinchSpeed = 0.2f;
    /// <summary>
    /// Finger distance from the previous pinch frame; comparing against it decides the sign of
    /// mZoom.
    /// </summary>
    private float lastDist;
    private float curDist;

    public float mZoom = 0;


    void Start() {
        if (!mStarted) {
            mStarted = true;

            mOriginalColliderSize = GetComponent<BoxCollider>().size;
        }
    }

    void OnEnable() {
        if (mStarted) {
        }
    }

    void OnDisable() {
        if (mStarted) {
            EndControll();
        }
    }

    /// Input handlers.
    void OnPress(bool isPressed) {
        // Input can arrive before Start has run; calling it here captures the original collider
        // size first.
        if (!mStarted) {
            Start();
        }
        if (isPressed) {
            BeginControl();
        } else {
            EndControll();
        }
    }

    void OnDrag(Vector2 delta) {
        underControl = true;
        UpdateJoystick();
    }

    void Update() {
        UpdateZoom();
    }

    /// the main input API

    private void BeginControl() {
        if (useTouchPositon) {
            // With useTouchPositon the whole joystick jumps to the touch, so the touch point
            // becomes the stick center.
            transform.position = UICamera.lastWorldPosition;
            joystickCenter = UICamera.lastWorldPosition;
        } else {
            joystickCenter = stickBase.transform.position;
        }

        if (useTouchExtendControl) {
        }

        // Pointer position at press time; drags that are not over UI measure their offset from
        // here rather than from the stick center.
        controlCenter = GetCurInputPos();
        underControl = true;

        mZoom = 0;
    }

    private void EndControll() {
        if (useTouchPositon) {
            // Puts a relocated joystick back at its resting place under stickRoot.
            transform.position = stickRoot.transform.position;
            joystickCenter = stickRoot.transform.position;
        }

        if (useTouchExtendControl) {
            GetComponent<BoxCollider>().size = mOriginalColliderSize;
        }

        joystick.transform.position = joystickCenter;
        mAxisH = mAxisV = 0;
        underControl = false;
    }

    // 根据位置移动摇杆根部
    // 计算移动距离
    // 单位化
    private void UpdateJoystick() {
        var pos = UICamera.currentTouch.isOverUI ? (Vector2)UICamera.lastWorldPosition : GetCurInputPos();

        var realRadius = radius * transform.lossyScale.x;
        // Example: realRadius 50 and delta (30,40), magnitude 50, give axes 0.6 and 0.8; delta
        // (60,80) is clamped to (30,40) and gives the same axes.
        var delta = UICamera.currentTouch.isOverUI ? pos - (Vector2)joystickCenter : pos - controlCenter;
        delta = Vector2.ClampMagnitude(delta, realRadius);
        joystick.transform.position = (Vector2)joystickCenter + delta;
        mAxisH = delta.x / realRadius;
        mAxisV = delta.y / realRadius;
    }

    private Vector2 GetCurInputPos() {
        Vector3 inputPos;
        // Mouse button 0 takes precedence; otherwise the touch indexed by UICamera.currentTouchID
        // is used when in range, and the screen origin otherwise.
        if (Input.GetMouseButton(0)) {
            inputPos = Input.mousePosition;
        } else if (UICamera.currentTouchID < Input.touches.Length && UICamera.currentTouchID >= 0) {
            inputPos = Input.touches[UICamera.currentTouchID].position;
        } else {
            inputPos = Vector3.zero;
        }

        return UICamera.currentCamera.ScreenToWorldPoint(inputPos);
    }

    public void UpdateZoom() {
        if (underControl) {
            mZoom = 0f;
            return;
        }
        if (Input.touchCount > 1) {
            // If there are two touches on the device...
            // Store both touches.
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                curDist = Vector2.Distance(touchZero.position, touchOne.position);
                // Fingers moving apart give a negative zoom and moving together a positive one,
                // sized by the distance between the two delta vectors. Example: deltas (5,0) and
                // (-5,0) are 10 apart, giving mZoom of -2 or 2.
                if (curDist > lastDist) {
                    mZoom = -Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed;
                } else {
                    mZoom = Vector2.Distance(touchZero.deltaPosition, touchOne.deltaPosition) * pinchSpeed;
                }
                lastDist = curDist;
                return;
            }

        }
        mZoom = 0f;
    }
}
