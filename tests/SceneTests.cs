/*
 * Exercises scene-side components on GameObjects built under one root per test. It covers an area
 * that reports what enters it and lays effects on the ground, and camera data that copy a camera
 * and hand out tween parameters. Doodad data capture an object's transform, renderers and collider
 * and write them back, and named body-struct sets keep their keys. iTween path players move along
 * their own or a named path. xUnit makes a new instance for each test and Dispose destroys its
 * root, so objects made through Make do not outlive the test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests : IDisposable
{
    /// <summary>
    /// Receives the area id through IAreaTriggle when the area sees this object's collider enter.
    /// </summary>
    private class Traveller : MonoBehaviour, IAreaTriggle
    {
        public int areaId = -1;

        public void EnterArea(int areaId)
        {
            this.areaId = areaId;
        }
    }

    /// <summary>
    /// OnArrive is found by name, as the callback named in PlayPathInStory, and counts each
    /// arrival.
    /// </summary>
    private class Arrival : MonoBehaviour
    {
        public int count;

        void OnArrive()
        {
            count++;
        }
    }

    private readonly GameObject _root = new GameObject("SceneTests");

    public void Dispose()
    {
        UnityEngine.Object.Destroy(_root);
    }

    /// <summary>
    /// SetParent with false keeps local values, and the world position is set afterwards, so the
    /// object ends up exactly at position.
    /// </summary>
    private GameObject Make(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(_root.transform, false);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// A tolerance of 0.001 allows for float drift in tweened positions; the actual vector becomes
    /// the failure message.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, actual.ToString());
    }

    [Fact]
    public void AnAreaTellsWhatEntersItsIdAndLoadsItsEffectOnTheGround()
    {
        Host.Start();
        GameObject ground = Make("Ground", new Vector3(0f, -2f, 0f));
        // Layer 11 marks the ground; the bridge stays on the default layer.
        ground.layer = 11;
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        Make("Bridge", new Vector3(0f, 20f, 0f)).AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        AlbenorSceneArea area = Make("Portal", new Vector3(5f, 0f, 5f)).AddComponent<AlbenorSceneArea>();
        area.areaId = 7;
        Traveller player = Make("Player", Vector3.zero).AddComponent<Traveller>();
        // The trigger callback is sent by hand with the player's new capsule, and the area passes
        // its id to the Traveller on that object.
        area.SendMessage("OnTriggerEnter", player.gameObject.AddComponent<CapsuleCollider>());
        Assert.Equal(7, player.areaId);

        // Only the ground layer counts, so the bridge above is passed through.
        area.LoadEffect("19800_zouyan", new Vector3(0f, 90f, 0f));
        // The ground box is centred at y -2 and is 1 high, so its top is at -1.5; the area drops
        // from y 0 to that height and keeps its x and z.
        Assert.Equal(new Vector3(5f, -1.5f, 5f), area.transform.position);
        Assert.Equal(90f, area.transform.eulerAngles.y, 3);
        Assert.Equal(new Vector3(8.08f, 10.12f, 4.9f), area.GetComponent<BoxCollider>().size);
        Host.RunUntil(delegate { return area.transform.childCount > 0; });
        Transform effect = area.transform.GetChild(0);
        Assert.Equal("19800_zouyan(Clone)", effect.name);
        // The effect is placed 3 units above the area in the area's local space.
        Near(new Vector3(0f, 3f, 0f), effect.localPosition);

        area.Release();
        // Release destroys the area's object together with its effect child, and Unity's ==
        // reports destroyed objects as null.
        Assert.True(area == null && effect == null);
    }

    [Fact]
    public void CameraDataCopyACameraAndGiveTheirParametersByType()
    {
        Camera cam = Make("Camera", Vector3.zero).AddComponent<Camera>();
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.fieldOfView = 45f;
        FollowCameraData follow = Make("Follow", Vector3.zero).AddComponent<FollowCameraData>();
        follow.distance = 12f;
        follow.offset = new Vector3(0f, 2f, 0f);
        // CollectSetting copies the camera's settings into the data, here the clear flags and the
        // field of view.
        follow.CollectSetting(cam);
        Assert.Equal(CameraClearFlags.SolidColor, follow.clearFlags);
        Assert.Equal(45f, follow.fieldOfView);

        // Parameters are keyed by AlbenorTweenParamType and hold boxed values, so each is cast
        // back to its own type.
        Hashtable param = follow.GetCamParams();
        Assert.Equal(12f, (float)param[AlbenorTweenParamType.Distance]);
        Assert.Equal(follow.offset, (Vector3)param[AlbenorTweenParamType.Offset]);
        FixTransformCameraData fix = Make("Fix", Vector3.zero).AddComponent<FixTransformCameraData>();
        fix.position = new Vector3(1f, 2f, 3f);
        param = fix.GetCamParams();
        // Fixed-transform data give exactly two entries, one of them the position.
        Assert.Equal(2, param.Count);
        Assert.Equal(fix.position, (Vector3)param[AlbenorTweenParamType.Position]);
    }

    [Fact]
    public void DoodadDataCaptureAnObjectAndApplyToPutsItBack()
    {
        // The part of the name before the underscore becomes the prefab id, 19800.
        GameObject tree = Make("19800_tree", new Vector3(1f, 2f, 3f));
        tree.transform.localScale = new Vector3(2f, 2f, 2f);
        tree.transform.localRotation = Quaternion.Euler(0f, 45f, 0f);
        BoxCollider box = tree.AddComponent<BoxCollider>();
        box.size = new Vector3(1f, 4f, 1f);
        box.isTrigger = true;
        // The renderer sits on a child, so the captured renderer list also covers children.
        Renderer leaves = Make("Leaves", Vector3.zero).AddComponent<MeshRenderer>();
        leaves.transform.SetParent(tree.transform, false);
        leaves.lightmapIndex = 2;
        leaves.lightmapScaleOffset = new Vector4(0.5f, 0.5f, 0.25f, 0f);

        // Control-type data give null for this object, while Normal-type data capture it.
        Assert.Null(ADoodadResData.GetDoodadData(AlbenorDoodadType.Control, tree));
        AlbenorSceneDoodadResData doodad = (AlbenorSceneDoodadResData)ADoodadResData.GetDoodadData(AlbenorDoodadType.Normal, tree);
        Assert.Equal("19800", doodad.prefabId);
        AlbenorGameObjectData data = doodad.gameObjectData;

        GameObject copy = Make("Copy", Vector3.zero);
        Renderer copyRenderer = copy.AddComponent<MeshRenderer>();
        BoxCollider copyBox = copy.AddComponent<BoxCollider>();
        CapsuleCollider capsule = copy.AddComponent<CapsuleCollider>();
        // Each captured part is applied on its own to a fresh object that has the matching
        // components.
        data.transform.ApplyTo(copy.transform);
        data.renderer[0].ApplyTo(copyRenderer);
        data.collider.ApplyTo(copyBox);
        // Box data leave a capsule as it is.
        data.collider.ApplyTo(capsule);
        Near(new Vector3(1f, 2f, 3f), copy.transform.localPosition);
        Assert.Equal(tree.transform.localRotation, copy.transform.localRotation);
        Assert.Equal(new Vector3(2f, 2f, 2f), copy.transform.localScale);
        Assert.Equal(leaves.lightmapScaleOffset, copyRenderer.lightmapScaleOffset);
        // The trigger flag and size come over from the box.
        Assert.True(copyBox.isTrigger);
        Assert.Equal(box.size, copyBox.size);
        Assert.False(capsule.isTrigger);
    }

    [Fact]
    public void SetsDataKeepNamedSets()
    {
        BodyStructSetsData sets = new BodyStructSetsData();
        sets.Init();
        BodyStructSet human = new BodyStructSet();
        human.name = "Human";
        BodyStructSet beast = new BodyStructSet();
        beast.name = "Beast";
        sets.AddSet(human);
        sets.AddSet(beast);
        // SetKeys keeps the order in which the sets were added.
        Assert.Equal(new[] { "Human", "Beast" }, sets.SetKeys);
        Assert.Same(beast, sets.GetSet("Beast"));
        // An unknown name gives null rather than an exception.
        Assert.Null(sets.GetSet("Dragon"));

        // The keys are built again after a change.
        sets.RemoveSet(human);
        Assert.Equal(new[] { "Beast" }, sets.SetKeys);
    }

    [Fact]
    public void PlayPathMovesAlongItsOwnPathBySpeedAndANamedOneInAStorysTime()
    {
        GameObject boat = Make("Boat", Vector3.zero);
        // The boat is kept inactive while components are added, so playOnAwake starts the path
        // only once the settings below are in place.
        boat.SetActive(false);
        boat.AddComponent<iTweenPath>().nodes = new List<Vector3> { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f) };
        Arrival arrival = boat.AddComponent<Arrival>();
        iTweenPlayPath play = boat.AddComponent<iTweenPlayPath>();
        play.playOnAwake = true;
        play.playSelfPath = true;
        play.speed = 5f;
        boat.SetActive(true);
        Host.Frames(30);
        // Speed 5 over 30 frames of 0.1 s covers 15 units: the 10 of the first leg along x, then 5
        // along z.
        Near(new Vector3(10f, 0f, 5f), boat.transform.position);

        iTweenPath road = Make("Road", Vector3.zero).AddComponent<iTweenPath>();
        road.pathName = "Road";
        road.nodes = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 8f) };
        play.pathName = "Road";
        play.time = 2f;
        // PlayPathInStory follows the path named by pathName over time seconds and calls OnArrive
        // on the object at the end.
        play.PlayPathInStory("OnArrive");
        Host.Frames(10);
        // After 1 s of the 2 s the boat is halfway along the 8-unit road, and OnArrive has not run
        // yet.
        Near(new Vector3(0f, 0f, 4f), boat.transform.position);
        Assert.Equal(0, arrival.count);
        Host.Frames(12);
        // Twenty-two frames pass the 2 s, so the boat stands on the last node and OnArrive ran
        // exactly once.
        Near(new Vector3(0f, 0f, 8f), boat.transform.position);
        Assert.Equal(1, arrival.count);
    }

    [Fact]
    public void ATransformPathMovesWithItsParent()
    {
        GameObject track = Make("Track", new Vector3(100f, 0f, 0f));
        iTweenTransformPath path = track.AddComponent<iTweenTransformPath>();
        for (int i = 0; i < 2; i++)
        {
            GameObject node = new GameObject("Node" + i);
            node.transform.SetParent(track.transform, false);
            // The nodes are children of the track, 10 units apart in local z.
            node.transform.localPosition = new Vector3(0f, 0f, 10f * i);
            path.nodes.Add(node.transform);
        }
        iTweenPlayTransformPath play = Make("Rider", Vector3.zero).AddComponent<iTweenPlayTransformPath>();
        play.path = path;
        play.time = 1f;
        play.PlayPath();
        Host.Frames(5);
        // Half of the 1 s time puts the rider halfway along, at the track's x of 100.
        Near(new Vector3(100f, 0f, 5f), play.transform.position);

        // Moving the track moves its child nodes, and the rider follows them mid-flight.
        track.transform.position = new Vector3(150f, 0f, 0f);
        Host.Frames(7);
        // Twelve frames pass the 1 s time, so the rider ends on the last node at its new world
        // position.
        Near(new Vector3(150f, 0f, 10f), play.transform.position);
    }
}
