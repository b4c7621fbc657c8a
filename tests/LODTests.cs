/*
 * Exercises distance LOD and area occlusion. LODManager follows an observer and shows decals and
 * groups by horizontal distance, fading group members in and out over time; objects added to a
 * group take its current state, and after Release nothing changes. OCCamera enables only the
 * renderers of areas listed as visible from the area it stands in. Objects are built under one
 * root per test; Dispose releases the manager, clears the static observer and destroys the root so
 * no state reaches the next test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LODTests : IDisposable
{
    private readonly GameObject _root = new GameObject("LODTests");

    public void Dispose()
    {
        LODManager.Release();
        LODManager.SetObserver(null);
        UnityEngine.Object.Destroy(_root);
    }

    /// <summary>
    /// Adds a MeshRenderer so Renderer and its material exist for the enable and alpha checks.
    /// </summary>
    private GameObject Make(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(_root.transform, false);
        go.transform.position = position;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    private static float Alpha(GameObject go)
    {
        return go.GetComponent<Renderer>().material.color.a;
    }

    /// <summary>
    /// Replaces the area's list with Visible entries; visibility is one-way and an area does not
    /// list itself.
    /// </summary>
    private static void Sees(OCArea area, params OCArea[] visible)
    {
        area.areaVisibleSettingList = new List<OCAreaVisibleSetting>();
        foreach (OCArea other in visible)
        {
            area.areaVisibleSettingList.Add(new OCAreaVisibleSetting(other, OCVisibleState.Visible));
        }
    }

    private static bool[] Enabled(Renderer[] renderers)
    {
        return Array.ConvertAll(renderers, delegate(Renderer r) { return r.enabled; });
    }

    [Fact]
    public void DecalsAndGroupsFollowTheObserversDistance()
    {
        Host.Start();
        _root.AddComponent<LODManager>();
        LODObjDecal decal = Make("Decal", new Vector3(10f, 0f, 0f)).AddComponent<LODObjDecal>();
        decal.viewDistance = 5f;
        GameObject tree = Make("Tree", Vector3.zero);
        AlbenorLODGroup group = Make("Trees", Vector3.zero).AddComponent<AlbenorLODGroup>();
        group.lodDistance = new float[] { 10f, 30f };
        group.groupObjects = new List<GameObject> { tree };
        GameObject player = Make("Player", new Vector3(8f, 0f, 0f));
        Host.Frames(1);
        LODManager.SetObserver(player);
        Host.Frames(1);
        // Player at x 8 and decal at x 10 are 2 apart, within the view distance of 5.
        Assert.True(decal.gameObject.activeSelf);

        // Height does not count; level 1 of the group is still in view.
        player.transform.position = new Vector3(20f, 50f, 0f);
        Host.Frames(1);
        // Horizontally the decal is 10 away, past 5; the group at the origin is 20 away, between
        // 10 and 30, hence level 1.
        Assert.False(decal.gameObject.activeSelf);
        Assert.Equal(1, group.curLodLevel);
        Assert.True(tree.activeSelf);

        // Past the last distance the group fades out over a second, then switches off.
        player.transform.position = new Vector3(40f, 0f, 0f);
        // Frames advance 0.1 s each by default, so the alpha check lands halfway through the
        // one-second fade.
        Host.Frames(6);
        Assert.Equal(0.5f, Alpha(tree), 3);
        Assert.True(tree.activeSelf);
        Host.Frames(6);
        Assert.False(tree.activeSelf);
        GameObject bush = Make("Bush", Vector3.zero);
        // The bush joins while the group is switched off and starts off too.
        LODManager.AddDoodadToGroup("Trees", bush);
        Assert.False(bush.activeSelf);

        player.transform.position = new Vector3(8f, 0f, 0f);
        // Back within 10 of the origin, the group fades in, and the newly added bush fades with
        // the rest.
        Host.Frames(6);
        Assert.True(tree.activeSelf && bush.activeSelf && decal.gameObject.activeSelf);
        Assert.Equal(0.5f, Alpha(bush), 3);
        Host.Frames(6);
        Assert.Equal(1f, Alpha(tree), 3);

        // After Release, moving far away changes nothing: decal and tree stay active.
        LODManager.Release();
        player.transform.position = new Vector3(40f, 0f, 0f);
        Host.Frames(2);
        Assert.True(decal.gameObject.activeSelf && tree.activeSelf);
    }

    [Fact]
    public void AGroupWiredToItsObserverInTheSceneHidesOutOfView()
    {
        Host.Start();
        _root.AddComponent<LODManager>();
        GameObject player = Make("Player", Vector3.zero);
        GameObject tree = Make("Tree", Vector3.zero);
        AlbenorLODGroup group = Make("Trees", Vector3.zero).AddComponent<AlbenorLODGroup>();
        group.lodDistance = new float[] { 10f };
        group.groupObjects = new List<GameObject> { tree };
        // Without fading, hiding takes effect in a single frame.
        group.useFade = false;
        // The observer as the scene's inspector sets it, not through SetObserver.
        typeof(LODObject).GetField("Observer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(group, player.transform);
        Host.Frames(1);

        // At 20 the group is past its only distance of 10.
        player.transform.position = new Vector3(20f, 0f, 0f);
        Host.Frames(1);
        Assert.False(tree.activeSelf);
    }

    [Fact]
    public void TheCameraShowsOnlyTheRenderersOfAreasVisibleFromItsOwn()
    {
        Host.Start();
        // Areas centred at 10, 20 and 30 with scale 10 span 5–15, 15–25 and 25–35, so OnBC at 25
        // lies on the B/C boundary.
        Renderer inA = Make("InA", new Vector3(10f, 0f, 0f)).GetComponent<Renderer>();
        Renderer inB = Make("InB", new Vector3(20f, 0f, 0f)).GetComponent<Renderer>();
        Renderer inC = Make("InC", new Vector3(30f, 0f, 0f)).GetComponent<Renderer>();
        Renderer onBC = Make("OnBC", new Vector3(25f, 0f, 0f)).GetComponent<Renderer>();
        Renderer[] renderers = { inA, inB, inC, onBC };
        OCArea[] areas = new OCArea[3];
        for (int i = 0; i < 3; i++)
        {
            areas[i] = Make("Area" + i, new Vector3(10f + 10f * i, 0f, 0f)).AddComponent<OCArea>();
            areas[i].transform.localScale = new Vector3(10f, 10f, 10f);
            // Every area is given all four renderers.
            areas[i].Setup(renderers);
        }
        Sees(areas[0], areas[1]);
        Sees(areas[1], areas[0], areas[2]);
        Sees(areas[2], areas[1]);
        OCCamera cam = Make("Camera", new Vector3(10f, 0f, 0f)).AddComponent<OCCamera>();
        // Camera at 10 is in A, which sees B, so InA, InB and OnBC are on and InC is off.
        cam.AddAreaRange(areas);
        Host.Frames(5);
        // The renderer on the edge of B and C stays on because B is visible, though C is not.
        Assert.Equal(new[] { true, true, false, true }, Enabled(renderers));

        // At 30 the camera is in C, which sees only B, so InA goes off.
        cam.transform.position = new Vector3(30f, 0f, 0f);
        Host.Frames(5);
        Assert.Equal(new[] { false, true, true, true }, Enabled(renderers));

        // After clearing and re-adding the areas, the camera at 20 is in B, which sees A and C, so
        // all four are on.
        cam.Clear();
        cam.AddAreaRange(areas);
        cam.transform.position = new Vector3(20f, 0f, 0f);
        Host.Frames(5);
        Assert.Equal(new[] { true, true, true, true }, Enabled(renderers));
    }
}
