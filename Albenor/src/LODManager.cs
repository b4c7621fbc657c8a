/*
 * Static registry that drives LOD updates. LODObject instances register through AddDecal when they
 * initialise, and each LateUpdate calls LODUpdate on every registered decal and group. SetObserver
 * pushes the shared observer to all of them, and later registrations receive it as they join. The
 * lists are static, so they outlive any single manager and are emptied only by Release.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

public class LODManager : MonoBehaviour
{
    static List<LODObjDecal> mDecalObjects = new List<LODObjDecal>();

	static List<AlbenorLODGroup> mGroupObjects = new List<AlbenorLODGroup>();

    static GameObject mObserver;

	public bool disableForDebug = false;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// While the flag is set, objects keep whatever state they last had.
		if (this.disableForDebug)
		{
			return ;
		}

        foreach (LODObjDecal obj in mDecalObjects)
        {
            obj.LODUpdate();
        }

		foreach (AlbenorLODGroup group in mGroupObjects)
		{
			group.LODUpdate();
		}
	}

	static public void AddDecal(LODObject obj)
    {
        if(mObserver != null)
        {
            obj.SetObserver(mObserver.transform);
        }

        // The two type checks are separate; an object of neither type receives the observer but is
        // not tracked.
        if (obj is LODObjDecal)
        {
            if (mDecalObjects.Contains(obj as LODObjDecal))
                return;

            mDecalObjects.Add(obj as LODObjDecal);
        }

		if( obj is AlbenorLODGroup)
		{
			if(mGroupObjects.Contains( obj as AlbenorLODGroup))
				return ;

			mGroupObjects.Add(obj as AlbenorLODGroup);
		}
        
    }

	static public void AddDoodadToGroup(string groupName, GameObject doodad)
	{
		// Matches on the GameObject name and takes the first match; if no group with that name is
		// registered yet, the doodad is silently left ungrouped.
		AlbenorLODGroup group = mGroupObjects.Find(X=>X.name== groupName);
		if(group == null)return ;

		group.AddItem(doodad);
	}

    static public void SetObserver(GameObject observer)
    {
        mObserver = observer;
		foreach(var group in mGroupObjects)
		{
			// A null observer is passed through, and CalcuSqrDistance then returns 0, which counts
			// as the nearest level.
			group.SetObserver(mObserver==null?null:mObserver.transform);
		}

		foreach(var decal in mDecalObjects)
		{
			decal.SetObserver(mObserver==null?null:mObserver.transform);
		}
    }

	public static void Release()
	{
		if(mGroupObjects!=null)
			mGroupObjects.Clear();

		if(mDecalObjects!=null)
			mDecalObjects.Clear();
	}
}
