/*
 * A MonoBehaviour with empty Start and Update methods and no fields.
 */
using UnityEngine;

/// <summary>
/// Stein模块注册数据记录处
/// </summary>
public class AlbenorModuleRegistDataForm : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
