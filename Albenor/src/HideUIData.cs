/*
 * Lists GameObjects that AAlbenorUIBase.HideUIPart deactivates, skipping null entries.
 */
using UnityEngine;

public class HideUIData : MonoBehaviour
{
	public GameObject[] hideDataList;
}
