/*
 * Loads language table rows into lookups and answers text queries. Each row becomes a GameLangData
 * whose string key is its ID. InitAllData files every row in two dictionaries, one keyed by the
 * int id and one by that string key, then unloads the source data. GetString(int) falls back to
 * the id as text when the entry is missing or null. GetString(string) falls back to the key when
 * the entry is missing, null or empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 语言包数据表基类
/// </summary>
public class GameLangDataForm : AAlbenorDataForm
{
    /// <summary>
    /// 离线语言包数据
    /// </summary>
    protected Dictionary<int, string> _idToLangMap = new Dictionary<int, string>(new Albenor.IntEqualityComparer());
    protected Dictionary<string, string> _localStrToLangMap = new Dictionary<string, string>();

    protected override IClientData InternalProcessData()
    {
        GameLangData entry = new GameLangData();
        entry.id = ReadInt("ID");
        // The key is the id in decimal, so both maps hold the same rows; for example, ID 1205 is
        // found by 1205 or by "1205".
        entry.langKey = entry.id.ToString();
        entry.langValue = ReadUTF8("nameStr");

        return entry;
    }

    protected override void InitAllData()
    {
        List<IClientData> allData = LoadAll();
        _idToLangMap.Clear();
        _localStrToLangMap.Clear();
        foreach (IClientData item in allData)
        {
            // A duplicate id, or a row that is not GameLangData, throws here; the error is logged
            // and loading goes on, so the first row for an id is kept.
            try
            {
                GameLangData entry = item as GameLangData;
                _idToLangMap.Add(entry.id, entry.langValue);
                _localStrToLangMap.Add(entry.langKey, entry.langValue);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[" + item.ToString() + "]" + e.ToString());
            }
        }

        UnloadSourceData();
    }

    public string GetString(int id)
    {
        if (_idToLangMap.ContainsKey(id))
        {
            // An empty string stored for an id is returned as is; only null falls back to the id.
            if (_idToLangMap[id] != null)
            {
              return  _idToLangMap[id].ToString();
            }
            else
            {
                return id.ToString();
            }
        }
        else
        {
            return id.ToString();
        }
    }

    public string GetString(string key)
    {
        if (_localStrToLangMap.ContainsKey(key))
        {
            // Unlike the int lookup, an empty value also falls back, here to the key.
            if (!string.IsNullOrEmpty( _localStrToLangMap[key]))
            {
                return _localStrToLangMap[key].ToString(); 
            }
            else
            {
                return key;
            } 
        }
        else
        {
            return key;
        }
    }
}

/// <summary>
/// One language row; MainKey exposes its numeric id.
/// </summary>
public class GameLangData : IClientData
{
    public int id;
    public string langKey;
    public string langValue;

    public int MainKey
    {
        get
        {
            return id;
        }
    }

    public override string ToString()
    {
        return string.Format("[GameLangData]{0}{1}{2}", id, langKey, langValue);
    }
}
