/*
 * Combines child IPending objects into one flag that is true when any child is pending. Every
 * refresh raises OnPendingStateChange with the result, even when the value hasn't changed. Only
 * InitPending subscribes to the children, so children added by RegistChildPending or AddPending
 * are watched only after it runs.
 */
#region using

using System.Collections.Generic;

#endregion

public class PendingContainer : IPending {
    public event AlbenorBoolDele OnPendingStateChange;

    private bool _pendingState;
    private readonly List<IPending> _childPendingList = new List<IPending>();

    public bool HavePending {
        get { return _pendingState; }
    }

    public void RegistChildPending(IPending pending) {
        _childPendingList.Add(pending);
    }

    public void AddPending(IPending pending) {
        _childPendingList.Add(pending);
        RefreshPending();
    }

    public void RemovePending(IPending pending) {
        pending.OnPendingStateChange -= HandleOnPendingStateChange;
        _childPendingList.Remove(pending);
        RefreshPending();
    }

    public void InitPending() {
        foreach (IPending childPending in _childPendingList) {
            // Unsubscribing first keeps repeated InitPending calls from subscribing the handler
            // twice.
            childPending.OnPendingStateChange -= HandleOnPendingStateChange;
            childPending.OnPendingStateChange += HandleOnPendingStateChange;
        }

        RefreshPending();
    }

    /// <summary>
    /// Detaches from every child but raises no event and leaves HavePending at its last value.
    /// </summary>
    public void Clear() {
        foreach (IPending childPending in _childPendingList) {
            childPending.OnPendingStateChange -= HandleOnPendingStateChange;
        }
        _childPendingList.Clear();
    }

    private void RefreshPending() {
        bool pendState = false;
        foreach (IPending pending in _childPendingList) {
            // An empty list yields false.
            pendState |= pending.HavePending;
        }

        _pendingState = pendState;

        InvokePendingStateChangeEvent(_pendingState);
    }

    void HandleOnPendingStateChange(bool curValue) {
        RefreshPending();
    }

    protected void InvokePendingStateChangeEvent(bool newState) {
        if (OnPendingStateChange != null) {
            OnPendingStateChange(newState);
        }
    }
}
