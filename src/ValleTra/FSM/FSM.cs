/*
 * Building blocks for a finite state machine. States carry a unique id, a name and an over flag.
 * Transitions link a from-state id to a to-state id under a list of conditions. Conditions name a
 * parameter and hold a comparison plus int and float values. An empty state serves as a root.
 * States and transitions keep a reference to the owning QIYIFSM that is passed to their
 * constructors.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValleTra.FSM
{
    /// <summary>
    /// FSM 状态基类
    /// </summary>
    public abstract class FSMBaseState
    {
        protected string mStateName;

        protected int mStateUniqueId;
        protected QIYIFSM mFsm;

        /// <summary>
        /// Reset to false on each entry through OnRealEnterState. It has a public setter, so code
        /// outside the state can also mark it over.
        /// </summary>
        protected bool mHasOver;

        public FSMBaseState(QIYIFSM fsm, string name, int stateId)
        {
            mFsm = fsm;
            mStateName = name;
            mStateUniqueId = stateId;
        }

        public int StateUniqueId
        {
            get
            {
                return mStateUniqueId;
            }
        }

        public string StateName
        {
            get
            {
                return mStateName;
            }
        }
        public bool HasOver
        {
            get
            {
                return mHasOver;
            }
            set
            {
                mHasOver = value;
            }
        }

        /// <summary>
        /// Default does nothing. The ftime argument is simply passed through to overrides.
        /// </summary>
        public virtual void OnUpdateState(float ftime)
        {

        }

        /// <summary>
        /// Public entry point in place of the protected OnEnterState. It clears HasOver before the
        /// subclass logic runs, so a subclass that sets HasOver inside OnEnterState keeps that
        /// value.
        /// </summary>
        public void OnRealEnterState()
        {
            HasOver = false;
            OnEnterState();
        }
        protected abstract void OnEnterState();

        public abstract void OnExitState();

        public abstract bool IsStateOver();
    }

    /// <summary>
    /// 转换节点
    /// </summary>
    public class FSMBaseTransition
    {
        public int mFromStateId;
        public int mToStateId;

        /// <summary>
        /// Defaults to true for each new transition.
        /// </summary>
        public bool mHasExitTime = true;

        private QIYIFSM mFsm;

        public FSMBaseTransition(QIYIFSM fsm)
        {
            mFsm = fsm;
        }


        public QIYIFSM Fsm
        {
            get
            {
                return mFsm;
            }
        }

        /// <summary>
        /// Created per transition and empty by default.
        /// </summary>
        public List<FSMCondition> mConditions = new List<FSMCondition>();
    }


    /// <summary>
    /// 条件
    /// </summary>
    public class FSMCondition
    {
        /// <summary>
        /// Names the parameter this condition tests. The default is string.Empty.
        /// </summary>
        public string mParamName = string.Empty;

        public FSMExpression mExrepssion;

        /// <summary>
        /// Both an int and a float value are stored on every condition.
        /// </summary>
        public int mIntValue;

        public float mFloatValue;
    }

    /// <summary>
    /// 空状态， 作为一个ROOT的作用
    /// </summary>
    public class FSMEmptyState : FSMBaseState
    {
        public FSMEmptyState(QIYIFSM fsm, string name, int stateid) :
            base(fsm, name, stateid)
        {

        }

        protected override void OnEnterState()
        {
        }

        public override void OnExitState()
        {
        }

        /// <summary>
        /// Always false, so this root state never reports itself finished.
        /// </summary>
        public override bool IsStateOver()
        {
            return false;
        }
    }
}
