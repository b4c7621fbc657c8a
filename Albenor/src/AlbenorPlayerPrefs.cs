/*
 * Keeps small string values in memory and mirrors them to a single PlayerConfig file under the
 * persistent data folder. PlayerPrefsHelper filters keys through a whitelist filled by StartUp and
 * hex-encodes messages. AlbenorPlayerPrefs loads the file once in TryInit and rewrites it in full
 * on each set or delete. StartUp must run first, or every key fails the whitelist and saves are
 * dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsHelper
{

    #region KeyMap

    public const string SCRIPT = "Script";


    public const string USER_SETTING = "UserSetting";
    #endregion

    protected static bool _inited = false;
    protected static List<string> _keyMap = new List<string>();

    public static void StartUp()
    {
        _keyMap.Add("USER_DATA");
        _keyMap.Add(SCRIPT);


       _keyMap.Add(USER_SETTING);

        // Loads the stored entries first, so later saves add to the file instead of replacing it
        // with only the new entry.
        AlbenorPlayerPrefs.TryInit();

        _inited = true;
    }

    public static void Terminate()
    {
        _keyMap.Clear();


        AlbenorPlayerPrefs.TryTerminate();

        _inited = false;
    }



    public static void SaveMessage(string key, HexStrMessage message)
    {
        SaveRaw(key, message.ToHexString());
    }

    /// <summary>
    /// Skips the whitelist. Returns a pooled HexStrMessage that the caller hands back through
    /// RecycleMessage, or null when the key is missing, empty or unparsable.
    /// </summary>
    public static CustomBufMessage ReadMessage(string messageKey)
    {
        string rawMsgStr = AlbenorPlayerPrefs.GetString(messageKey);
        if (string.IsNullOrEmpty(rawMsgStr))
        {
            return null;
        }

        HexStrMessage message = AlbenorObjectPoolManager.GetFromPool<HexStrMessage>();

        try
        {
            message.SetBuffer(rawMsgStr);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.ToString());
            return null;
        }

        return message;
    }

    public static void RecycleMessage(CustomBufMessage message)
    {
        AlbenorObjectPoolManager.PutToPool(message);
    }

    public static void SaveRaw(string key, string value)
    {
        if (KeyValid(key))
        {
            AlbenorPlayerPrefs.SetString(key, value);
        }
    }

    /// <summary>
    /// A registered but unset key yields null from GetString, while an unregistered one yields
    /// string.Empty.
    /// </summary>
    public static string ReadRaw(string key)
    {
        if (KeyValid(key))
        {
            return AlbenorPlayerPrefs.GetString(key);
        }
        return string.Empty;
    }

    public static void Delete(string key)
    {
        AlbenorPlayerPrefs.DeleteKey(key);
    }

    public static void DeleteAll()
    {
        // Each Delete rewrites the whole file, so the file is written once per registered key.
        foreach (string key in _keyMap)
        {
            Delete(key);
        }
    }

    protected static bool KeyValid(string key)
    {
        if (_keyMap.Contains(key))
            return true;

        Debug.LogWarning("AlbenorPrefType Key[" + key + "] Invalid");
        return false;
    }

}

public class AlbenorPlayerPrefs
{

    public static string PlayerDocPathRoot
    {
        get
        {
            return Application.persistentDataPath + "/";
        }
    }

    protected static Dictionary<string, string> dataDic = new Dictionary<string, string>();
    protected static bool _inited = false;
    /// <summary>
    /// Runs once until TryTerminate. A missing or empty file leaves the dictionary as it was and
    /// still marks it loaded.
    /// </summary>
    public static void TryInit()
    {
        if (_inited)
        {
            return;
        }
        //从文件读取 
        string dataStr = AlbenorFileUtils.ReadStringFromFile(PlayerDocPathRoot + "/PlayerConfig");
        if (string.IsNullOrEmpty(dataStr))
        {//文件未创建
        }
        else
        {
            //解析Message
            HexStrMessage msg = AlbenorObjectPoolManager.GetFromPool<HexStrMessage>();
            msg.SetBuffer(dataStr);
            dataDic.Clear();
            int len = msg.readInt();

            for (int i = 0; i < len; i++)
            {
                // Arguments are evaluated left to right, so the first string read is the key and
                // the second its value, matching InternalSave's write order. A repeated key makes
                // Add throw and leaves _inited false.
                dataDic.Add(msg.readUTF(), msg.readUTF());
            }

            AlbenorObjectPoolManager.PutToPool(msg);
        }

        _inited = true; 

    }

    public static void TryTerminate()
    {
        dataDic.Clear();

        _inited = false;
    }

    protected static void InternalSave()
    {
        HexStrMessage msg = AlbenorObjectPoolManager.GetFromPool<HexStrMessage>();

        msg.InitAsSendMessage();
        // File layout is an int count, then a key string and a value string per entry, all
        // hex-encoded by ToHexString.
        msg.writeInt(dataDic.Count);
        foreach (KeyValuePair<string, string> pair in dataDic)
        {
            msg.writeUTF(pair.Key);
            msg.writeUTF(pair.Value);
        }

        AlbenorFileUtils.WriteStringToFile(PlayerDocPathRoot + "/PlayerConfig", msg.ToHexString());

        AlbenorObjectPoolManager.PutToPool(msg);
    }


    public static string GetString(string key)
    {
        TryInit();
        if (dataDic.ContainsKey(key))
        {
            return dataDic[key];
        }

        return null;
    }

    /// <summary>
    /// Unlike GetString, this does not call TryInit and relies on StartUp having loaded the file.
    /// </summary>
    public static void SetString(string key, string value)
    {
        if (dataDic.ContainsKey(key))
        {
            dataDic[key] = value;
        }
        else
        {
            dataDic.Add(key, value);
        }

        InternalSave();
    }

    public static void DeleteKey(string key)
    {
        if (dataDic.ContainsKey(key))
        {
            dataDic.Remove(key);
        }

        InternalSave();
    }
}
