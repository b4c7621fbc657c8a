/*
 * Tests two state machines over a shared Owner whose log records every enter and exit in order.
 * AlbenorStateMachine keys states by an id and moves along named transitions. SStateMachine keys
 * states by type and checks each change against the source state's allowed targets and the
 * target's entry check. When frames are driven, both machines run their current state's Update
 * from the updater's medium-rate queue, and the asserts check the change events and the log.
 */
using System.Collections.Generic;
using Xunit;

public class StateMachineTests
{
    private class Owner
    {
        public readonly List<string> log = new List<string>();
    }

    /// <summary>
    /// _owner and stateId come from the base class; Go exposes the protected DoTransition to the
    /// test.
    /// </summary>
    private class IdState : AlbenorState<Owner, int>
    {
        public float updated;
        public object enterParam;
        public object exitParam;

        public override void OnEnter(object param)
        {
            enterParam = param;
            _owner.log.Add("enter " + stateId);
        }

        public override void Update(float deltaTime)
        {
            updated += deltaTime;
        }

        public override void OnExit(object param)
        {
            exitParam = param;
            _owner.log.Add("exit " + stateId);
        }

        public void Go(string name, object param)
        {
            DoTransition(name, param);
        }
    }

    /// <summary>
    /// Keeps its own list of allowed targets. PreEnterCheck lets a test refuse entry, and each
    /// Update dispatches event 7 to the machine's StateEvent.
    /// </summary>
    private abstract class TypeState : SState<Owner>
    {
        private readonly List<SState<Owner>> _targets = new List<SState<Owner>>();
        public bool allowEnter = true;

        protected override SState<Owner>[] CanChangeToList
        {
            get { return _targets.ToArray(); }
        }

        protected override bool CanChangeToListContains(SState<Owner> state)
        {
            return _targets.Contains(state);
        }

        public override void AddCanChangeToState(SState<Owner> canChangeToState)
        {
            _targets.Add(canChangeToState);
        }

        public override bool PreEnterCheck(object param)
        {
            return allowEnter;
        }

        public override void OnEnter(object param)
        {
            _owner.log.Add("enter " + GetType().Name);
        }

        public override void Update(float deltaTime)
        {
            DispatchEvent(7);
        }

        public override void OnExit(object param)
        {
            _owner.log.Add("exit " + GetType().Name);
        }
    }

    private class Idle : TypeState
    {
    }

    private class Walk : TypeState
    {
    }

    private class Run : TypeState
    {
    }

    private class Unregistered : TypeState
    {
    }

    [Fact]
    public void IdMachineMovesAlongNamedTransitions()
    {
        Owner owner = new Owner();
        AlbenorStateMachine<Owner, int> fsm = new AlbenorStateMachine<Owner, int>(owner);
        IdState idle = new IdState();
        IdState walk = new IdState();
        fsm.RegistState(1, idle);
        fsm.RegistState(2, walk);
        fsm.RegistTransition("go", 1, 2);
        fsm.RegistTransition("stop", walk, idle);
        List<int> changes = new List<int>();
        // Each change is encoded as the new id times 10 plus the old id, or 0 with no old state:
        // 10 is the start, 21 is 1 to 2, and 12 is 2 to 1.
        fsm.StateChangeEvent += (newState, oldState, o) => changes.Add(newState.stateId * 10 + (oldState == null ? 0 : oldState.stateId));
        fsm.SetStartState(1);
        fsm.Startup();
        fsm.StartFSM();
        // A machine is a medium-rate listener: ten frames hold one update of five frames' time.
        Host.Frames(10);

        Assert.True(fsm.IsInState(1));
        Assert.Equal(0.5f, idle.updated, 3);
        idle.Go("go", "carried");
        Assert.True(fsm.IsInState(walk));
        Assert.Equal("carried", idle.exitParam);
        Assert.Equal("carried", walk.enterParam);
        // The go transition makes 2 a target of state 1.
        Assert.True(idle.CanChangeTo(2));

        // A transition only moves the machine from its own source, and an unknown name is logged.
        idle.Go("go", null);
        walk.Go("nowhere", null);
        // Neither call changed the state: go starts from 1 while the machine is in 2.
        Assert.True(fsm.IsInState(2));

        fsm.ChangeState(1, "direct");
        Assert.Equal("direct", idle.enterParam);
        // ResetState exits state 1 and enters the start state again with no previous state, which
        // gives the final 10 and the last exit and enter in the log.
        fsm.ResetState();
        // Terminate adds nothing to either list.
        fsm.Terminate();
        Assert.Equal(new[] { 10, 21, 12, 10 }, changes);
        Assert.Equal(new[] { "enter 1", "exit 1", "enter 2", "exit 2", "enter 1", "exit 1", "enter 1" }, owner.log);
        Assert.Null(fsm.previousState);
    }

    [Fact]
    public void TypeMachineChecksItsTransitions()
    {
        Owner owner = new Owner();
        SStateMachine<Owner> fsm = new SStateMachine<Owner>(owner);
        Idle idle = new Idle();
        Walk walk = new Walk();
        Run run = new Run();
        fsm.RegistState(idle);
        fsm.RegistState(walk);
        fsm.RegistState(run);
        // Idle can go to Walk and Walk to Run, but no transition leads from Idle to Run.
        fsm.RegistTransition(idle, walk, true);
        fsm.RegistTransition(walk, run);
        // A transition to a state that was never registered throws at once.
        Assert.Throws<UnregistStateException>(() => fsm.RegistTransition(idle, new Unregistered()));
        List<string> changes = new List<string>();
        fsm.StateChangeEvent += (newState, oldState, o) => changes.Add(newState.GetType().Name);
        int events = 0;
        fsm.StateEvent += index => events += index;
        fsm.Startup();

        fsm.ChangeState(typeof(Idle));
        // Refused, because Idle has no transition to Run.
        fsm.ChangeState(typeof(Run));
        Assert.True(fsm.IsInState(typeof(Idle)));
        fsm.ChangeState(typeof(Walk));
        run.allowEnter = false;
        // Refused by Run's PreEnterCheck, although Walk may go to Run.
        fsm.ChangeState(typeof(Run));
        Assert.True(fsm.IsInState(typeof(Walk)));
        run.allowEnter = true;
        fsm.ChangeState(typeof(Run));
        fsm.revertToPreviousState();
        Assert.True(fsm.IsInState(typeof(Walk)));

        // Ten frames give one medium-rate update, and Run's Update dispatches 7 once, so events
        // sums to 7.
        Host.Frames(10);
        fsm.Terminate();
        Assert.Equal(new[] { "Idle", "Walk", "Run", "Walk" }, changes);
        Assert.Equal(7, events);
    }

    [Fact]
    public void MachinesWithNoCurrentStateAnswerAndTakeTheirFirstState()
    {
        Owner owner = new Owner();
        AlbenorStateMachine<Owner, int> idFsm = new AlbenorStateMachine<Owner, int>(owner);
        idFsm.RegistState(1, new IdState());
        // ChangeState works without Startup or a start state.
        idFsm.ChangeState(1);
        Assert.True(idFsm.IsInState(1));

        SStateMachine<Owner> typeFsm = new SStateMachine<Owner>(owner);
        typeFsm.RegistState(new Idle());
        // With no current state, IsInState answers false rather than throwing.
        Assert.False(typeFsm.IsInState(typeof(Idle)));
        typeFsm.ChangeState(typeof(Idle));
        // With no start state registered, ResetState leaves the machine in no state.
        typeFsm.ResetState();
        Assert.False(typeFsm.IsInState(typeof(Idle)));
    }
}
