/*
 * An IPending that never reports pending and never raises its event.
 */
#region using


#endregion

public class NonePendingObject : IPending {
    public event AlbenorBoolDele OnPendingStateChange;

    public bool HavePending {
        get { return false; }
    }
}
