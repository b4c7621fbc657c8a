/*
 * Tween parameter keyed by type, with one slot for each kind of value.
 */
using UnityEngine;

[System.Serializable]
public class AlbenorTweenParam
{
    public AlbenorTweenParamType type;
    public object value;
    public int intValue;
    public float floatValue;
    public Vector3 v3Value;
    public Quaternion qValue;
    public Object oValue;
}
