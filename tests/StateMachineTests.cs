using System.Collections.Generic;
using ValleTra.FSM;
using Xunit;

/// <summary>The state machine the panorama cut scene runs on: parameters, conditions, exit times and the any-state.</summary>
public class StateMachineTests
{
    class TimedState : FSMBaseState
    {
        readonly float length;
        float time;
        readonly List<string> log;
        public TimedState(QIYIFSM fsm, string name, float length, List<string> log) : base(fsm, name, fsm.GenerateStateId()) { this.length = length; this.log = log; }
        protected override void OnEnterState() { time = 0; log.Add("+" + StateName); }
        public override void OnExitState() { log.Add("-" + StateName); }
        public override void OnUpdateState(float ftime) { time += ftime; }
        public override bool IsStateOver() => length > 0 && time >= length;
    }

    static FSMBaseTransition Transition(QIYIFSM fsm, FSMBaseState from, FSMBaseState to, bool exitTime, string param = null, FSMExpression expression = FSMExpression.None, int value = 0, float fvalue = 0)
    {
        var t = new FSMBaseTransition(fsm) { mFromStateId = from.StateUniqueId, mToStateId = to.StateUniqueId, mHasExitTime = exitTime };
        if (param != null) t.mConditions.Add(new FSMCondition { mParamName = param, mExrepssion = expression, mIntValue = value, mFloatValue = fvalue });
        fsm.AddTransition(t);
        return t;
    }

    [Fact]
    public void TransitionsFollowParametersExitTimesAndTheAnyState()
    {
        var log = new List<string>();
        var fsm = new QIYIFSM("cut", 1);
        var idle = new TimedState(fsm, "idle", 0, log);
        var fadeIn = new TimedState(fsm, "in", 1f, log);
        var fadeOut = new TimedState(fsm, "out", 0, log);
        var any = new TimedState(fsm, "any", 0, log);
        fsm.SetEnterState(idle);
        fsm.AddState(fadeIn);
        fsm.AddState(fadeOut);
        fsm.SetAnyState(any);
        fsm.AddFSMParam(new FSMParam("play"));
        fsm.AddFSMParam(new FSMParam("reset"));
        fsm.AddFSMParam(new FSMParam("alpha"));
        Transition(fsm, idle, fadeIn, false, "play", FSMExpression.Equal, 1);
        Transition(fsm, fadeIn, fadeOut, true);
        Transition(fsm, fadeOut, idle, false, "alpha", FSMExpression.Less, fvalue: 0.5f);
        Transition(fsm, any, idle, false, "reset", FSMExpression.Greater, 0);
        fsm.BuildFSM(null);
        fsm.StartFSM();

        fsm.SetInt("play", 0);
        fsm.SetInt("nothing", 1);
        Assert.Equal(new[] { "+idle" }, log);
        fsm.SetInt("play", 1);
        fsm.OnUpdate(0.6f);
        Assert.Equal(new[] { "+idle", "-idle", "+in" }, log);
        // The fade in leaves only when its time is over.
        fsm.OnUpdate(0.6f);
        Assert.Equal(new[] { "+idle", "-idle", "+in", "-in", "+out" }, log);
        fsm.SetFloat("alpha", 0.7f);
        Assert.Equal("+out", log[log.Count - 1]);
        fsm.SetFloat("alpha", 0.2f);
        Assert.Equal(new[] { "-out", "+idle" }, log.GetRange(5, 2));

        // The any-state's transition leaves whatever state is current.
        fsm.SetInt("play", 1);
        log.Clear();
        fsm.SetInt("reset", 1);
        Assert.Equal(new[] { "-in", "-any", "+idle" }, log);
    }
}
