/*
 * Fires a volley of up to count bullet effects from a source bone toward a target bone, each moved
 * by its own motion strategy, and raises BulletHit as each one arrives and EndEvent once all are
 * released and gone. SetSource and SetTarget place the emitter and resolve the two transforms.
 * FrameUpdate then releases bullets spaced by releaseInterval, moves every live bullet, and
 * destroys those inside the xz radius. The bullets dictionary holds the live effect objects. Pause
 * and Resume only stop and restart their particle systems, while the Paused check in FrameUpdate
 * freezes their motion.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 一次释放多个子弹特效
/// 子弹发射顺序是并列的
/// </summary>
public class MultiBulletEffectViewObject : AbstractEffectViewObject
{

    public GameObject effectPrefab;
    public float speed = 0.0f;
    public float _endAreaRadius = 1.5f; // 到目标多近时算命中

    public Vector3 offsetPosition;
    public Quaternion direction;
    public BulletEffectViewType type = BulletEffectViewType.Line; // 特效类型

    public string StartPos;
    public string TargetPos;

    /// <summary>
    /// With count 4 and releaseInterval 0.2, the releases are at least 0.2 s apart, so the last
    /// bullet leaves about 0.6 s or more after the first.
    /// </summary>
    public int count = 4; // 子弹数量
    public float releaseInterval = 0.2f; // 每次发射间隔时间

    // 子弹
    private Dictionary<GameObject, BulletTypeBase> bullets = new Dictionary<GameObject, BulletTypeBase>();
    /// <summary>
    /// Scratch list, cleared each frame, that holds the bullets found in range during enumeration.
    /// </summary>
    private List<GameObject> deletes = new List<GameObject>();

    private Transform _sourceTransform;// 发射源
    private Transform _targetTransform;// 射击的目标
    /// <summary>
    /// Counts bullets released, not bullets alive; together with an empty bullets dictionary it
    /// decides completion.
    /// </summary>
    private int currCount = 0;
    /// <summary>
    /// Game time of the last release. Resetting it to 0 on spawn lets the first bullet go out on
    /// the first frame, once Time.time exceeds releaseInterval.
    /// </summary>
    private float lastTime = 0.0f;

    public Vector3 startOffset = Vector3.zero;
   
    private bool isComplete = false;

    public override FXViewType effectType
    {
        get { return FXViewType.Bullet; }
    }

    /// <summary>
    /// The bullets dictionary is not touched here; OnDespawned empties it.
    /// </summary>
    protected override void OnSpawned()
    {
        isComplete = false;
        currCount = 0;
        lastTime = 0.0f;
    }

    /// <summary>
    /// Destroys any bullets still flying.
    /// </summary>
    protected override void OnDespawned()
    {
        if (bullets.Count <= 0)
        {
            return;
        }

        // Entries whose object was already destroyed elsewhere compare equal to null under Unity's
        // object equality and are skipped.
        var enumerator = bullets.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Key != null)
            {
                Destroy(enumerator.Current.Key);
            }
        }
        bullets.Clear();
    }

    public override bool IsComplete
    {
        get { return isComplete; }
    }

    public override void FrameUpdate(float detlaTime)
    {
        if (Paused)
        {
            return;
        }
        // Returning here keeps EndEvent from being sent again after completion.
        if (isComplete)
            return;

        if(_sourceTransform != null && _targetTransform != null)
        {
            // Only one bullet can be released per frame, so a frame rate slower than
            // releaseInterval stretches out the volley.
            if (currCount < count && Time.time - lastTime > releaseInterval)
            {
                currCount ++;
                lastTime = Time.time;
                CreateBullet();
            }

            // 更新位置
            deletes.Clear();
            var enumerator = bullets.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var bullet = enumerator.Current.Key;
                var bulletType = enumerator.Current.Value;
                // Each bullet has its own strategy instance, so a parabola bullet fixes its
                // acceleration on its own first update.
                bulletType.UpdatePosition(bullet.transform, _targetTransform);

                // 判断是否结束
                var distance = _targetTransform.position - bullet.transform.position;
                // GetDistance returns the squared xz distance, so it is compared with the radius
                // squared.
                if (GetDistance(distance) < _endAreaRadius * _endAreaRadius)
                {
                    deletes.Add(bullet);
                    DispatchEvent(EffectViewEventType.BulletHit);
                }
            }

            // 删除掉
            if (deletes.Count > 0)
            {
                // Removal waits until enumeration has finished, because changing a Dictionary
                // while enumerating it throws InvalidOperationException.
                foreach (var bullt in deletes)
                {
                    bullets.Remove(bullt);
                    Destroy(bullt);
                }
            }

            // 特效播放结束
            if (currCount >= count && bullets.Count <= 0)
            {
                // With count 0, this is reached on the first frame in which both transforms are
                // present.
                isComplete = true;
                DispatchEvent(EffectViewEventType.EndEvent);
            }
        }
        else
        {
            // A missing source or target ends the volley. One BulletHit is reported so listeners
            // are not left waiting, and the isComplete check at the top then blocks any repeat.
            isComplete = true;

            if (isComplete)
            {
                DispatchEvent(EffectViewEventType.BulletHit);
                DispatchEvent(EffectViewEventType.EndEvent);
            }
        }

    }

    // 子弹到目标距离
    private float GetDistance(Vector3 pos)
    {
        // Height is ignored. For example, pos (3, 5, 4) gives 9 + 16 = 25, well outside a radius
        // of 1.5, whose square is 2.25.
        float distance = Mathf.Pow(pos.x, 2) + Mathf.Pow(pos.z, 2);
        return distance;
    }

    public override void SetSource(ICreatureBip source)
    {
        _source = source;
        if (source != null) {
            _sourceTransform = _source.FindBone(StartPos);
            if (_sourceTransform != null) {
                transform.position = _sourceTransform.position;
            } else {
                // Unlike the single bullet, the fallback leaves the position alone, so the root
                // position is not copied here.
                _sourceTransform = _source.GetTransform;
            }
		}
		
    }

    public override void SetTarget(ICreatureBip target)
    {
        base.SetTarget(target);

        // set bullet direction
        if (this.type == BulletEffectViewType.IgnoreDirection)
        {
            Vector3 tmp = transform.localRotation.eulerAngles;

            tmp.x = 0.0f;
            tmp.z = 0.0f;
            // Snaps the yaw to 0 or 180 so bullets face only forward or back along z. For example,
            // 120 becomes 180 and 300 becomes 0.
            if ((tmp.y > 90.0f && tmp.y < 270.0f) || (tmp.y < -90.0f && tmp.y > -270.0f))
                tmp.y = 180.0f;
            else
                tmp.y = 0.0f;
            transform.localRotation = Quaternion.Euler(tmp);
        }

        _target = target;
        if (_target != null)
        {
            _targetTransform = _target.FindBone(TargetPos);
            if (_targetTransform == null)
            {
                _targetTransform = _target.GetTransform;
            }

            // Expects SetSource to have run first, because _source is read here.
            if (_source.GetTransform.position.z > _target.GetTransform.position.z)
            {
                // With startOffset (0, 0, 0.5), a source at z 3 and a target at z 0, the emitter
                // moves from z 3 to z 2.5. The positive offset shifts it toward the target side.
                transform.position -= startOffset;
            }
            else
            {
                transform.position += startOffset;
            }

            //坐标转化处理开始
            Vector3 rotation = transform.rotation.eulerAngles;
            // Pitch is cleared so the emitter frame stays level, and bullets parented to it
            // inherit that frame.
            rotation.x = 0.0f;
            transform.rotation = Quaternion.Euler(rotation);
            //坐标转化处理结束
        }
    }

    /// <summary>
    /// Nothing is created at startup; every bullet is made later by CreateBullet from FrameUpdate.
    /// </summary>
    protected override void OnStartup()
    {
    }

    // 新建一个子弹
    protected void CreateBullet()
    {
        // A fresh strategy is made for each release, so motion state is never shared between
        // bullets.
        BulletTypeBase bullet = null;
        switch (type)
        {
            case BulletEffectViewType.Line:
                bullet = new LineBulletEffectView();
                break;
            case BulletEffectViewType.Parabola:
                bullet = new ParabolaBulletEffectView();
                break;
            case BulletEffectViewType.IgnoreDirection:
                bullet = new IngoreDirectionBulletEffectView();
                break;
        }

        // hack shader if render by editor
        if (UnityEngine.Application.isEditor)
        {
            // In the editor, every release looks up each material's shader again by name on the
            // prefab's shared materials.
            foreach (Renderer ren in effectPrefab.GetComponentsInChildren<Renderer>())
            {
                foreach (var mat in ren.sharedMaterials)
                {
                    mat.shader = Shader.Find(mat.shader.name);

                }

            }
        }

        GameObject _effectObj = null;
        if (_sourceTransform != null)
        {
            _effectObj = Instantiate(effectPrefab.gameObject, _sourceTransform.position + offsetPosition, direction) as GameObject;
        }
        else
        {
            _effectObj = Instantiate(effectPrefab.gameObject) as GameObject;
        }

        // Reparenting and then resetting local position and rotation puts the bullet at the
        // offset.
        _effectObj.transform.parent = transform;
        _effectObj.transform.localPosition = offsetPosition;
        _effectObj.transform.localRotation = direction;

        // Runs after reparenting. For the parabola type it reads both bone transforms, so
        // SetSource and SetTarget must already have run.
        SetBulletParams(_effectObj.transform, bullet);

        Renderer[] renderers = _effectObj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            if (r != null)
            {
                r.gameObject.layer = LayerConfig.SkillLayer;
            }
        }

	    var particles = _effectObj.GetComponent<ParticleSystem>();
        if (particles != null) {
            particles.Play();
        }

        // add
        bullets.Add(_effectObj, bullet);
    }

    /// <summary>
    /// Expects at least two numbers: speed, then the z start offset.
    /// </summary>
    public override void SetEffectParams(string[] effectParam)
    {
        // float.Parse reads the text with the current culture's number format and throws on text
        // it cannot parse.
        speed = float.Parse(effectParam[0]);
        float offset = float.Parse(effectParam[1]);
        startOffset = new Vector3(0, 0, offset);
    }

    // 对子弹效果进行赋值
    private void SetBulletParams(Transform _effectObj, BulletTypeBase bulletView)
    {
        // Line and IgnoreDirection take speed and end radius. The parabola type takes the three
        // components of a starting velocity instead.
        if (this.type == BulletEffectViewType.Line)
        {
            bulletView.SetParams(speed, _endAreaRadius);
        }
        else if (this.type == BulletEffectViewType.IgnoreDirection)
        {
            bulletView.SetParams(speed, _endAreaRadius);
        }
        else
        {
            // The direction comes from the bone positions at the moment of release, not from where
            // the emitter sits, so later bullets follow a moving target.
            Vector3 toTarget = _targetTransform.position - _sourceTransform.position;
            if (toTarget.Equals(Vector3.zero))
            {
                // When source and target coincide, the source's facing is used so normalizing
                // still gives a direction.
                toTarget = _sourceTransform.forward;
            }

            // A random sideways and upward nudge is added before normalizing, so volley bullets
            // fan out; x is in [-0.3, 0.3] and y in [0, 0.3].
            Vector3 velocity = toTarget.normalized + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(0, 0.3f));
            velocity = velocity.normalized;
            velocity = velocity * speed;

            bulletView.SetParams(velocity.x, velocity.y, velocity.z);
        }
    }

    public override void Pause()
    {
        base.Pause();

        // Only particle playback is paused here; the bullets stop moving because FrameUpdate
        // returns early while Paused.
        var enumerator = bullets.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var effectObj = enumerator.Current.Key;
            ParticleSystem ps = effectObj.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Pause();
            }
        }
    }
    public override void Resume()
    {
        base.Resume();

        var enumerator = bullets.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var effectObj = enumerator.Current.Key;
            ParticleSystem ps = effectObj.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Play();
            }
        }
    }
}
