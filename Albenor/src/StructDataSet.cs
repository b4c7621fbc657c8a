/*
 * XML-serializable body structure definitions. Each BodyStructSet is a named set holding body part
 * index names and indices, body parts with their mesh type and attachment bone, and dummy points.
 * BodyStructSetsData keeps a list of these sets through XmlSetsDataBase, and CreatureStructData
 * holds a body part list as a Unity component. A set's lists are created empty on construction, so
 * a new set can be filled without null checks.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// 结构定义的XML相关信息
/// </summary>
[System.Xml.Serialization.XmlInclude(typeof(SetDataBase))]
public class BodyStructSet :SetDataBase
{
	public System.Collections.Generic.List<string> BodypartIndexNameList = new System.Collections.Generic.List<string>() ;
	public System.Collections.Generic.List<int> BodypartIndexList = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<CreatureBodypartData> bodyElementStruct = new System.Collections.Generic.List<CreatureBodypartData>();
    public System.Collections.Generic.List<DummyPointData> dummyPointList = new System.Collections.Generic.List<DummyPointData>();
}

public class BodyStructSetsData : XmlSetsDataBase<BodyStructSet>
{
}

public class CreatureStructData : UnityEngine.MonoBehaviour
{
	public System.Collections.Generic.List<CreatureBodypartData> bodyElementStruct;
}

[System.Serializable]
public class CreatureBodypartData
{
	/// <summary>
	/// UI用,bodypart的索引(应当0-3已被region占用,不作为唯一id使用)
	/// </summary>
	public int bodypartIndex;

	/// <summary>
	/// bodypart名
	/// </summary>
	public string name = string.Empty;

	/// <summary>
	/// 类型
	/// </summary>
	public BodypartMeshType meshType = BodypartMeshType.Normal;

	/// <summary>
	/// 挂接骨骼名
	/// </summary>
	public string boneName = string.Empty;

}

public class DummyPointData
{
	public string desc = string.Empty;
	public string name= string.Empty;
}
