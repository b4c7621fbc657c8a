/*
 * Base for distance-driven LOD components. Start runs Init once, which calls the subclass's
 * InitInternal and then registers with LODManager, so the derived setup is done before the first
 * update.
 */
using UnityEngine;

public abstract class LODObject : MonoBehaviour
{
    [SerializeField]
    protected Transform Observer;

    protected bool mInited = false;

    protected abstract void InitInternal();

    public abstract void LODUpdate();

    // Use this for initialization
    protected void Start () {
        Init();
	}
    
    protected void Init()
    {
        if (mInited)
            return;
        mInited = true;
        InitInternal();
        LODManager.AddDecal(this);
    }

    public virtual void SetObserver(Transform observer)
    {
        Observer = observer;
    }

    protected float CalcuSqrDistance()
    {
        // With no observer the distance is 0, which counts as the nearest level.
        if (Observer == null)
            return 0;
        Vector3 dir = transform.position - Observer.position;
        dir.y = 0;
        return dir.sqrMagnitude;
    }
}
