/*
 * Area-based occlusion culling for a camera. When the camera moves, it finds the registered areas
 * that contain it and marks those, plus every area they list, as visible. It then enables each
 * collected renderer that belongs to at least one visible area. The work runs as a coroutine
 * taking one frame per registered area, and no new pass starts while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OCCamera : MonoBehaviour
{
    public bool disableCullingForTest;
    private bool calculatingCulling;
    /// <summary>
    /// Visibility state owned by the camera for each area, kept apart from the settings listed
    /// inside each area.
    /// </summary>
    private Dictionary<OCArea, OCAreaVisibleSetting> mAreaToSetting = new Dictionary<OCArea, OCAreaVisibleSetting>();
    private List<OCAreaVisibleSetting> lastAreasCamStay;
    public bool debug;
    protected Transform mTransform;
    private Vector3 lastPos = Vector3.zero;

    void Start()
    {
        mTransform = transform;
        if (debug)
        {
            AddAreaRange(FindObjectsOfType<OCArea>());
        }
    }

    public void AddAreaRange(OCArea[] areas)
    {
        foreach (OCArea area in areas)
        {
            // Dictionary.Add throws if an area is registered twice. Every area named in another
            // area's list must also be registered here, or RecalculateCulling fails on lookup.
            mAreaToSetting.Add(area, new OCAreaVisibleSetting(area, OCVisibleState.Invisible));
        }
    }

    public void Clear()
    {
        // With lastPos reset to the origin, the next Update rechecks unless the camera lies within
        // 0.05 of the origin.
        lastPos = Vector3.zero;
        if (mAreaToSetting != null)
            mAreaToSetting.Clear();
        if (lastAreasCamStay != null)
            lastAreasCamStay.Clear();
    }

    private bool SameAreaList(List<OCAreaVisibleSetting> oldList, List<OCAreaVisibleSetting> newList)
    {
        if (oldList == null || newList == null)
            return false;
        if (oldList.Count != newList.Count)
            return false;
        for (int i = 0; i < oldList.Count; i++)
        {
            // Lists are compared by reference and order, so the same areas in another order count
            // as a change.
            if (oldList[i] != newList[i])
                return false;
        }
        return true;
    }

    private List<OCAreaVisibleSetting> GetAreasCamStay()
    {
        List<OCAreaVisibleSetting> result = new List<OCAreaVisibleSetting>();
        Vector3 pos = mTransform.position;
        foreach (OCAreaVisibleSetting v in mAreaToSetting.Values)
        {
            if (v.area.bounds.Contains(pos))
            {
                result.Add(v);
                v.visibleState = OCVisibleState.Visible;
            } else
            {
                v.visibleState = OCVisibleState.Invisible;
            }
        }
        return result;
    }

    void Update()
    {
        if (disableCullingForTest || calculatingCulling)
            return;

        // lastPos moves only when this threshold is passed, so slow drift still adds up to a
        // recheck.
        if (Vector3.Distance(lastPos, mTransform.position) < 0.05f)
            return;
        lastPos = mTransform.position;

        List<OCAreaVisibleSetting> currentAreasCamStay = GetAreasCamStay();
        if (SameAreaList(lastAreasCamStay, currentAreasCamStay))
            return;
        lastAreasCamStay = currentAreasCamStay;
        // When the camera is in no area, no pass runs and renderers keep their last enabled state.
        if (lastAreasCamStay.Count == 0)
            return;

        StartCoroutine(RecalculateCulling());
    }

    private IEnumerator RecalculateCulling()
    {
        calculatingCulling = true;
        foreach (OCAreaVisibleSetting setting in lastAreasCamStay)
        {
            foreach (OCAreaVisibleSetting s in setting.area.areaVisibleSettingList)
            {
                if (s.visibleState == OCVisibleState.Visible)
                {
                    // Throws KeyNotFoundException for an area not registered with this camera.
                    mAreaToSetting[s.area].visibleState = OCVisibleState.Visible;
                }
            }
        }
        Dictionary<Renderer, bool> rendererSettings = new Dictionary<Renderer, bool>();
        foreach (OCAreaVisibleSetting areaSetting in mAreaToSetting.Values)
        {
            UpdateRendererVisibleState(areaSetting.area, rendererSettings, areaSetting.visibleState == OCVisibleState.Visible);
            // Yields once per area to spread the cost over frames; renderers change only after all
            // areas are processed.
            yield return null;
        }
        foreach (Renderer rd in rendererSettings.Keys)
        {
            rd.enabled = rendererSettings[rd];
        }
        calculatingCulling = false;
    }

    private void UpdateRendererVisibleState(OCArea area, Dictionary<Renderer, bool> rendererSettings, bool visible)
    {
        foreach (Renderer r in area.renderers)
        {
            if (!rendererSettings.ContainsKey(r))
            {
                rendererSettings.Add(r, visible);
            }
            else
            {
                // A renderer shared by several areas ends up enabled if any one of them is
                // visible.
                rendererSettings[r] = rendererSettings[r] ? true : visible;
            }
        }
    }
}
