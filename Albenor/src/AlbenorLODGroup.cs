/*
 * Distance-based LOD for a group of GameObjects. Each LateUpdate, LODManager calls LODUpdate,
 * which turns the squared horizontal distance to the observer into a level. Passing every
 * threshold counts as out of view, and any lower level counts as in view. Changes go through a
 * four-state machine: with useFade, Update ramps the _Color alpha of every member, and members are
 * deactivated only when a fade-out ends. InitInternal must run before LODUpdate or SetObserver,
 * because both read sqrLodDistance.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class AlbenorLODGroup : LODObject
{
	public List<GameObject> groupObjects;
	public float[] lodDistance;

	/// <summary>
	/// Squared copies of lodDistance, filled by InitInternal, so they can be compared directly with
	/// CalcuSqrDistance without a square root.
	/// </summary>
	private float[] sqrLodDistance;

	private enum State
	{
		OutView,
		FadingIn,
		InView,
		FadingOut
	}

	/// <summary>
	/// Ranges from 0 to lodDistance.Length; a value equal to Length means beyond the last
	/// threshold, which hides the group.
	/// </summary>
	public int curLodLevel = 0;
    public bool useFade = true;

    // lod淡入淡出
    private float mGroupAlpha = 1.0f;
    /// <summary>
    /// Either 0 or 1; UpdateFade clamps the alpha to it when a fade ends.
    /// </summary>
    private float mGroupTargetAlpha;
    /// <summary>
    /// Starts InView, so items added before any observer is set come in active.
    /// </summary>
    private State mGroupState = State.InView;


	protected override void InitInternal()
    {
		sqrLodDistance = new float[lodDistance.Length];
		for(int i = 0; i < lodDistance.Length; i++)
		{
			sqrLodDistance[i] = lodDistance[i] * lodDistance[i];
		}

    }

	// Update is called once per frame
	void Update () {
        UpdateFade();
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;

		foreach(GameObject go in groupObjects)
		{
			if(go==null)
				continue;

			Gizmos.DrawSphere(go.transform.position + new Vector3(0,100), 3.0f);
		}

		foreach(int radius in lodDistance)
        {
			Gizmos.DrawWireSphere(transform.position+new Vector3(0,100),radius);
        }
	}

    public override void LODUpdate() {
		// The level is the last threshold index reached plus one. With lodDistance {10, 20}, the
		// squares are {100, 400}: distance 15 gives 225 and level 1, while distance 25 gives 625
		// and level 2, which equals Length and exits view.
		int curlevel = 0;
		var distance = this.CalcuSqrDistance();
		for (int l = 0; l < sqrLodDistance.Length; l++)
		{
			if (distance >= sqrLodDistance[l])
			{
				curlevel = l + 1;
			}
		}

		// Acts only on a change, so a fade is not restarted on every frame.
		if (curlevel != curLodLevel)
        {
			curLodLevel = curlevel;
            this.OnLodLevelChange(curLodLevel);
        }
	}

    protected void OnLodLevelChange(int level)
    {
		// Every level below the last keeps the group visible; only level == Length hides it.
		if (level != lodDistance.Length)
        {
            OnEnterView();
        }
        else
        {
            OnExitView();
        }
    }

    protected void SetGroupActive()
	{
		// Both fading states count as active, so members keep rendering while their alpha changes.
		var active = mGroupState != State.OutView;
		foreach (var go in this.groupObjects)
		{
			go.SetActive(active);
		}
	}

    public void AddItem(GameObject itemGo)
	{
		if (groupObjects == null)
			groupObjects = new List<GameObject>();

		// A duplicate item is ignored.
		if( groupObjects.Contains(itemGo))
			return ;

		groupObjects.Add(itemGo);

		// A new item takes on the group's current visibility at once.
		itemGo.SetActive(mGroupState != State.OutView);
	}

    public override void SetObserver(Transform observer)
    {
        base.SetObserver(observer);
        // Recomputes the level immediately and snaps the state without fading, so a new observer
        // shows the right visibility at once.
        int curlevel = 0;
        var distance = this.CalcuSqrDistance();
        for (int l = 0; l < sqrLodDistance.Length; l++)
        {
            if (distance >= sqrLodDistance[l])
            {
                curlevel = l + 1;
            }
        }

        curLodLevel = curlevel;

        if (curLodLevel != lodDistance.Length)
        {
            mGroupState = State.InView;
        }
        else
        {
            mGroupState = State.OutView;
        }
        SetGroupActive();
    }

    #region LOD FADE
    private void OnExitView()
    {
        // Already leaving, so the fade-out is not restarted.
        if (mGroupState == State.OutView || mGroupState == State.FadingOut)
            return;

        if (this.useFade)
        {
			mGroupTargetAlpha = 0;
			// The fade-out always starts from full alpha, even if a fade-in was only partly done.
			mGroupAlpha = 1.0f;
			SetAlpha(mGroupAlpha);
            mGroupState = State.FadingOut;
        }
        else
        {
            mGroupState = State.OutView;
            SetGroupActive();
        }

    }

    private void OnEnterView()
    {
        if (mGroupState == State.InView || mGroupState == State.FadingIn)
            return;

        if (this.useFade)
        {
            mGroupTargetAlpha = 1.0f;
            mGroupAlpha = 0.0f;
			SetAlpha(mGroupAlpha);
            mGroupState = State.FadingIn;
			// Members are activated before the fade-in so they render while alpha rises; leaving
			// view deactivates them only after the fade ends.
			SetGroupActive();
        }
        else
        {
            mGroupState = State.InView;
			SetGroupActive();
        }
     }

    private void UpdateFade()
    {
        if (!useFade)
            return;
        if (mGroupState == State.FadingIn)
        {
            // Alpha moves by deltaTime, so a full fade from 0 to 1 takes about one second.
            mGroupAlpha += Time.deltaTime;
            if (mGroupAlpha >= this.mGroupTargetAlpha)
            {
                mGroupState = State.InView;
                mGroupAlpha = this.mGroupTargetAlpha;
            }

            SetAlpha(mGroupAlpha);
        }
        // Not an else-if, but once a fade-in finishes the state is InView, so this branch is
        // skipped on that frame.
        if (mGroupState == State.FadingOut)
        {
            mGroupAlpha -= Time.deltaTime;
            if (mGroupAlpha <= this.mGroupTargetAlpha)
            {
                mGroupState = State.OutView;
                mGroupAlpha = this.mGroupTargetAlpha;
                // Deactivation waits until alpha has reached 0.
                SetGroupActive();
            }
            SetAlpha(mGroupAlpha);
        }
    }

	private void SetAlpha(float alpha)
	{
		foreach(GameObject obj in this.groupObjects)
		{
			var renderer = obj.GetComponent<Renderer>();

			// Only materials with a _Color property get the alpha. Reading Renderer.material gives
			// each renderer its own material instance, so the shared material is left unchanged.
			if(renderer.material.HasProperty("_Color"))
			{
				var col = renderer.material.GetColor("_Color");
				col.a = alpha;
				renderer.material.SetColor("_Color",col);
			}
		}
	}
    #endregion

}
