/*
 * Exposes a UI button's state in public fields: ButtonValue follows press and release, and
 * ButtonTouch holds the latest drag delta for other code to read.
 */
#region using

using UnityEngine;

#endregion

public class AlbenorJoystickButton : MonoBehaviour {
    private bool mStarted;
    public string ButtonName;
    public bool ButtonValue;
    public Vector2 ButtonTouch;

    void Start() {
        if (!mStarted) {
            mStarted = true;
        }
    }

    void OnEnable() {
        if (mStarted) {
        }
    }

    void OnDisable() {
        if (mStarted) {
        }
    }

    /// Input handlers.
    void OnPress(bool isPressed) {
        if (!mStarted) {
            Start();
        }

        ButtonValue = isPressed;
    }

    void OnDrag(Vector2 delta) {
        ButtonTouch = delta;
    }
}
