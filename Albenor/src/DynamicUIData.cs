/*
 * Holds a serialized list of DynamicUIControlData entries on a GameObject, with no behaviour of
 * its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicUIData : MonoBehaviour
{

	public List<DynamicUIControlData> widgetList;

}
