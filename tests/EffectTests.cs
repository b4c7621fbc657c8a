/*
 * Drives the effect view objects through scripted frames and checks where their spawned objects
 * sit, when they appear and vanish, and which events they raise. Each test builds an inactive
 * prefab and hands it to Run. Run wires in the recorder and the shared source and target
 * creatures, then adds the effect to the driver, and the test advances time with Host.Frames. The
 * driver is registered with SDevidedUpdater as an update listener; unless held, it calls
 * FrameUpdate on each running effect and drops the effect once it reports IsComplete. Pool tests
 * spawn instances through ObjectPoolManager and run each one twice, to check that a reused
 * instance repeats its whole course.
 */
using System;
using System.Collections.Generic;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so the creatures, driver and recorder start fresh
/// every time, and Dispose undoes what the constructor registers.
/// </summary>
public class EffectTests : IDisposable
{
    /// <summary>
    /// The game's creature: a model with a spine, a head and a right hand bone, and a capsule that
    /// bullets touch.
    /// </summary>
    private class Creature : ICreatureBip
    {
        /// <summary>
        /// Root of the creature; every bone hangs below it, so moving or turning the root carries
        /// all bones with it.
        /// </summary>
        private readonly Transform _root;

        /// <summary>
        /// Bones sit at fixed local offsets. Unrotated at (0, 0, -10), a creature has its Body at
        /// (0, 1, -10), its Head at (0, 1.6, -10) and its right hand at (0.4, 1, -9.8). The capsule
        /// goes on the root, and tests pass it to the effects' trigger handlers.
        /// </summary>
        public Creature(string name, Vector3 position)
        {
            _root = new GameObject(name).transform;
            _root.position = position;
            // Head and hand are children of the spine, not of the root, so FindBone must search
            // below the first level to reach them.
            Transform spine = Bone(_root, FXProtocol.BoneName.Body, new Vector3(0f, 1f, 0f));
            Bone(spine, FXProtocol.BoneName.Head, new Vector3(0f, 0.6f, 0f));
            Bone(spine, FXProtocol.BoneName.DUMMY_R_HAND, new Vector3(0.4f, 0f, 0.2f));
            Capsule = _root.gameObject.AddComponent<CapsuleCollider>();
        }

        public CapsuleCollider Capsule { get; private set; }

        public Transform GetTransform
        {
            get { return _root; }
        }

        public Transform FindBone(string boneName)
        {
            // A null or empty name means the root itself. Any other name goes through the
            // recursive search, which yields null when no bone has it; the "Tail" test relies on
            // that.
            return string.IsNullOrEmpty(boneName) ? _root : Find(_root, boneName);
        }

        private static Transform Bone(Transform parent, string name, Vector3 local)
        {
            Transform bone = new GameObject(name).transform;
            bone.parent = parent;
            bone.localPosition = local;
            return bone;
        }

