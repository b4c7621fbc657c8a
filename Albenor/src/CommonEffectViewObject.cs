/*
 * Plays a compound effect whose elements each start and stop on their own schedule, measured from
 * bornTime. InternalPreProcess numbers the elements and stores two index queues, one by start time
 * and one by end time, each ordered so the next element due sits at the end. FrameUpdate walks
 * each queue from its end, using _startStep and _endStep to mark how much is left. It starts or
 * terminates the elements whose time has passed and sends EndEvent once both queues are used up.
 * Pause records the time and Resume pushes bornTime forward by the gap, while despawn terminates
 * whatever is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

public class StartTimeComparer : IComparer<EffectViewElement>
{
    public static readonly IComparer<EffectViewElement> comparer = new StartTimeComparer();
    /// <summary>
    /// Orders by start time, latest first, so the earliest starter ends up last: start times 0.5, 0
    /// and 1.2 at indices 0, 1 and 2 give the queue 2, 0, 1.
    /// </summary>
    public int Compare(EffectViewElement up, EffectViewElement down)
    {
        if (up.startTime > down.startTime)
        {
            return -1;
        }
        else if (up.startTime < down.startTime)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

/// <summary>
/// Sorts negative lastTime (never ends) first and later endTime next, so the soonest ending sits
/// at the end.
/// </summary>
public class EndTimeComparer : IComparer<EffectViewElement>
{
    public static readonly IComparer<EffectViewElement> comparer = new EndTimeComparer();
    public int Compare(EffectViewElement up, EffectViewElement down)
    {
        if (up.lastTime < 0)
        {
            if (down.lastTime >= 0)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (down.lastTime < 0)
            {
                return 1;
            }
        }

        if (up.endTime > down.endTime)
        {
            return -1;
        }
        else if (up.endTime < down.endTime)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
/// <summary>
/// 通用特效。特效文件具有更高的润饰度和多个特效绑点。只负责站位或者释放场景，飞行效果由BulletEffectView组合产生
/// </summary>
public class CommonEffectViewObject : AbstractEffectViewObject
{
    public EffectViewElement[] elementArray;
    [HideInInspector, SerializeField]
    protected int[] startQueue;
    [HideInInspector, SerializeField]
    protected int[] endQueue;

    protected int _startStep = -1;
    protected int _endStep = -1;

    // Game time at which the pause began, on the same clock as bornTime.
    private float _pauseGameTime;

    public override FXViewType effectType
    {
        get { return FXViewType.Common; }
    }

    public override void InternalPreProcess()
    {
        for (int i = 0; i < elementArray.Length; i++)
        {
            elementArray[i].index = i;
            elementArray[i].SetLayer(layer);
        }

        // The index set above maps each sorted copy back to positions in elementArray.
        List<EffectViewElement> waitArray = new List<EffectViewElement>(elementArray);
        waitArray.Sort(StartTimeComparer.comparer);
        startQueue = new int[elementArray.Length];
        for (int i = 0; i < elementArray.Length; i++)
        {
            startQueue[i] = waitArray[i].index;
        }
        waitArray.Sort(EndTimeComparer.comparer);
        endQueue = new int[elementArray.Length];
        for (int i = 0; i < elementArray.Length; i++)
        {
            endQueue[i] = waitArray[i].index;
        }

        // hack shader if render by editor
        if (UnityEngine.Application.isEditor)
        {
            // Each prefab material's shader is replaced by the one found under the same name;
            // these are shared materials, so the change reaches the prefab's materials.
            foreach (var elemeng in waitArray)
            {
                if (elemeng.effectPrefab == null)
                    continue;

                foreach (Renderer ren in elemeng.effectPrefab.gameObject.GetComponentsInChildren<Renderer>(true))
                {
                    foreach (var mat in ren.sharedMaterials)
                    {
                        if (mat != null && mat.shader != null)
                        {
                            mat.shader = Shader.Find(mat.shader.name);
                        }

                    }

                }
            }
        }

        base.InternalPreProcess();
    }

    protected override void OnSpawned()
    {
        // Both steps point at the last queue slot; an empty array gives -1, so the effect counts
        // as complete at once.
        _startStep = _endStep = elementArray.Length - 1;
    }

    protected override void OnStartup()
    {
    }

    protected override void OnDespawned()
    {
        ClearData();
        _startStep = _endStep = -1;
    }

    private void ClearData()
    {
        if (_endStep != -1)
        {
            // Only elements still waiting in the end queue are terminated, including the
            // never-ending ones that the frame loop stops before.
            for (int i = _endStep; i >= 0; i--)
            {
                elementArray[endQueue[i]].Terminate();
            }
        }
    }

    public override bool IsComplete
    {
        get { return _startStep == -1 && _endStep == -1; }
    }

    public override void FrameUpdate(float detlaTime)
    {
        if (Paused)
        {
            return;
        }
        float elapsed = Time.time - bornTime;

        for (int i = _startStep; i >= 0; i--)
        {
            EffectViewElement element = elementArray[startQueue[i]];
            // The queue is sorted, so the first element not yet due stops the loop.
            if (element.startTime < elapsed)
            {
                if (element.effectPrefab != null)
                {
                    try
                    {
                        if (!element.Startup(_source, _target, additionRotation))
                        {
                            Debug.LogError("CommonEffectViewObject [ " + name + " ] element is null");
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("CommonEffectViewObject [ " + name + " ] element prefab[ " + element.effectPrefab.name + " ] start failure[" + e.ToString() + "]");
                    }
                }
                else
                {
                    Debug.LogError(ToString() + " effect null!");
                }

                // The step moves on even when startup fails or throws, so a failed element is not
                // retried.
                _startStep--;
            }
            else
            {
                break;
            }
        }

        for (int i = _endStep; i >= 0; i--)
        {
            EffectViewElement element = elementArray[endQueue[i]];
            // Entries with negative lastTime sit at the front of endQueue, so the loop stops
            // there. They end only through ClearData, and while any is left, this method does not
            // send EndEvent.
            if (element.lastTime >= 0 && element.endTime < elapsed)
            {
                element.Terminate();
                _endStep--;
            }
            else
            {
                break;
            }
        }

        if (_startStep == -1 && _endStep == -1)
        {
            DispatchEvent(EffectViewEventType.EndEvent);
        }
    }

    public override void Pause()
    {
        base.Pause();
        _pauseGameTime = Time.time;

        foreach (EffectViewElement element in elementArray)
        {
            element.Pause();
        }
    }

    public override void Resume()
    {
        base.Resume();

        // Pushing bornTime forward by the paused span of game time keeps start and end times from
        // moving up.
        float now = Time.time;
        // Example: paused at 10 s and resumed at 13 s moves bornTime forward 3 s, so elapsed
        // resumes where it stopped.
        float deltaTime = now - _pauseGameTime;
        bornTime += deltaTime;

        foreach (EffectViewElement element in elementArray)
        {
            element.Simulate();
        }
    }

    public override void SetEffectParams(string[] effectParam)
    {
    }
}
