/*
 * Singleton that drives update listeners in three frequency tiers from one DivideUpdate call per
 * frame. High-frequency listeners run on every call, medium on every fifth and low on every
 * fifteenth. The tier is chosen from the listener's interface on both adding and removing, so each
 * listener is removed from the same queue it joined.
 */
using UnityEngine;
/// <summary>
/// no monobehaviour update. decrease the per frame update call count.
/// </summary>
public class SDevidedUpdater
{
    #region Public Fields

    public const int UpdateCountPerMFUpdate = 5;
    public const int UpdateCountPerLFUpdate = 15;

    #endregion Public Fields

    #region Private Fields

    static volatile SDevidedUpdater _instance = null;

    private int MFCount;
    private int LFCount;
    private float lastMFUpdateTime;
    private float lastLFUpdateTime;

    private AlbenorUpdateQueue<IUpdateListener> _updateListenerContainerMF = new AlbenorUpdateQueue<IUpdateListener>();
    private AlbenorUpdateQueue<IUpdateListener> _updateListenerContainerHF = new AlbenorUpdateQueue<IUpdateListener>();
    private AlbenorUpdateQueue<IUpdateListener> _updateListenerContainerLF = new AlbenorUpdateQueue<IUpdateListener>();

    #endregion Private Fields

    #region Private Constructors

    private SDevidedUpdater() { }

    #endregion Private Constructors


    #region Public Methods

    public static SDevidedUpdater GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SDevidedUpdater();
        }
        return _instance;
    }

    public void DivideUpdate(float deltaTime)
    {
        // Any exception is passed to SLog.Exception and swallowed; one thrown by the HF update
        // also skips MF and LF counting for that call.
        try
        {
            _updateListenerContainerHF.Update(deltaTime);
            // The counter is incremented before the check, so the 5th call updates MF and resets
            // it to 0. MF and LF listeners get real seconds since their tier last ran, not summed
            // deltaTime. The first run measures from startup, as the last time starts at 0.
            if (UpdateCountPerMFUpdate <= (MFCount += 1))
            {
                _updateListenerContainerMF.Update(Time.realtimeSinceStartup - lastMFUpdateTime);
                lastMFUpdateTime = Time.realtimeSinceStartup;
                MFCount = 0;
            }
            if (UpdateCountPerLFUpdate <= (LFCount += 1))
            {
                _updateListenerContainerLF.Update(Time.realtimeSinceStartup - lastLFUpdateTime);
                lastLFUpdateTime = Time.realtimeSinceStartup;
                LFCount = 0;
            }
        }
        catch (System.Exception ex)
        { SLog.Exception(this, ex); }
    }

    public AlbenorUpdateQueue<IUpdateListener> getQueueFromListener(IUpdateListener listener)
    {
        // A listener implementing both IHF and ILF goes to HF; any other listener goes to MF.
        if (listener is IHFUpdateListener)
            return _updateListenerContainerHF;
        if (listener is ILFUpdateListener)
            return _updateListenerContainerLF;
        return _updateListenerContainerMF;
    }

    #endregion Public Methods

    #region Private Methods

    private void InternalAddUpdateListener(IUpdateListener listener)
    {
        getQueueFromListener(listener).Add(listener);
    }

    private void InternalRemoveUpdateListener(IUpdateListener listener)
    {
        getQueueFromListener(listener).Remove(listener);
    }

    #endregion Private Methods

    #region Public Static Methods

    public static void AddUpdateListener(IUpdateListener listener)
    {
        GetInstance().InternalAddUpdateListener(listener);
    }

    public static void RemoveUpdateListener(IUpdateListener listener)
    {
        GetInstance().InternalRemoveUpdateListener(listener);
    }

    #endregion Public Static Methods
}
