/*
 * Defines the states and named transitions of a generic finite state machine, with owner type T
 * and state keys of type STATE_TYPE. Each state keeps its outgoing transitions in a dictionary
 * keyed by transition name. A transition holds its source, its target and the machine it reports
 * to. A subclass triggers a move by calling DoTransition with a name. That looks up the transition
 * and hands it to AlbenorStateMachine.DoTransition, which switches only if the machine's current
 * state is the transition's source. Setup must run before RegistTrans, because RegistTrans copies
 * the state's machine reference into the transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlbenorStateTransition<T, STATE_TYPE>
{
    public string name;
    public AlbenorState<T, STATE_TYPE> sourceState;
    public AlbenorState<T, STATE_TYPE> targetState;

    protected AlbenorStateMachine<T, STATE_TYPE> _fsm;

    public void SetFSM(AlbenorStateMachine<T, STATE_TYPE> fsm)
    {
        _fsm = fsm;
    }
	
    public void ExecuteTransition(object param)
    {
        _fsm.DoTransition(this, param);
    }
	
    public bool isValid()
	{
		return sourceState != null && targetState != null;
	}
}

public abstract class AlbenorState<T, STATE_TYPE>
{
    /// <summary>
    /// 状态拥有者
    /// </summary>
    protected T _owner;
    /// <summary>
    /// 所属状态机
    /// </summary>
    protected AlbenorStateMachine<T, STATE_TYPE> _fsm;

    public Dictionary<string, AlbenorStateTransition<T, STATE_TYPE>> transitionDic = new Dictionary<string, AlbenorStateTransition<T, STATE_TYPE>>();
    public STATE_TYPE stateId;

    protected AlbenorState()
    {
    }

    /// <summary>
    /// 设置状态拥有者和所属状态机，注册的时候自动调用
    /// </summary>
    public void Setup(T owner, AlbenorStateMachine<T, STATE_TYPE> fsm)
    {
        _owner = owner;
        _fsm = fsm;
    }

    /// <summary>
    /// 进入状态时调用
    /// </summary>
    /// <param name="param"></param>
    public abstract void OnEnter(object param);

    /// <summary>
    /// 每帧调用
    /// </summary>
    /// <param name="deltaTime"></param>
    public abstract void Update(float deltaTime);

    /// <summary>
    /// 退出状态时调用
    /// </summary>
    /// <param name="param"></param>
    public abstract void OnExit(object param);

    protected void DoTransition(string name, object param = null)
    {
		try
		{
			// An unknown name makes the dictionary throw KeyNotFoundException, which is caught
			// below and logged, so the move does not happen; exceptions from the state callbacks
			// are caught and logged the same way.
			transitionDic[name].ExecuteTransition(param);
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}
    }
	
    public void RegistTrans(string name, AlbenorStateTransition<T, STATE_TYPE> newTrans)
    {
        newTrans.SetFSM(_fsm);
        // A repeated name replaces the earlier transition after a warning, so each name maps to
        // exactly one target.
        if (transitionDic.ContainsKey(name))
        {
            Debug.LogWarning("Overriding State[" + this.GetType() + "] transition!! orginal trans[" + transitionDic[name] + "] new trans[" + newTrans.targetState + "]");
            transitionDic[name] = newTrans;
        }
        else
        {
            transitionDic.Add(name, newTrans);
        }
    }

    public bool CanChangeTo(AlbenorState<T, STATE_TYPE> state)
    {
        foreach (var tran in transitionDic.Values)
        {
            if (tran.targetState == state)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Matches by stateId using Equals, while the overload above matches by object reference.
    /// </summary>
    public bool CanChangeTo(STATE_TYPE stateId)
    {
        foreach (var tran in transitionDic.Values)
        {
            if (tran.targetState.stateId.Equals(stateId))
            {
                return true;
            }
        }
        return false;
    }
}
