/*
 * Keeps an ordered list of UIs parented under this layer and gives each a depth, stacked upward
 * from baseDepth by each UI's Thickness. Any change marks the layer dirty, and Update recomputes
 * the depths at most once per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI2DLayer : MonoBehaviour
{
	public float baseDepth;

	private bool _isDirty;

	public int sortIndex;

	private List<AAlbenorUIBase> UIList = new List<AAlbenorUIBase>();

	public int GetLayerUICount()
	{
		return this.UIList.Count;
	}

	/// <summary>
	/// A UI already in the list is ignored; otherwise it is reparented here with its local position
	/// and scale reset, then activated.
	/// </summary>
	public void AddUI(AAlbenorUIBase toPlace)
	{
		if (this.UIList.Contains(toPlace))
		{
			return;
		}
		toPlace.transform.parent = base.transform;
		toPlace.transform.localPosition = Vector3.zero;
		toPlace.transform.localScale = Vector3.one;
		toPlace.gameObject.SetActive(true);
		this.UIList.Add(toPlace);
		this._isDirty = true;
	}

	public void RemoveUI(AAlbenorUIBase toRemove)
	{
		if (!this.UIList.Contains(toRemove))
		{
			return;
		}
		toRemove.transform.parent = null;
		this.UIList.Remove(toRemove);
		this._isDirty = true;
	}

	/// <summary>
	/// Moves back to just before front in the list, so back receives the smaller depth on the next
	/// update.
	/// </summary>
	public void SwichUI(AAlbenorUIBase front, AAlbenorUIBase back)
	{
		if (front == null || back == null)
		{
			return;
		}
		if (!this.UIList.Contains(front) || !this.UIList.Contains(back))
		{
			return;
		}
		this.UIList.Remove(back);
		this.UIList.Insert(this.UIList.IndexOf(front), back);
		this._isDirty = true;
	}

	/// <summary>
	/// With baseDepth 1000 and UIs of thickness 10 and 20, the UIs get depths 1000 and 1010.
	/// </summary>
	protected void UpdateObjects()
	{
		if (!this._isDirty)
		{
			return;
		}
		float depth = this.baseDepth;
		for (int i = 0; i < this.UIList.Count; i++)
		{
			AAlbenorUIBase ui = this.UIList[i];
			ui.Depth = depth;
			depth += ui.Thickness;
		}
		this._isDirty = false;
	}

	public void Update()
	{
		this.UpdateObjects();
	}

	public float Depth
	{
		get
		{
			return this.baseDepth;
		}
		set
		{
			this.baseDepth = value;
			// The UIs already in the layer take their depths from the new base.
			this._isDirty = true;
		}
	}

	/// <summary>
	/// Fixed span that UIDisplayer.PlaceLayers uses to space consecutive layers.
	/// </summary>
	public float Thickness
	{
		get
		{
			return 1000f;
		}
	}

	/// <summary>
	/// Iterates over a copy, so the loop is unaffected if closing a UI changes UIList.
	/// </summary>
	public void CloseAll(int moduleID = -1)
	{
		List<AAlbenorUIBase> list = new List<AAlbenorUIBase>();
		list.AddRange(this.UIList);
		for (int i = 0; i < list.Count; i++)
		{
			AAlbenorModuleBase module = list[i].Module;
			if (moduleID == -1 || module.ModuleID != moduleID)
			{
				module.CloseUI(list[i], null);
			}
		}
	}
}
