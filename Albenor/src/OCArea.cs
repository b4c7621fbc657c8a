/*
 * Occlusion area box that collects the renderers overlapping it and lists which other areas count
 * as visible from it. When selected in the editor, it draws itself and those visible areas.
 */
using UnityEngine;
using Albenor.Commons.Bundles;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class OCArea : MonoBehaviour
{
    public List<OCAreaVisibleSetting> areaVisibleSettingList;
    public Bounds bounds;
    public Renderer[] renderers;
    public Color gizmoColor = new Color(255, 0, 0, 0.5f);

    public void Setup(ICollection<Renderer> renderers)
    {
        // The box is centered on the transform and sized by world scale, and it keeps any renderer
        // whose bounds intersect it. These bounds are fixed here, so moving the area later needs
        // another Setup.
        Bounds b = new Bounds(transform.position, transform.lossyScale);
        List<Renderer> rds = new List<Renderer>();
        foreach (Renderer r in renderers)
        {
            if (b.Intersects(r.bounds))
            {
                rds.Add(r);
            }
        }
        this.renderers = rds.ToArray();
        bounds = b;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = gizmoColor;
        Gizmos.DrawCube(transform.position, transform.localScale);
        foreach (OCAreaVisibleSetting setting in areaVisibleSettingList)
        {
            if (setting.area == this)
                continue;
            if (setting.visibleState == OCVisibleState.Visible)
            {
                Gizmos.color = new Color(0, 255, 0, 0.5f);
                Gizmos.DrawCube(setting.area.transform.position, setting.area.transform.localScale);
            }
        }
    }
}
