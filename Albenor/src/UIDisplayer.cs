/*
 * A named group of UI2DLayers, each created as a child GameObject from supportLayers. The layers
 * are stacked by sortIndex into depths and NGUI panel render queues. UIs move between their
 * current layer (curLayer) and closeLayer as they are shown and hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDisplayer : MonoBehaviour
{
	public string name;

	public UI2DLayer closeLayer;

	public int baseDepth;

	public List<string> supportLayers;

	protected SortedDictionary<string, UI2DLayer> _layers = new SortedDictionary<string, UI2DLayer>();

	/// <summary>
	/// Each layer's index in supportLayers becomes its sortIndex; PlaceLayers runs once after every
	/// layer exists.
	/// </summary>
	public virtual void Init()
	{
		for (int i = 0; i < this.supportLayers.Count; i++)
		{
			this.SetLayer(this.supportLayers[i], i);
		}
		this.PlaceLayers();
	}

	/// <summary>
	/// Takes the UI out of the close layer before placing it, so it is never held by both layers.
	/// </summary>
	public void AddUI(AAlbenorUIBase toPlace)
	{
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

	/// <summary>
	/// Drops the UI from both its layer and the close layer without adding it anywhere.
	/// </summary>
	public void ReleaseUI(AAlbenorUIBase toDestroy)
	{
		this.RemoveFromLayer(toDestroy.curLayer, toDestroy);
		this.closeLayer.RemoveUI(toDestroy);
	}

	protected void AddToLayer(string layer, AAlbenorUIBase ui)
	{
		this.GetLayer(layer).AddUI(ui);
	}

	protected void RemoveFromLayer(string layer, AAlbenorUIBase ui)
	{
		this.GetLayer(layer).RemoveUI(ui);
	}

	/// <summary>
	/// Returns null for an unknown layer name.
	/// </summary>
	public UI2DLayer GetLayer(string layer)
	{
		if (this._layers.ContainsKey(layer))
		{
			return this._layers[layer];
		}
		return null;
	}

	/// <summary>
	/// Sorting is needed because SortedDictionary orders layers by name, not by sortIndex. With
	/// baseDepth 10000, layers 0 and 1 get depths 10000 and 11000, starting render queues 4000 and
	/// 4100 (integer division), and panel depths 9999 and 10999.
	/// </summary>
	public void PlaceLayers()
	{
		float depth = this.baseDepth;
		List<UI2DLayer> list = new List<UI2DLayer>();
		list.AddRange(this._layers.Values);
		list.Sort(delegate(UI2DLayer X, UI2DLayer Y)
		{
			return X.sortIndex - Y.sortIndex;
		});
		for (int i = 0; i < list.Count; i++)
		{
			UI2DLayer layer = list[i];
			layer.Depth = depth;
			depth += layer.Thickness;
			UIPanel panel = AlbenorGeneralUtils.EnsureComponent<UIPanel>(layer.gameObject);
			panel.renderQueue = UIPanel.RenderQueue.StartAt;
			panel.startingRenderQueue = 3500 + this.baseDepth / 10000 * 500 + i * 100;
			panel.depth = Mathf.CeilToInt(layer.Depth - 1f);
		}
	}

	/// <summary>
	/// Layers made here keep sortIndex 0, unlike SetLayer; Add throws if a name already exists.
	/// </summary>
	public void SetLayers(params string[] layerIds)
	{
		foreach (string layerId in layerIds)
		{
			GameObject go = new GameObject(layerId);
			go.transform.parent = base.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			this._layers.Add(layerId, AlbenorGeneralUtils.EnsureComponent<UI2DLayer>(go));
		}
		this.PlaceLayers();
	}

	/// <summary>
	/// Does not call PlaceLayers itself, so callers must run it afterwards, as Init does.
	/// </summary>
	public void SetLayer(string layerId, int index)
	{
		GameObject go = new GameObject(layerId);
		go.transform.parent = base.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		UI2DLayer layer = AlbenorGeneralUtils.EnsureComponent<UI2DLayer>(go);
		layer.sortIndex = index;
		this._layers.Add(layerId, layer);
	}
}
