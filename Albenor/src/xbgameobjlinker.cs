/*
 * Lets code find GameObjects by string key from a list set in the Inspector. Start copies the
 * Linker entries into a dictionary, and GetObj returns a component on the mapped object.
 */
using System.Collections.Generic;//Dictionary

using UnityEngine;

[System.Serializable]
public class Linker{
    public string key;
    public GameObject target;
}
public class XBGameObjLinker : MonoBehaviour {
    public List<Linker> data;

    private Dictionary<string, GameObject> DataMap = new Dictionary<string, GameObject>();

    // Use this for initialization
    void Start () {
        DataMap.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, which stops the copy at
            // that entry.
            DataMap.Add(data[i].key, data[i].target);
        }
    }

    //得到字典存储的游戏对象，并返回我们需要的组件
    public T GetObj<T>(string key) where T : Component
    {
        if (DataMap.ContainsKey(key))
        {
            return DataMap[key].GetComponent<T>();
        }
        // An unknown key, or a call made before Start has run, returns null.
        return null;
    }
}
