/*
 * Named-set containers for XML serialization. XmlSetsDataBase holds a list of SetDataBase-derived
 * sets and caches an array of their names. That array is rebuilt when SetKeys is first read, and
 * again after AddSet or RemoveSet marks it dirty. setsList starts null, so Init must run or the
 * list be deserialized first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public abstract class SetDataBase
{
	public string name = "NewSet";
}

/// <summary>
/// xml描述的集合
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class XmlSetsDataBase<T> where T :SetDataBase
{
	public System.Collections.Generic.List<T> setsList;

	/// <summary>
	/// Marked XmlIgnore so the list is serialized only through the public setsList field.
	/// </summary>
	[System.Xml.Serialization.XmlIgnoreAttribute]
	public System.Collections.Generic.List<T> SetsList
	{
		get { return this.setsList; }
	}

	[System.Xml.Serialization.XmlIgnoreAttribute]
	protected string[] setKeys;

	public string[] SetKeys
	{
		get
		{
			TryInitData();
			return this.setKeys;
		}
	}

	bool _inited = false;
	bool _dirty = false;

	public void Init()
	{
		setsList = new System.Collections.Generic.List<T>();
	}

	protected void TryInitData()
	{
		if( (_inited == false) || (_dirty == true) )
		{
			// Logs on every rebuild.
			UnityEngine.Debug.Log("TryInitData set count["+SetsList.Count + "]");	

			setKeys = new string[SetsList.Count];

			for(int i = 0; i < SetsList.Count; i++)
			{
				setKeys[i] = SetsList[i].name;
			}

			_inited = true;
			_dirty = false;

		}
	}

	public void SetDirty()
	{
		this._dirty = true;

	}

	public T GetSet(string setName)
	{
		// Returns the first set with the given name, or null when none matches; with duplicate
		// names the later sets are never found.
		T set = SetsList.Find( 
			delegate (T match) { return match.name == setName ; }
		);

		return set;
	}

	public void AddSet(T setData)
	{
		if (setData == null)
		{
			UnityEngine.Debug.LogError("InvalidDataException");
		}

		this.SetsList.Add(setData);
		this.SetDirty();
	}

	public void RemoveSet(T setData)
	{
		if (setData == null)
		{
			UnityEngine.Debug.LogError("InvalidDataException");
		}
		try
		{
			// Removing a set that is absent leaves the list unchanged, and the keys are still
			// marked dirty.
			this.SetsList.Remove(setData);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError(e.ToString());
		}

		this.SetDirty();
	}
}
