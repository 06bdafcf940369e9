/*
 * Holds states by ID and runs one current state at a time. StartFsmSystem enters the first state
 * and enables running, Update ticks that state each frame, states call SwitchState to move on, and
 * Stop halts ticking and calls the current state's Stop. SwitchState exits the old state before
 * entering the new one, but StartFsmSystem and Stop do not call ExitState.
 */
using System.Collections.Generic;

namespace ValleTra.SimpleFSM
{
    /// <summary>
    /// 状态机类
    /// </summary>
    public class SimpleFSMSystem
    {
        /// <summary>
        /// 保存所有的状态 
        /// </summary>
        private Dictionary<SimpleStateID,SimpleFSMState> m_StatesDic;
 

        #region 变量
        private SimpleFSMState currentState;              //当前状态
        public  bool CanRun = false;
        #endregion

        /// <summary>
        /// 构造
        /// </summary>
        public SimpleFSMSystem()
        {
             m_StatesDic = new Dictionary<SimpleStateID, SimpleFSMState>();
        }


        public SimpleFSMState CurrentState
        {
            get
            {
                return currentState;
            }
        }

        /// <summary>
        /// 向状态机集合里面添加状态
        /// </summary>
        /// <param name="state"></param>
        public void AddState(SimpleFSMState state)
        {
            if (null == state)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_fsm, "The state you want to add is null");
                return;
            }
            // A second state with the same ID is rejected with an error, so the first one added
            // stays registered.
            if (m_StatesDic.ContainsKey(state.ID))
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_fsm,("The state" + state.ID) + "you want to add has already been added");
                return;
            }
            state.SimpleFsm = this;
            m_StatesDic.Add(state.ID, state);
            state.Init();
        }

        /// <summary>
        /// 切换当前状态
        /// </summary>
        /// <param name="id"></param>
        public void SwitchState(SimpleStateID id,params object[] args)
        {
            // Switching does nothing before the machine has a current state, when the target is
            // already current, or when the current state has CanBreak set to false.
            if (currentState == null || currentState.ID == id || currentState.CanBreak == false)
            {
                return;
            }

            SimpleFSMState state;
            m_StatesDic.TryGetValue(id, out state);
            if (null == state)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_fsm, "SwitchState id = null  " + id);
                return;
            }
            // ExitState runs before currentState changes, so the old state can clean up before the
            // new one is entered.
            currentState.ExitState();
            currentState = state;
            currentState.EnterState(args);
        }

        public void StartFsmSystem(SimpleStateID id, params object[] args)
        {
            SimpleFSMState state;
            var hasState = m_StatesDic.TryGetValue(id, out state);
            if (hasState)
            {
                // The state is entered directly without exiting any current state. CanRun becomes
                // true even when the id is missing, which leaves currentState as it was.
                state.EnterState(args);
                currentState = state;
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_fsm, "The state " + id + "is not exit in the fsm!!!");
            }
            
            CanRun = true;
        }



        /// <summary>
        /// 跟新状态机状态
        /// </summary>
        public void Update()
        {
            if (CanRun)
            {
                // Reason runs after Update and Act, so a transition sees this frame's progress.
                currentState.Update();
                currentState.Act();
                currentState.Reason();
            }
        }

     

        /// <summary>
        /// 停止fsm
        /// </summary>
        public void Stop()
        {
            if (!CanRun)
            {
                return;
            }
            CanRun = false;
            if (currentState == null)
            {
                return;
            }
            // Stop keeps currentState set; a later StartFsmSystem replaces it.
            currentState.Stop();
        }

        /// <summary>
        /// 清除状态机
        /// </summary>
        public void Clear()
        {
            Stop();
            m_StatesDic.Clear();
        }
    }
}
