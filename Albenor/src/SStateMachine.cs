/*
 * A state machine that keys states by type rather than by id. RegistState stores each state under
 * GetType() and subscribes to its StateEvent. RegistTransition tells the source state which states
 * it may change to. ChangeState looks the state up by type, asks the current state's CanChangeTo
 * and the target's PreEnterCheck, and only then switches through Internal_ChangeState, which calls
 * OnExit, then OnEnter, then raises StateChangeEvent. Startup and Terminate add and remove the
 * machine as an SDevidedUpdater listener, and FrameUpdate passes deltaTime to the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SStateMachine<T> : IUpdateListener
{
    /// <summary>
    /// 状态改变委托
    /// </summary>
    public delegate void StateChangeDele(SState<T> newState, SState<T> oldState, T owner);
    public event StateChangeDele StateChangeEvent;
    protected void InvokeStateChangeEvent(SState<T> newState, SState<T> oldState)
    {
        if (StateChangeEvent != null)
        {
            StateChangeEvent(newState, oldState, _owner);
        }
    }
    public delegate void StateEventDele(int eventIndex);

    public event StateEventDele StateEvent;
    private void InvokeStateEvent(int eventIndex)
    {
        if (StateEvent != null)
        {
            StateEvent(eventIndex);
        }
    }

    private SState<T> _currentState;
    public SState<T> currentState
    {
        get
        {
            return _currentState;
        }
    }

    private SState<T> _previousState;
    public SState<T> previousState
    {
        get
        {
            return _previousState;
        }
    }

    /// <summary>
    /// 状态集
    /// </summary>
    protected Dictionary<Type, SState<T>> _stateDic = new Dictionary<Type, SState<T>>();

    /// <summary>
    /// 状态机拥有者
    /// </summary>
    protected T _owner;

    public SStateMachine(T owner)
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
    public void RegistState(SState<T> state)
    {
        // Each registration adds one subscription, so registering the same object twice forwards
        // its events twice.
        state.StateEvent += InvokeStateEvent;
        state.Setup(_owner, this);
        // States are keyed by concrete type, so there is one state per class. A second instance of
        // the same class replaces the first in the dictionary.
        if (_stateDic.ContainsKey(state.GetType()))
        {
            _stateDic[state.GetType()] = state;
        }
        else
        {
            _stateDic.Add(state.GetType(), state);
        }
    }

    /// <summary>
    /// 注册转换关系，如果设置了双向转换，相当于调用2次
    /// </summary>
    public void RegistTransition(SState<T> source, SState<T> dest, bool isTwoWay = false)
    {
        // Unlike ChangeState, an unregistered end throws UnregistStateException instead of
        // logging. Because the check is by type, any instance of a registered class passes.
        if (!_stateDic.ContainsKey(source.GetType()))
        {
            throw new UnregistStateException();
        }
        if (!_stateDic.ContainsKey(dest.GetType()))
        {
            throw new UnregistStateException();
        }

        // With isTwoWay the reverse link is added as well, so registering Idle to Run also allows
        // Run to Idle.
        source.AddCanChangeToState(dest);
        if (isTwoWay)
        {
            dest.AddCanChangeToState(source);
        }
    }
    
    /// <summary>
    /// 查询当前状态是否为type
    /// </summary>
    public bool IsInState(Type stateType)
    {
        SState<T> state = null;
        if (_stateDic.TryGetValue(stateType, out state))
        {
            // Compares types, not references. A null current state gives false.
            if (currentState != null && currentState.GetType() == state.GetType())
            {
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// 切换状态，调用OnExit-OnEnter
    /// </summary>
    public void ChangeState(Type stateType, object param = null)
    {
        // Exceptions from the checks or the state callbacks are logged here rather than passed to
        // the caller.
        try
        {
            SState<T> state = null;
            if (_stateDic.TryGetValue(stateType, out state))
            {
                // With no current state, such as after construction or ResetState, only
                // PreEnterCheck decides whether to switch.
                if (_currentState != null)
                {
                    // CanChangeTo runs first and logs any refusal. When it refuses, PreEnterCheck
                    // is not called.
                    if (_currentState.CanChangeTo(state) && state.PreEnterCheck(param))
                    {
                        Internal_ChangeState(state, param);
                    }
                }
                else
                {
                    if (state.PreEnterCheck(param))
                    {
                        Internal_ChangeState(state, param);
                    }
                }
            }
            else
            {
                Debug.LogError("Try to change to unregisted state [" + stateType + "]");
            }
        }
        catch(Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>
    /// 改变当前状态
    /// </summary>
    protected void Internal_ChangeState(SState<T> newState, object param)
    {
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
    /// 回退状态至上一状态，只会先调用OnExit再调用OnEnter
    /// </summary>
    public void revertToPreviousState()
    {
        // Skips CanChangeTo and PreEnterCheck. The call swaps the two fields, so a second call
        // returns to the starting state: with previous A and current B, one call gives current A,
        // and the next gives current B.
        Internal_ChangeState(_previousState, null);
    }

    /// <summary>
    /// 重置状态机，清楚当前状态
    /// </summary>
    public void ResetState()
    {
        // Does not enter any state and raises no StateChangeEvent. currentState stays null until
        // the next ChangeState.
        _previousState = _currentState;
        _currentState = null;

        if (_previousState != null)
        {
            _previousState.OnExit(null);
        }
    }
}
