/*
 * Drives a set of AlbenorState objects for one owner. States are registered under their stateId,
 * transitions are registered between registered states, a start state is chosen, and StartFSM
 * enters it. Every switch goes through Internal_ChangeState, which records the previous state,
 * calls OnExit on the old state and OnEnter on the new one with the same param, then raises
 * StateChangeEvent. Switches come from ChangeState by id, which ignores a request for the current
 * id, or from a transition named by a state, which DoTransition applies only when the current
 * state is that transition's source. Startup and Terminate add and remove the machine as an
 * SDevidedUpdater listener, and FrameUpdate passes deltaTime to the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlbenorStateMachine<T, STATE_TYPE> : IUpdateListener
{
    /// <summary>
    /// 状态改变委托
    /// </summary>
    public delegate void StateChangeDele(AlbenorState<T, STATE_TYPE> newState, AlbenorState<T, STATE_TYPE> oldState, T owner);
    public event StateChangeDele StateChangeEvent;
    protected void InvokeStateChangeEvent(AlbenorState<T, STATE_TYPE> newState, AlbenorState<T, STATE_TYPE> oldState)
    {
        // The event is null when nothing has subscribed, so this check avoids a
        // NullReferenceException.
        if (StateChangeEvent != null)
        {
            StateChangeEvent(newState, oldState, _owner);
        }
    }

    private AlbenorState<T, STATE_TYPE> _currentState;
    public AlbenorState<T, STATE_TYPE> currentState
    {
        get
        {
            return _currentState;
        }
    }

    private AlbenorState<T, STATE_TYPE> _previousState;
    public AlbenorState<T, STATE_TYPE> previousState
    {
        get
        {
            return _previousState;
        }
    }
    /// <summary>
    /// Set by SetStartState and entered by StartFSM and ResetState. It stays null until a
    /// registered state is chosen.
    /// </summary>
    private AlbenorState<T, STATE_TYPE> _startState;
    protected Dictionary<STATE_TYPE, AlbenorState<T, STATE_TYPE>> _stateDic = new Dictionary<STATE_TYPE, AlbenorState<T, STATE_TYPE>>();

    /// <summary>
    /// 状态机拥有者
    /// </summary>
    protected T _owner;

    public AlbenorStateMachine(T owner)
    {
        _owner = owner;

        _currentState = null;
        _previousState = null;
    }

    /// <summary>
    /// 状态机初始化
    /// </summary>
    public virtual void Startup(object param = null)
    {
        SDevidedUpdater.AddUpdateListener(this);
    }
    /// <summary>
    /// 状态机终结
    /// </summary>
    public virtual void Terminate(object param = null)
    {
        SDevidedUpdater.RemoveUpdateListener(this);
    }

    /// <summary>
    /// 状态机每帧调用Update，执行当前状态的Update
    /// </summary>
    public void FrameUpdate(float deltaTime)
    {
        if (_currentState != null)
        {
            _currentState.Update(deltaTime);
        }
    }

    /// <summary>
    /// 注册状态
    /// </summary>
    public void RegistState(AlbenorState<T, STATE_TYPE> state)
    {
        // Setup runs first so the state already holds the owner and this machine when
        // RegistTransition later copies that machine into its transitions.
        state.Setup(_owner, this);
        if (_stateDic.ContainsKey(state.stateId))
        {
            // A second state with the same id replaces the first in the dictionary. Transitions
            // already registered stay on the old object.
            _stateDic[state.stateId] = state;
        }
        else
        {
            _stateDic.Add(state.stateId, state);
        }
    }

    /// <summary>
    /// 注册状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="state"></param>
    public void RegistState(STATE_TYPE id, AlbenorState<T, STATE_TYPE> state)
    {
        // Overwrites the state's own stateId, so the id passed here is the key the state is stored
        // under.
        state.stateId = id;
        RegistState(state);
    }

    /// <summary>
    /// 设置起始状态
    /// </summary>
    /// <param name="state"></param>
    public void SetStartState(AlbenorState<T, STATE_TYPE> state)
    {
        // For an unregistered state, IsRegisted logs an error and the start state is left
        // unchanged.
        if (IsRegisted(state))
        {
            _startState = state;
        }
    }
    /// <summary>
    /// 设置起始状态
    /// </summary>
    /// <param name="stateId"></param>
    public void SetStartState(STATE_TYPE stateId)
    {
        if (IsRegisted(stateId))
        {
            _startState = _stateDic[stateId];
        }
    }

    /// <summary>
    /// 状态是否已经注册
    /// </summary>
    /// <param name="stateId"></param>
    /// <returns></returns>
    protected bool IsRegisted(STATE_TYPE stateId)
    {
        if (_stateDic.ContainsKey(stateId))
        {
            return true;
        }
        Debug.LogError("Unregisted state[" + stateId + "]");
        return false;
    }
    /// <summary>
    /// 状态是否已经注册
    /// </summary>
    protected bool IsRegisted(AlbenorState<T, STATE_TYPE> state)
    {
        if (_stateDic.ContainsValue(state))
        {
            return true;
        }
        Debug.LogError("Unregisted state[" + state + "]");
        return false;
    }

    /// <summary>
    /// 注册转换 ，如果目标状态未注册或者源目标状态未注册则报错
    /// </summary>
    public void RegistTransition(string transName, AlbenorState<T, STATE_TYPE> source, AlbenorState<T, STATE_TYPE> target)
    {
        // Both ends must be registered. If either is missing, an error is logged and no transition
        // is added.
        if (!_stateDic.ContainsValue(source))
        {
            Debug.LogError("Unregisted source state[" + source + "]");
            return;
        }
        if (!_stateDic.ContainsValue(target))
        {
            Debug.LogError("Unregisted target state[" + target + "]");
            return;
        }
        RegistTransition_Internal(transName, source, target);
    }
    /// <summary>
    /// 注册转换 ，如果目标状态未注册或者源目标状态未注册则报错
    /// </summary>
    public void RegistTransition(string transName, STATE_TYPE sourceId, STATE_TYPE targetId)
    {
        if (!_stateDic.ContainsKey(sourceId))
        {
            Debug.LogError("Unregisted source state[" + sourceId + "]");
            return;
        }
        if (!_stateDic.ContainsKey(targetId))
        {
            Debug.LogError("Unregisted target state[" + targetId + "]");
            return;
        }
        // The ids are resolved to the currently registered objects, and the transition refers to
        // those objects.
        RegistTransition_Internal(transName, _stateDic[sourceId], _stateDic[targetId]);
    }
    protected void RegistTransition_Internal(string transName, AlbenorState<T, STATE_TYPE> source, AlbenorState<T, STATE_TYPE> target)
    {
        AlbenorStateTransition<T, STATE_TYPE> tran = new AlbenorStateTransition<T, STATE_TYPE>();
        tran.name = transName;
        tran.sourceState = source;
        tran.targetState = target;

        // Stored on the source state, which is where AlbenorState.DoTransition looks names up.
        source.RegistTrans(transName, tran);
    }


    /// <summary>
    /// 是否是在某个状态
    /// </summary>
    public bool IsInState(STATE_TYPE stateId)
    {
        AlbenorState<T, STATE_TYPE> state = null;
        if (_stateDic.TryGetValue(stateId, out state))
        {
            if (currentState == state)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// 是否是在某个状态
    /// </summary>
    public bool IsInState(AlbenorState<T, STATE_TYPE> state)
    {
        return currentState == state;
    }

    /// <summary>
    /// 开启状态机
    /// </summary>
    public void StartFSM()
    {
        if (_startState == null)
        {
            Debug.LogError("StartFSM Failed ");
        }
        // The start state's OnEnter receives a null param. If a state is already current, that
        // state first gets OnExit(null).
        Internal_ChangeState(_startState, null);
    }

    /// <summary>
    /// 执行转换
    /// </summary>
    /// <param name="tran"></param>
    internal void DoTransition(AlbenorStateTransition<T, STATE_TYPE> tran, object param)
    {
        // This is a reference check. A transition triggered from a state that is no longer current
        // is refused with a logged error, so a trigger from an exited state does nothing.
        if (_currentState == tran.sourceState)
        {
            Internal_ChangeState(tran.targetState, param);
        }
        else
        {
            Debug.LogError("Try DoTransition\t[" + tran.sourceState + "][" + tran.targetState + "]when curState is[" + _currentState + "]");
        }
    }

    /// <summary>
    /// 切换状态，调用OnExit-OnEnter
    /// </summary>
    public void ChangeState(STATE_TYPE stateId, object param = null)
    {
        // Requesting the current id does nothing: there is no OnExit, no OnEnter and no event. For
        // example, if the current stateId is 2, ChangeState(2) returns here.
        if (currentState != null && stateId.Equals(currentState.stateId))
        {
            return;
        }
        // Exceptions from OnExit, OnEnter or event handlers are caught and logged. By the time one
        // is caught, currentState may already have been switched.
        try
        {
            AlbenorState<T, STATE_TYPE> state = null;
            if (_stateDic.TryGetValue(stateId, out state))
            {
                Internal_ChangeState(state, param);
            }
            else
            {
                Debug.LogError("Try to change to unregisted state [" + stateId + "]");
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 改变当前状态
    /// </summary>
    protected void Internal_ChangeState(AlbenorState<T, STATE_TYPE> newState, object param)
    {
        // The fields are updated before the callbacks run, so during OnExit and OnEnter,
        // currentState already reports the new state and previousState the old one.
        _previousState = _currentState;
        _currentState = newState;

        if (_previousState != null)
        {
            _previousState.OnExit(param);
        }

        if (_currentState != null)
        {
            _currentState.OnEnter(param);
        }

        InvokeStateChangeEvent(_currentState, _previousState);
    }

    /// <summary>
    /// 重置状态机，清楚当前状态
    /// </summary>
    public void ResetState()
    {
        // Clearing the current state first means the switch inside StartFSM sees no old state. The
        // old state gets OnExit(null) only here, the event then reports oldState as null, and
        // previousState ends up null.
        _previousState = _currentState;
        _currentState = null;
        if (_previousState != null)
        {
            _previousState.OnExit(null);
        }
        StartFSM();
    }
}
