using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups named layers under one depth base and parks hidden UIs in closeLayer.
/// </summary>
public class UIDisplayer : MonoBehaviour
{
	public string name;

	public UI2DLayer closeLayer;

	public int baseDepth;

	public List<string> supportLayers;

	protected SortedDictionary<string, UI2DLayer> _layers = new SortedDictionary<string, UI2DLayer>();

	/// <summary>
	/// Layer depth follows the order of supportLayers, because index becomes sortIndex.
	/// </summary>
	public virtual void Init()
	{
		for (int i = 0; i < this.supportLayers.Count; i++)
		{
			this.SetLayer(this.supportLayers[i], i);
		}
		this.PlaceLayers();
	}

	public void AddUI(AAlbenorUIBase toPlace)
	{
		// A reopened UI is taken out of the close layer first so it is never held by two layers.
		this.closeLayer.RemoveUI(toPlace);
		this.AddToLayer(toPlace.curLayer, toPlace);
	}

	public void RemoveUI(AAlbenorUIBase toRemove)
	{
		this.RemoveFromLayer(toRemove.curLayer, toRemove);
		this.closeLayer.AddUI(toRemove);
	}

	public void SwitchUI(AAlbenorUIBase front, AAlbenorUIBase back)
	{
		if (front != null)
		{
			UI2DLayer layer = this.GetLayer(front.curLayer);
			layer.SwichUI(front, back);
		}
	}

	public void ReleaseUI(AAlbenorUIBase toDestroy)
	{
		this.RemoveFromLayer(toDestroy.curLayer, toDestroy);
		// Removes the UI from both its layer and closeLayer, so no layer keeps it.
		this.closeLayer.RemoveUI(toDestroy);
	}

	protected void AddToLayer(string layer, AAlbenorUIBase ui)
	{
		UI2DLayer layer2 = this.GetLayer(layer);
		layer2.AddUI(ui);
	}

	protected void RemoveFromLayer(string layer, AAlbenorUIBase ui)
	{
		UI2DLayer layer2 = this.GetLayer(layer);
		layer2.RemoveUI(ui);
	}

	public UI2DLayer GetLayer(string layer)
	{
		if (this._layers.ContainsKey(layer))
		{
			return this._layers[layer];
		}
		return null;
	}

	public void PlaceLayers()
	{
		float num = (float)this.baseDepth;
		List<UI2DLayer> list = new List<UI2DLayer>();
		list.AddRange(this._layers.Values);
		// Sorts by sortIndex because the SortedDictionary is ordered by name, not by intended
		// stacking.
		list.Sort(delegate(UI2DLayer X, UI2DLayer Y)
		{
			return X.sortIndex - Y.sortIndex;
		});
		for (int i = 0; i < list.Count; i++)
		{
			UI2DLayer uI2DLayer = list[i];
			uI2DLayer.Depth = num;
			num += uI2DLayer.Thickness;
			UIPanel uIPanel = AlbenorGeneralUtils.EnsureComponent<UIPanel>(uI2DLayer.gameObject);
			uIPanel.renderQueue = UIPanel.RenderQueue.StartAt;
			// Integer math. Example: baseDepth 20000, layer index 2 gives 3500+1000+200 = 4700.
			uIPanel.startingRenderQueue = 3500 + this.baseDepth / 10000 * 500 + i * 100;
			// Panel depth is one below the layer depth, rounded up.
			uIPanel.depth = Mathf.CeilToInt(uI2DLayer.Depth - 1f);
		}
	}

	/// <summary>
	/// Layers added here keep sortIndex 0, so their relative order after sorting is not set by the
	/// call order.
	/// </summary>
	public void SetLayers(params string[] layerIds)
	{
		foreach (string text in layerIds)
		{
			GameObject gameObject = new GameObject(text);
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			this._layers.Add(text, AlbenorGeneralUtils.EnsureComponent<UI2DLayer>(gameObject));
		}
		this.PlaceLayers();
	}

	/// <summary>
	/// Does not place the layer; PlaceLayers must run afterwards. A repeated layerId throws on Add.
	/// </summary>
	public void SetLayer(string layerId, int index)
	{
		GameObject gameObject = new GameObject(layerId);
		gameObject.transform.parent = base.transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		UI2DLayer uI2DLayer = AlbenorGeneralUtils.EnsureComponent<UI2DLayer>(gameObject);
		uI2DLayer.sortIndex = index;
		this._layers.Add(layerId, uI2DLayer);
	}
}
