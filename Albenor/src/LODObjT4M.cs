using UnityEngine;

// PS: obsolete,关闭
public class LODObjT4M : MonoBehaviour
{
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