        /// <summary>
        /// Depth-first: each child is compared by name and then searched in its own subtree, and
        /// the first match in child order wins. Returns null when nothing matches.
        /// </summary>
        private static Transform Find(Transform parent, string boneName)
        {
            foreach (Transform child in parent)
            {
                Transform found = child.name == boneName ? child : Find(child, boneName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The game's part: it updates its running effects every frame and lets go of finished ones.
    /// </summary>
    private class Driver : IHFUpdateListener
    {
        /// <summary>
        /// Run appends to this list. The driver removes an effect in the same frame its IsComplete
        /// turns true, so Contains tells Course whether an effect is still running.
        /// </summary>
        public readonly List<AbstractEffectViewObject> effects = new List<AbstractEffectViewObject>();
        /// <summary>
        /// While true, no effect is updated at all. The first composite test sets it together with
        /// Pause. The paused-runner test leaves it false, to show that Pause alone holds the
        /// schedule.
        /// </summary>
        public bool held;

        public void FrameUpdate(float deltaTime)
        {
            if (held)
            {
                return;
            }
            // ToArray takes a copy, so removing a finished effect inside the loop does not break
            // the enumeration.
            foreach (AbstractEffectViewObject effect in effects.ToArray())
            {
                effect.FrameUpdate(deltaTime);
                if (effect.IsComplete)
                {
                    effects.Remove(effect);
                }
            }
        }
    }

    /// <summary>
    /// Keeps every effectViewEvent in arrival order; events and args stay index-aligned, so args[i]
    /// is the parameter that came with events[i].
    /// </summary>
    private class Recorder
    {
        public readonly List<EffectViewEventType> events = new List<EffectViewEventType>();
        public readonly List<object> args = new List<object>();

        public void Handle(EffectViewEventType type, object param)
        {
            events.Add(type);
            args.Add(param);
        }
    }

    private readonly Driver _driver = new Driver();
    private readonly Recorder _recorder = new Recorder();
    private readonly Creature _source = new Creature("Source", new Vector3(0f, 0f, 0f));
    /// <summary>
    /// Not readonly: tests swap in another creature, or null, before calling Run, which reads the
    /// field at the moment it is called.
    /// </summary>
    private Creature _target = new Creature("Target", new Vector3(0f, 0f, -10f));

    /// <summary>
    /// The host is started before the driver is registered, and one frame passes before a test
    /// builds anything.
    /// </summary>
    public EffectTests()
    {
        Host.Start();
        SDevidedUpdater.AddUpdateListener(_driver);
        Host.Frames(1);
    }

    /// <summary>
    /// Clearing the list first means no effect from this test is updated again. The driver is then
    /// unregistered, and ReleasePrefabDic is called so the next test does not start with what this
    /// one left in EffectViewElement.
    /// </summary>
    public void Dispose()
    {
        _driver.effects.Clear();
        SDevidedUpdater.RemoveUpdateListener(_driver);
        EffectViewElement.ReleasePrefabDic();
    }

    /// <summary>
    /// A blank effect placeholder, with the particle system the code looks for.
    /// </summary>
    private static GameObject Placeholder(string name)
    {
        GameObject placeholder = new GameObject(name);
        placeholder.AddComponent<ParticleSystem>();
        placeholder.AddComponent<MeshRenderer>();
        return placeholder;
    }

    /// <summary>
    /// An effect prefab: its script is set up before the object wakes.
    /// </summary>
    private static T Prefab<T>(string name) where T : AbstractEffectViewObject
    {
        // Deactivating before AddComponent keeps Unity from calling the script's Awake until Run
        // activates the object, so the fields a test assigns are already in place by then.
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab.AddComponent<T>();
    }

    private T Run<T>(T effect, params string[] effectParams) where T : AbstractEffectViewObject
    {
        // Subscribing first means even events raised during Startup are recorded. Parameters,
        // source and target are all set before Startup, and activation follows it. The effect
        // joins the driver last, so its first FrameUpdate comes after all set-up.
        effect.effectViewEvent += _recorder.Handle;
        effect.SetEffectParams(effectParams);
        effect.SetSource(_source);
        effect.SetTarget(_target);
        effect.Startup();
        effect.gameObject.SetActive(true);
        _driver.effects.Add(effect);
        return effect;
    }

    private static EffectViewElement Element(GameObject prefab, FXMountType mountType, string mountPos, float startTime, float lastTime)
    {
        // Fields not set here, such as offsetPosition, keep their defaults unless a test assigns
        // them afterwards.
        EffectViewElement element = new EffectViewElement();
        element.effectPrefab = prefab;
        element.mountType = mountType;
        element.mountPos = mountPos;
        element.startTime = startTime;
        element.lastTime = lastTime;
        element.direction = Quaternion.identity;
        return element;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares by distance with a 0.001 tolerance; on failure the message shows both vectors.
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, expected + " != " + actual);
    }

    [Fact]
    public void CompositeEffectShowsEachElementAtItsBoneForItsTime()
    {
        // Tagged MainCamera so Camera.main can find it. The face-camera element is expected to
        // take this transform as its billboard target and turn toward it.
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 5f, 10f);
        // The head particles' start rotation is checked against this turn: 90 * Deg2Rad is about
        // 1.5708 radians, compared to three decimals.
        _source.GetTransform.rotation = Quaternion.Euler(0f, 90f, 0f);

        CommonEffectViewObject effect = Prefab<CommonEffectViewObject>("Cast");
        // Start plus lastTime gives each element's window. Hand runs 0.05 to 0.15, head 0.05 to
        // 0.55, spine 0.15 to 0.35 and face 0.25 to 0.65. So head and hand appear first, the hand
        // ends first and the face ends last.
        EffectViewElement head = Element(Placeholder("CastHead"), FXMountType.MOUNT, FXProtocol.BoneName.Head, 0.05f, 0.5f);
        head.offsetPosition = new Vector3(0f, 0.2f, 0f);
        EffectViewElement spine = Element(Placeholder("CastSpine"), FXMountType.MOUNT_LOCAL, FXProtocol.BoneName.Body, 0.15f, 0.2f);
        spine.offsetPosition = new Vector3(0f, 0f, 0.5f);
        EffectViewElement hand = Element(Placeholder("CastHand"), FXMountType.NONE, FXProtocol.BoneName.DUMMY_R_HAND, 0.05f, 0.1f);
        EffectViewElement face = Element(Placeholder("CastFace"), FXMountType.MOUNT_FACE_CAMERA, FXProtocol.BoneName.ROOT, 0.25f, 0.4f);
        effect.elementArray = new EffectViewElement[] { head, spine, hand, face };
        effect.PreProcess();
        Run(effect);

        Host.Frames(1);
        // Kept because hand.EffectObject becomes null once the element ends, and the object itself
        // is then checked to be inactive.
        GameObject handObject = hand.EffectObject;
        Transform headBone = _source.FindBone(FXProtocol.BoneName.Head);
        // MOUNT parents the head element to its bone, with the offset added to its world position.
        // NONE leaves the hand unparented at the hand bone's world position. The spine has not
        // started yet.
        Assert.Same(headBone, head.EffectObject.transform.parent);
        Near(headBone.position + head.offsetPosition, head.EffectObject.transform.position);
        Assert.Null(hand.EffectObject.transform.parent);
        Near(_source.FindBone(FXProtocol.BoneName.DUMMY_R_HAND).position, hand.EffectObject.transform.position);
        Assert.Null(spine.EffectObject);
        ParticleSystem headParticles = head.EffectObject.GetComponent<ParticleSystem>();
        Assert.Equal(90f * Mathf.Deg2Rad, headParticles.startRotation, 3);

        // The hand has ended and the spine has appeared. MOUNT_LOCAL parents it to the Body bone
        // and uses the offset as its local position.
        Host.Frames(1);
        Assert.Null(hand.EffectObject);
        Assert.False(handObject.activeSelf);
        Assert.Same(_source.FindBone(FXProtocol.BoneName.Body), spine.EffectObject.transform.parent);
        Near(spine.offsetPosition, spine.EffectObject.transform.localPosition);

        // Paused, nothing moves on; the schedule resumes where it stopped.
        effect.Pause();
        _driver.held = true;
        // Sampling particle time shows the particles stop advancing while paused and run on after
        // Resume.
        float particleTime = headParticles.time;
        Host.Frames(3);
        Assert.Equal(particleTime, headParticles.time);
        effect.Resume();
        _driver.held = false;
        Host.Frames(1);
        // After Resume both later elements are up, and the face element carries a SimpleBillboard
        // aimed at the tagged camera.
        Assert.NotNull(spine.EffectObject);
        Assert.NotNull(face.EffectObject);
        Assert.True(headParticles.time > particleTime);
        Assert.Same(camera.transform, face.EffectObject.GetComponent<SimpleBillboard>().target);

        Host.Frames(1);
        Assert.Null(spine.EffectObject);
        // With the spine gone, the face element's forward is checked to point from its own
        // position toward the camera.
        Vector3 toCamera = camera.transform.position - face.EffectObject.transform.position;
        Near(toCamera.normalized, face.EffectObject.transform.forward);
        Assert.False(effect.IsComplete);
        // The composite is complete only after its last element ends. EndEvent is the only event,
        // raised once for the whole composite.
        Host.Frames(3);
        Assert.True(effect.IsComplete);
        Assert.Null(head.EffectObject);
        Assert.Null(face.EffectObject);
        Assert.Equal(new[] { EffectViewEventType.EndEvent }, _recorder.events);
    }

    [Fact]
    public void CompositeEndsEachElementAtItsOwnEndTime()
    {
        // Early ends at 0.05 + 0.3 = 0.35 and late at 0.45 + 0.1 = 0.55. The composite must still
        // be running after early's element is gone, and must finish once late's element ends.
        CommonEffectViewObject effect = Prefab<CommonEffectViewObject>("Order");
        EffectViewElement early = Element(Placeholder("OrderEarly"), FXMountType.MOUNT, FXProtocol.BoneName.Body, 0.05f, 0.3f);
        EffectViewElement late = Element(Placeholder("OrderLate"), FXMountType.MOUNT, FXProtocol.BoneName.Body, 0.45f, 0.1f);
        effect.elementArray = new EffectViewElement[] { early, late };
        effect.PreProcess();
        Run(effect);

        Host.Frames(4);
        Assert.Null(early.EffectObject);
        Assert.False(effect.IsComplete);
        Host.Frames(2);
        Assert.Null(late.EffectObject);
        Assert.True(effect.IsComplete);
    }

    [Fact]
    public void CompositeRunsEachShippedEffectThroughPauseToItsEnd()
    {
        // One shipped prefab comes from the asset bundles asynchronously, and RunUntil keeps
        // stepping until the load is done. The others load from Resources under "Effect/".
        IAsyncResult<GameObject> zouyan = BundleResources.GetResources().LoadAssetAsync<GameObject>("Effects/19800_zouyan");
        Host.RunUntil(delegate { return zouyan.IsDone; });
        List<GameObject> shipped = new List<GameObject> { zouyan.Result };
        foreach (string name in new[] { "19800_zouyan", "19814_diaoluotuowei_01", "circle_skill_indicator", "squre_skill_indicator" })
        {
            shipped.Add(Resources.Load<GameObject>("Effect/" + name));
        }

        // Each prefab becomes a single MOUNT element on the Body bone and is paused and resumed
        // mid-run; the prefab's name labels a failure. ReleasePrefabDic runs after each prefab, as
        // Dispose does after each test.
        foreach (GameObject prefab in shipped)
        {
            CommonEffectViewObject effect = Prefab<CommonEffectViewObject>("Shipped");
            effect.elementArray = new EffectViewElement[] { Element(prefab, FXMountType.MOUNT, FXProtocol.BoneName.Body, 0.05f, 0.3f) };
            effect.PreProcess();
            Run(effect);
            Host.Frames(2);
            effect.Pause();
            effect.Resume();
            Host.Frames(3);
            Assert.True(effect.IsComplete, prefab.name);
            EffectViewElement.ReleasePrefabDic();
        }
    }

    [Fact]
    public void PausedCompositeWaitsWhileItsRunnerGoesOn()
    {
        // The driver is not held here, so FrameUpdate keeps being called. Five frames after Pause
        // the glow has still not appeared and the effect is not complete. After Resume it appears,
        // and two frames later the effect ends.
        CommonEffectViewObject effect = Prefab<CommonEffectViewObject>("Held");
        EffectViewElement glow = Element(Placeholder("HeldGlow"), FXMountType.MOUNT, FXProtocol.BoneName.Body, 0.2f, 0.1f);
        effect.elementArray = new EffectViewElement[] { glow };
        effect.PreProcess();
        Run(effect);

        Host.Frames(1, 0.15f);
        effect.Pause();
        Host.Frames(5);
        Assert.Null(glow.EffectObject);
        Assert.False(effect.IsComplete);
        effect.Resume();
        Host.Frames(1);
        Assert.NotNull(glow.EffectObject);
        Host.Frames(2);
        Assert.True(effect.IsComplete);
    }

    [Fact]
    public void CompositeWithoutSourcePlaysAtItsOffset()
    {
        // Neither SetSource nor SetActive(true) is called, so the effect has no source. The
        // element is expected in world space at its offset, with its particles playing.
        CommonEffectViewObject effect = Prefab<CommonEffectViewObject>("Ground");
        EffectViewElement mark = Element(Placeholder("GroundMark"), FXMountType.MOUNT, FXProtocol.BoneName.Body, 0.05f, 0.3f);
        mark.offsetPosition = new Vector3(1f, 0f, 2f);
        effect.elementArray = new EffectViewElement[] { mark };
        effect.PreProcess();
        effect.SetTarget(_target);
        effect.Startup();
        _driver.effects.Add(effect);

        Host.Frames(2);
        Near(mark.offsetPosition, mark.EffectObject.transform.position);
        Assert.True(mark.EffectObject.GetComponent<ParticleSystem>().time > 0f);
    }

    [Theory]
    [InlineData(BulletEffectViewType.Line)]
    [InlineData(BulletEffectViewType.Parabola)]
    [InlineData(BulletEffectViewType.IgnoreDirection)]
    public void BulletFliesFromSourceBoneToTargetBone(BulletEffectViewType type)
    {
        // Both ends use the Body bone. The source body is at (0, 1, 0) and the target body at (0,
        // 1, -10), so the flight runs along -z. The parameters reach the effect as strings through
        // SetEffectParams.
        BulletEffectViewObject bullet = Prefab<BulletEffectViewObject>("Bullet");
        bullet.type = type;
        bullet.effectPrefab = Placeholder("BulletFx");
        bullet.direction = Quaternion.identity;
        bullet.StartPos = FXProtocol.BoneName.Body;
        bullet.TargetPos = FXProtocol.BoneName.Body;
        Run(bullet, "10", "0");
        // Read after Run, so this is wherever Startup placed the bullet.
        Vector3 start = bullet.transform.position;
        Vector3 end = _target.FindBone(FXProtocol.BoneName.Body).position;

        // Mid-flight, no event has been raised and more than 3 units of z have been covered; a
        // parabola must also have risen more than 0.5 above its start.
        Host.Frames(5);
        Assert.Empty(_recorder.events);
        Assert.True(bullet.transform.position.z < start.z - 3f);
        if (type == BulletEffectViewType.Parabola)
        {
            Assert.True(bullet.transform.position.y > start.y + 0.5f);
        }
        // On landing, BulletHit precedes EndEvent. The bullet ends within 1.2 of the target bone,
        // and its spawned effectObj stays parented under it.
        Host.Frames(8);
        Assert.True(bullet.IsComplete);
        Assert.Equal(new[] { EffectViewEventType.BulletHit, EffectViewEventType.EndEvent }, _recorder.events);
        Assert.True(Vector3.Distance(end, bullet.transform.position) < 1.2f);
        Assert.Same(bullet.transform, bullet.effectObj.transform.parent);
    }

    [Fact]
    public void IgnoreDirectionBulletSnapsOnlyInsideItsEndRadius()
    {
        // The bullet starts at the origin facing +z. The first aim is about 0.47 away, sqrt(0.25²
        // + 0.4²), and the bullet moves straight ahead to (0, 0, 0.1) instead of toward the aim.
        // The second aim is about 0.29 from that point, sqrt(0.25² + 0.15²), and the bullet lands
        // exactly on it.
        Transform bullet = new GameObject("Straight").transform;
        Transform aim = new GameObject("Aim").transform;
        aim.position = new Vector3(0.25f, 0f, 0.4f);
        IngoreDirectionBulletEffectView view = new IngoreDirectionBulletEffectView();
        view.SetParams(1f, 0.2f);

        view.UpdatePosition(bullet, aim);
        Near(new Vector3(0f, 0f, 0.1f), bullet.position);
        aim.position = new Vector3(0.25f, 0f, 0.25f);
        view.UpdatePosition(bullet, aim);
        Near(aim.position, bullet.position);
    }

    [Fact]
    public void VolleyHitsOncePerBullet()
    {
        // Three bullets fly from the right hand to the body with releaseInterval 0.15. childCount
        // is read as the number of bullets live under the volley: one after two frames, two after
        // four, none at the end. Each bullet gives one BulletHit, followed by a single EndEvent.
        MultiBulletEffectViewObject volley = Prefab<MultiBulletEffectViewObject>("Volley");
        volley.effectPrefab = Placeholder("VolleyFx");
        volley.direction = Quaternion.identity;
        volley.count = 3;
        volley.releaseInterval = 0.15f;
        volley.StartPos = FXProtocol.BoneName.DUMMY_R_HAND;
        volley.TargetPos = FXProtocol.BoneName.Body;
        Run(volley, "10", "0");

        Host.Frames(2);
        Assert.Equal(1, volley.transform.childCount);
        Host.Frames(2);
        Assert.Equal(2, volley.transform.childCount);
        Host.Frames(10);
        Assert.True(volley.IsComplete);
        Assert.Equal(0, volley.transform.childCount);
        Assert.Equal(new[] { EffectViewEventType.BulletHit, EffectViewEventType.BulletHit, EffectViewEventType.BulletHit, EffectViewEventType.EndEvent }, _recorder.events);
    }

    [Fact]
    public void VolleyEndsOnlyAfterItsLastBulletHits()
    {
        // Same count and interval as the previous volley, but the first parameter is 200 instead
        // of 10. The volley must still be running after four frames and complete one frame later,
        // with all three hits recorded before EndEvent.
        MultiBulletEffectViewObject volley = Prefab<MultiBulletEffectViewObject>("Swift");
        volley.effectPrefab = Placeholder("SwiftFx");
        volley.direction = Quaternion.identity;
        volley.count = 3;
        volley.releaseInterval = 0.15f;
        volley.StartPos = volley.TargetPos = FXProtocol.BoneName.Body;
        Run(volley, "200", "0");

        Host.Frames(4);
        Assert.False(volley.IsComplete);
        Host.Frames(1);
        Assert.True(volley.IsComplete);
        Assert.Equal(new[] { EffectViewEventType.BulletHit, EffectViewEventType.BulletHit, EffectViewEventType.BulletHit, EffectViewEventType.EndEvent }, _recorder.events);
    }

    [Fact]
    public void ChainReachesTheTargetAndStays()
    {
        // The chain runs from the source body at (0, 1, 0) to the target head at (0, 1.6, -10),
        // about 10.02 away. After ten frames it sits on the head with no event raised. Two frames
        // later it is still there and complete, with BulletHit then EndEvent.
        ChainEffectViewObject chain = Prefab<ChainEffectViewObject>("Chain");
        chain.effectPrefab = Placeholder("ChainFx");
        chain.direction = Quaternion.identity;
        chain.speed = 10f;
        chain.stayTime = 0.25f;
        chain.StartPos = FXProtocol.BoneName.Body;
        chain.TargetPos = FXProtocol.BoneName.Head;
        Run(chain);
        Vector3 end = _target.FindBone(FXProtocol.BoneName.Head).position;

        Host.Frames(10);
        Near(end, chain.transform.position);
        Assert.Empty(_recorder.events);
        Host.Frames(2);
        Near(end, chain.transform.position);
        Assert.True(chain.IsComplete);
        Assert.Equal(new[] { EffectViewEventType.BulletHit, EffectViewEventType.EndEvent }, _recorder.events);
    }

    [Fact]
    public void ChainSnapsOntoTheTargetInsideItsEndRadius()
    {
        // Moving the source to z = -8.6 puts its body 1.4 from the target body at (0, 1, -10).
        // With speed 1 the chain is still expected on the target body after a single frame.
        _source.GetTransform.position = new Vector3(0f, 0f, -8.6f);
        ChainEffectViewObject chain = Prefab<ChainEffectViewObject>("Near");
        chain.effectPrefab = Placeholder("NearFx");
        chain.direction = Quaternion.identity;
        chain.speed = 1f;
        chain.StartPos = FXProtocol.BoneName.Body;
        chain.TargetPos = FXProtocol.BoneName.Body;
        Run(chain);

        Host.Frames(1);
        Near(_target.FindBone(FXProtocol.BoneName.Body).position, chain.transform.position);
    }

    [Fact]
    public void NoTargetBulletFliesItsDistanceThroughCreatures()
    {
        // The passer stands between source and target. The wall is a BoxCollider that belongs to
        // no creature. SendMessage invokes the bullet's OnTriggerEnter handlers directly with each
        // collider.
        NoTargetBulletEffectViewObject bullet = Prefab<NoTargetBulletEffectViewObject>("Pierce");
        bullet.effectPrefab = Placeholder("PierceFx");
        bullet.direction = Quaternion.identity;
        bullet.StartPos = FXProtocol.BoneName.Body;
        bullet.TargetPos = FXProtocol.BoneName.Body;
        Run(bullet, "10", "0", "14.5");
        Creature passer = new Creature("Passer", new Vector3(0f, 0f, -5f));
        BoxCollider wall = new GameObject("Wall").AddComponent<BoxCollider>();

        Host.Frames(6);
        bullet.gameObject.SendMessage("OnTriggerEnter", passer.Capsule);
        bullet.gameObject.SendMessage("OnTriggerEnter", wall);
        Host.Frames(8);
        bullet.gameObject.SendMessage("OnTriggerEnter", _target.Capsule);
        // Touching the target does not end the flight at once; the bullet completes a frame later
        // at z = -15, with gravity off on its Rigidbody. Only the two creature capsules are
        // reported, each as GoThrough with the capsule as argument, and the wall gives nothing.
        Assert.False(bullet.IsComplete);
        Host.Frames(1);

        Assert.True(bullet.IsComplete);
        Assert.Equal(-15f, bullet.transform.position.z, 3);
        Assert.False(bullet.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(new[] { EffectViewEventType.GoThrough, EffectViewEventType.GoThrough, EffectViewEventType.EndEvent }, _recorder.events);
        Assert.Same(passer.Capsule, _recorder.args[0]);
        Assert.Same(_target.Capsule, _recorder.args[1]);
    }

    [Fact]
    public void ProjectilesStartWithoutTheNamedBonesOrATarget()
    {
        NoTargetBulletEffectViewObject pierce = Prefab<NoTargetBulletEffectViewObject>("Stray");
        ChainEffectViewObject chain = Prefab<ChainEffectViewObject>("Link");
        NoTargetBulletEffectViewObject blind = Prefab<NoTargetBulletEffectViewObject>("Blind");
        BulletColliderEffectViewObject loose = Prefab<BulletColliderEffectViewObject>("Loose");
        pierce.effectPrefab = chain.effectPrefab = blind.effectPrefab = loose.effectPrefab = Placeholder("StrayFx");
        pierce.direction = chain.direction = blind.direction = loose.direction = Quaternion.identity;
        // "Tail" is on no creature, so FindBone returns null for both named bones of pierce and
        // chain.
        pierce.StartPos = pierce.TargetPos = chain.StartPos = chain.TargetPos = "Tail";
        chain.speed = 10f;
        loose.maxExistTime = 0.45f;
        Run(pierce, "10", "0", "5.5");
        Run(chain);
        // Run reads _target when called, so pierce and chain get the target creature, while blind
        // and loose, run after this, get null.
        _target = null;
        Run(blind, "10", "0", "5.5");
        Run(loose, "10", "0");

        // All four effects share one placeholder. Within twelve frames pierce, chain and loose
        // have finished, and blind still holds its spawned object as a child.
        Host.Frames(12);
        Assert.True(pierce.IsComplete);
        Assert.True(chain.IsComplete);
        Assert.Same(blind.transform, blind.effectObj.transform.parent);
        Assert.True(loose.IsComplete);
    }

    [Fact]
    public void ColliderBulletTurnedSlightlyAsideFacesAhead()
    {
        // The target at (-1, 0, 10) lies about 5.7 degrees off +z from the source root,
        // atan(1/10). No bones are named, so both ends resolve to roots. Right after Run, before
        // any frame, the bullet is expected to face exactly +z.
        _target = new Creature("Aside", new Vector3(-1f, 0f, 10f));
        BulletColliderEffectViewObject bullet = Prefab<BulletColliderEffectViewObject>("Level");
        bullet.type = BulletEffectViewType.IgnoreDirection;
        bullet.effectPrefab = Placeholder("LevelFx");
        bullet.direction = Quaternion.identity;
        Run(bullet, "10", "0");

        Near(Vector3.forward, bullet.transform.forward);
    }

    [Fact]
    public void ColliderBulletReportsTheCreatureItTouches()
    {
        BulletColliderEffectViewObject bullet = Prefab<BulletColliderEffectViewObject>("Probe");
        bullet.effectPrefab = Placeholder("ProbeFx");
        bullet.direction = Quaternion.identity;
        bullet.maxExistTime = 1.25f;
        Run(bullet, "10", "0");

        // After three frames the bullet is at z = -3. The rock belongs to no creature and gives
        // nothing; the target capsule gives TargetChange with the capsule as argument. The run
        // completes with no EndEvent recorded.
        Host.Frames(3);
        Assert.Equal(-3f, bullet.transform.position.z, 3);
        bullet.gameObject.SendMessage("OnTriggerEnter", new GameObject("Rock").AddComponent<BoxCollider>());
        bullet.gameObject.SendMessage("OnTriggerEnter", _target.Capsule);
        Host.Frames(13);

        Assert.True(bullet.IsComplete);
        Assert.Equal(new[] { EffectViewEventType.TargetChange }, _recorder.events);
        Assert.Same(_target.Capsule, _recorder.args[0]);
    }

    [Fact]
    public void SimpleEffectSitsOnItsBoneForItsLifeTime()
    {
        SimpleFxViewObject effect = Prefab<SimpleFxViewObject>("Aura");
        effect.fxPrefab = Placeholder("AuraFx");
        effect.direction = Quaternion.identity;
        effect.mountPos = FXProtocol.BoneName.Head;
        effect.offsetPosition = new Vector3(0f, 0.3f, 0f);
        effect.lifeTime = 0.35f;
        Run(effect);

        // The head bone has no other children, so a childCount of 1 means only the spawned effect
        // is mounted there, at head position plus offset. After Terminate the head has no children
        // left.
        Host.Frames(3);
        Transform head = _source.FindBone(FXProtocol.BoneName.Head);
        Assert.Equal(1, head.childCount);
        Near(head.position + effect.offsetPosition, head.GetChild(0).position);
        Assert.False(effect.IsComplete);
        Host.Frames(1);
        Assert.True(effect.IsComplete);
        effect.Terminate();
        Assert.Equal(0, head.childCount);
    }

    [Fact]
    public void SustainedEffectStaysAtTheSourceForItsTime()
    {
        // The source root at (2, 0, 3) plus offset (0, 0.5, 0) gives (2, 0.5, 3). SetPostion to
        // (5, 9, 6) then yields (5, 0.5, 6): x and z follow the new point, while y still comes
        // from the offset.
        _source.GetTransform.position = new Vector3(2f, 0f, 3f);
        SustainedEffectViewObject effect = Prefab<SustainedEffectViewObject>("Storm");
        effect.effectPrefab = Placeholder("StormFx");
        effect.direction = Quaternion.identity;
        effect.offsetPosition = new Vector3(0f, 0.5f, 0f);
        Run(effect, "0.1", "0.45");

        Host.Frames(2);
        Near(new Vector3(2f, 0.5f, 3f), effect.effectObj.transform.position);
        effect.SetPostion(new Vector3(5f, 9f, 6f));
        Near(new Vector3(5f, 0.5f, 6f), effect.effectObj.transform.position);
        Assert.False(effect.IsComplete);
        Host.Frames(3);
        Assert.True(effect.IsComplete);
        Assert.Equal(new[] { EffectViewEventType.EndEvent }, _recorder.events);
    }

    [Fact]
    public void BoneIndexFollowsTheBoneTable()
    {
        // Head maps to 1 and "R_Hand_Weapon" to 15, and "Tail", which is on no creature, maps to
        // 0.
        Assert.Equal(1, FXProtocol.FindBoneIndex(FXProtocol.BoneName.Head));
        Assert.Equal(15, FXProtocol.FindBoneIndex("R_Hand_Weapon"));
        Assert.Equal(0, FXProtocol.FindBoneIndex("Tail"));
    }

    /// <summary>
    /// Spawns a pooled instance, records it in used, runs it and steps until the driver drops it.
    /// The cap of 50 makes an effect that never completes end the loop instead of hanging. The
    /// instance is then terminated and returned to the pool, and the frame count is returned so
    /// runs can be compared.
    /// </summary>
    private int Course(AbstractEffectViewObject prefab, List<AbstractEffectViewObject> used, params string[] effectParams)
    {
        GameObject instance = ObjectPoolManager.CreatePooled(prefab.gameObject, Vector3.zero, Quaternion.identity);
        AbstractEffectViewObject effect = instance.GetComponent<AbstractEffectViewObject>();
        used.Add(effect);
        Run(effect, effectParams);
        int frames = 0;
        while (_driver.effects.Contains(effect) && frames < 50)
        {
            Host.Frames(1);
            frames++;
        }
        effect.Terminate();
        ObjectPoolManager.DestroyPooled(instance);
        return frames;
    }

    [Fact]
    public void PooledEffectsRunTheirWholeCourseAgain()
    {
        BulletEffectViewObject bullet = Prefab<BulletEffectViewObject>("AgainBullet");
        MultiBulletEffectViewObject volley = Prefab<MultiBulletEffectViewObject>("AgainVolley");
        ChainEffectViewObject chain = Prefab<ChainEffectViewObject>("AgainChain");
        NoTargetBulletEffectViewObject pierce = Prefab<NoTargetBulletEffectViewObject>("AgainPierce");
        BulletColliderEffectViewObject probe = Prefab<BulletColliderEffectViewObject>("AgainProbe");
        SustainedEffectViewObject storm = Prefab<SustainedEffectViewObject>("AgainStorm");
        bullet.effectPrefab = volley.effectPrefab = chain.effectPrefab = Placeholder("AgainFx");
        pierce.effectPrefab = probe.effectPrefab = storm.effectPrefab = Placeholder("AgainFx");
        bullet.direction = volley.direction = chain.direction = pierce.direction = probe.direction = storm.direction = Quaternion.identity;
        bullet.StartPos = volley.StartPos = chain.StartPos = pierce.StartPos = FXProtocol.BoneName.Body;
        bullet.TargetPos = volley.TargetPos = chain.TargetPos = pierce.TargetPos = FXProtocol.BoneName.Body;
        volley.count = 2;
        volley.releaseInterval = 0.15f;
        chain.speed = 10f;
        probe.maxExistTime = 0.45f;
        AbstractEffectViewObject[] prefabs = new AbstractEffectViewObject[] { bullet, volley, chain, pierce, probe, storm };
        // Parameter sets line up by index with prefabs; the chain takes none.
        string[][] effectParams = new string[][] { new[] { "10", "0" }, new[] { "10", "0" }, new string[0], new[] { "10", "0", "5.5" }, new[] { "10", "0" }, new[] { "0.1", "0.35" } };

        // Front at z = -10 and behind at z = 10 are both 10 from the source. A reused instance
        // should therefore take as many frames aiming backward as its first run took aiming
        // forward.
        Creature front = _target;
        Creature behind = new Creature("Behind", new Vector3(0f, 0f, 10f));
        for (int i = 0; i < prefabs.Length; i++)
        {
            List<AbstractEffectViewObject> used = new List<AbstractEffectViewObject>();
            _target = front;
            int first = Course(prefabs[i], used, effectParams[i]);
            _target = behind;
            int again = Course(prefabs[i], used, effectParams[i]);
            // The same object in both slots shows the pool handed back the returned instance. More
            // than three frames rules out an effect that ended at once.
            Assert.Same(used[0], used[1]);
            Assert.True(first > 3, prefabs[i].name + " ran " + first + " frames");
            Assert.Equal(first, again);
        }
    }

    [Fact]
    public void EffectLetGoWhilePausedRunsAgainFromThePool()
    {
        ChainEffectViewObject chain = Prefab<ChainEffectViewObject>("Halt");
        MultiBulletEffectViewObject volley = Prefab<MultiBulletEffectViewObject>("HaltVolley");
        chain.effectPrefab = volley.effectPrefab = Placeholder("HaltFx");
        chain.direction = volley.direction = Quaternion.identity;
        chain.StartPos = chain.TargetPos = volley.StartPos = volley.TargetPos = FXProtocol.BoneName.Body;
        chain.speed = 10f;
        volley.count = 2;

        foreach (AbstractEffectViewObject prefab in new AbstractEffectViewObject[] { chain, volley })
        {
            // Each instance is paused and terminated without Resume, dropped from the driver and
            // returned to the pool. Course then draws the same prefab from the pool and must see
            // it finish in under 50 frames.
            GameObject instance = ObjectPoolManager.CreatePooled(prefab.gameObject, Vector3.zero, Quaternion.identity);
            AbstractEffectViewObject effect = instance.GetComponent<AbstractEffectViewObject>();
            Run(effect, "10", "0");
            effect.Pause();
            effect.Terminate();
            _driver.effects.Remove(effect);
            ObjectPoolManager.DestroyPooled(instance);

            Assert.True(Course(prefab, new List<AbstractEffectViewObject>(), "10", "0") < 50, prefab.name);
        }
    }

    [Fact]
    public void VolleyCutShortStartsAfreshFromThePool()
    {
        MultiBulletEffectViewObject prefab = Prefab<MultiBulletEffectViewObject>("Cut");
        prefab.effectPrefab = Placeholder("CutFx");
        prefab.direction = Quaternion.identity;
        prefab.count = 2;
        prefab.releaseInterval = 0.15f;
        prefab.StartPos = FXProtocol.BoneName.Body;
        prefab.TargetPos = FXProtocol.BoneName.Body;
        GameObject instance = ObjectPoolManager.CreatePooled(prefab.gameObject, Vector3.zero, Quaternion.identity);
        MultiBulletEffectViewObject volley = instance.GetComponent<MultiBulletEffectViewObject>();
        Run(volley, "10", "0");
        // The volley is cut off after three frames, in the middle of its releases.
        Host.Frames(3);
        volley.Terminate();
        // Run subscribes again on reuse. Removing this handler keeps it from being attached twice,
        // so each event is recorded once.
        volley.effectViewEvent -= _recorder.Handle;
        _driver.effects.Remove(volley);
        ObjectPoolManager.DestroyPooled(instance);

        // The pool hands back the same object, so volley still refers to its component.
        Assert.Same(instance, ObjectPoolManager.CreatePooled(prefab.gameObject, Vector3.zero, Quaternion.identity));
        Run(volley, "10", "0");
        Host.Frames(14);
        Assert.True(volley.IsComplete);
        // The recorder is never cleared, so this list also covers the cut run: it must have raised
        // nothing before it was unsubscribed.
        Assert.Equal(new[] { EffectViewEventType.BulletHit, EffectViewEventType.BulletHit, EffectViewEventType.EndEvent }, _recorder.events);
    }

    [Fact]
    public void CompositeFromThePoolPlaysItsElementsAgain()
    {
        CommonEffectViewObject prefab = Prefab<CommonEffectViewObject>("Again");
        EffectViewElement glow = Element(Placeholder("AgainGlow"), FXMountType.MOUNT, FXProtocol.BoneName.Body, 0.05f, 0.3f);
        prefab.elementArray = new EffectViewElement[] { glow };

        for (int run = 0; run < 2; run++)
        {
            // PreProcess is called on each pooled instance before Run. Each pass checks that the
            // particles advance and that the effect completes, so a reused instance must play its
            // element again.
            GameObject instance = ObjectPoolManager.CreatePooled(prefab.gameObject, Vector3.zero, Quaternion.identity);
            CommonEffectViewObject effect = instance.GetComponent<CommonEffectViewObject>();
            effect.PreProcess();
            Run(effect);
            Host.Frames(2);
            ParticleSystem particles = effect.elementArray[0].EffectObject.GetComponent<ParticleSystem>();
            float time = particles.time;
            Host.Frames(1);
            Assert.True(particles.time > time);
            Host.Frames(1);
            Assert.True(effect.IsComplete);
            effect.Terminate();
            ObjectPoolManager.DestroyPooled(instance);
        }
    }
}
