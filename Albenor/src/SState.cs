/*
 * Base for states of SStateMachine, which keys states by their runtime type. A subclass supplies
 * the states it may change to through CanChangeToList, CanChangeToListContains and
 * AddCanChangeToState. CanChangeTo consults that list before the machine switches. States raise
 * integer events through DispatchEvent, and the machine forwards these to its own StateEvent once
 * RegistState subscribes.
 */
using UnityEngine;

public abstract class SState<T>
{
    /// <summary>
    /// 状态拥有者
    /// </summary>
    protected T _owner;
    /// <summary>
    /// 所属状态机
    /// </summary>
    protected SStateMachine<T> _fsm;

    /// <summary>
    /// 进入前检查，return true才会进入状态
    /// </summary>
    public abstract bool PreEnterCheck(object param);
    /// <summary>
    /// 进入时调用
    /// </summary>
    public abstract void OnEnter(object param);
    /// <summary>
    /// 状态执行时调用
    /// </summary>
    public abstract void Update(float deltaTime);
    /// <summary>
    /// 状态退出时调用
    /// </summary>
    public abstract  void OnExit(object param);

    public event SStateMachine<T>.StateEventDele StateEvent;
    protected void DispatchEvent(int eventIndex)
    {
        if (StateEvent != null)
        {
            StateEvent(eventIndex);
        }
    }

    protected abstract SState<T>[] CanChangeToList
    {
        get;
    }
    protected SState()
    {
    }

    /// <summary>
    /// 查询该状态是否可以转向另一个状态
    /// </summary>
    public bool CanChangeTo(SState<T> state)
    {
        // On refusal, each allowed target is logged as a warning, then the refused type is logged
        // as an error.
        if (CanChangeToListContains(state))
        {
            return true;
        }
        
        foreach (var item in CanChangeToList)
        {
            Debug.LogWarning("State[" + this.GetType() + "] Can change to [" + item.GetType() + "]");
        }

        Debug.LogError("State[" + this.GetType() + "] Can not change to [" + state.GetType() +"]");
        return false;
    }

    protected abstract bool CanChangeToListContains(SState<T> state);
    public abstract void AddCanChangeToState(SState<T> canChangeToState);

    /// <summary>
    /// 设置状态拥有者和所属状态机，注册的时候自动调用
    /// </summary>
    public void Setup(T owner, SStateMachine<T> fsm)
    {
        _owner = owner;
        _fsm = fsm;
    }
}
