/*
 * Runs a finite-state machine with states kept by unique id, transitions in a flat list filtered
 * by source state, and named parameters that feed the transition conditions. Setup uses AddState,
 * SetEnterState, SetAnyState, AddTransition and AddFSMParam. BuildFSM then enters the enter state,
 * StartFSM turns on running, and after that OnUpdate drives the current state each frame. A
 * transition is looked for when the current state first reports it is over, and again whenever
 * SetBool, SetInt or SetFloat changes a parameter.
 */
using System.Collections.Generic;

namespace ValleTra.FSM
{
    public class QIYIFSM
    {
        private Dictionary<int, FSMBaseState> mDicStates = new Dictionary<int, FSMBaseState>();
        public string mFsmName;
        public int mFsmId;
        /// <summary>
        /// Next id that GenerateStateId hands out. The constructor already consumes 1, so the first
        /// two ids a caller generates are 2 and 3.
        /// </summary>
        public int mStateStartId = 1;
        protected bool mHasInitDone;

        private FSMBaseState mCurState;
        private FSMBaseState mEnterState;

        private FSMBaseState mAnyState;
        protected object mFsmData;
        private List<FSMBaseTransition> mListTransitions = new List<FSMBaseTransition>();
        private List<FSMParam> mListFSMParams = new List<FSMParam>();
        /// <summary>
        /// Only StartFSM sets this true. BuildFSM, StartFSM and OnUpdate set it back to false when
        /// the machine is invalid.
        /// </summary>
        private bool mRunning = false;

        public QIYIFSM(string fsmName, int fsmId)
        {
            mFsmName = fsmName;
            mFsmId = fsmId;
            GenerateStateId();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, string.Format("SetFSMData() mFsmName={0},mFsmId={1}", mFsmName, mFsmId));
        }

        public int GenerateStateId()
        {
            int generateStateId = this.mStateStartId;
            ++this.mStateStartId;
            return generateStateId;
        }

        public object FSMData
        {
            get { return mFsmData; }
        }

        protected bool CheckValidFSM()
        {
            bool bvalid = true;
            if (mEnterState == null || mCurState == null) {
                bvalid = false;
            }

            return bvalid;
        }

        public void AddFSMParam(FSMParam fp)
        {
            mListFSMParams.Add(fp);
        }

        /// <summary>
        /// ftime is passed unchanged to the current state's OnUpdateState.
        /// </summary>
        public virtual void OnUpdate(float ftime)
        {
            if (mRunning == false) {
                return;
            }

            // A machine that has lost its enter or current state, for example after DestroyFSM,
            // stops itself here instead of calling into a null state.
            if (CheckValidFSM() == false) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "OnUpdate()->CheckValidFSM() Failed.");
                mRunning = false;
            }

            if (mRunning == false) {
                return;
            }

            mCurState.OnUpdateState(ftime);
            bool stateOver = mCurState.IsStateOver();
            // HasOver makes the over-state trigger fire once. Later frames where the state still
            // reports over do not request new transitions while HasOver stays true.
            if (stateOver && mCurState.HasOver == false) {
                mCurState.HasOver = true;
                TriggerTransition();
            }
        }

        public virtual void TriggerTransition()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, string.Format("TriggerTransition() Check Start mRunning={0}", mRunning));
            // Before StartFSM, the parameter setters still store their values, but no transition
            // is taken.
            if (mRunning == false) {
                return;
            }

            if (mCurState == null) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "TriggerTransition() mCurState is Null");
                return;
            }

            // Any-state transitions take priority: when one passes, the current state's own
            // transitions are not checked at all.
            FSMBaseTransition validTransition = (mAnyState != null) ? FindValidTransition(mAnyState.StateUniqueId) : null;
            if (validTransition != null) {
                //AnyState find PlayCondition
                DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "TriggerTransition() AnyState has Transition");
                this.MakeStateTransitionWithId(validTransition.mFromStateId, validTransition.mToStateId);
            }
            else {
                //Check CurState Any Transition
                validTransition = FindValidTransition(mCurState.StateUniqueId);
                if (validTransition != null) {
                    MakeStateTransitionWithId(validTransition.mFromStateId, validTransition.mToStateId);
                }
            }
        }

        private void MakeStateTransitionWithId(int from, int to)
        {
            // The dictionary indexer throws KeyNotFoundException if a transition names a state id
            // that was never added with AddState.
            FSMBaseState fromState = mDicStates[from];
            FSMBaseState toState = mDicStates[to];
            MakeStateTransition(fromState, toState);
        }

        /// <summary>
        /// Returns null when the id is unknown, when the state has no outgoing transitions, or when
        /// none of them passes. Only the unknown-id case is logged as an error.
        /// </summary>
        private FSMBaseTransition FindValidTransition(int stateid)
        {
            FSMBaseTransition validTransition = null;

            int curStateId = stateid;
            if (mDicStates.ContainsKey(curStateId)) {
                FSMBaseState curState = mDicStates[curStateId];

                List<FSMBaseTransition> listTransitions = new List<FSMBaseTransition>();
                FindTransition(curState.StateUniqueId, ref listTransitions);

                if (listTransitions.Count == 0) {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "TriggerTransition() Find 0 Transition Skip");
                    return validTransition;
                }

                for (int i = 0; i < listTransitions.Count; i++) {
                    // Exit-time transitions are held back while the current state is not over.
                    // This check uses mCurState even when the list belongs to the any-state.
                    if (listTransitions[i].mHasExitTime) {
                        //CurState no Over,Transition No Check
                        if (mCurState.IsStateOver() == false) {
                            continue;
                        }
                    }

                    List<FSMCondition> conditions = listTransitions[i].mConditions;
                    // An empty condition list makes the transition pass unconditionally, and the
                    // loop below then has nothing to check.
                    if (conditions.Count == 0) {
                        DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "TriggerTransition() Transition Condition is Null just Make Triansition");
                        validTransition = listTransitions[i];
                    }

                    // Conditions are ORed, so the first passing one selects this transition.
                    // Transitions are tried in the order they were added, and the first match ends
                    // the search.
                    foreach (var fd in conditions) {
                        bool calculate = CalculateExrepssion(fd);
                        if (calculate) {
                            validTransition = listTransitions[i];
                            break;
                        }
                    }

                    if (validTransition != null) {
                        break;
                    }
                }

                if (validTransition != null) {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, string.Format("TriggerTransition() from={0},to={1}", validTransition.mFromStateId, validTransition.mToStateId));
                }
                else {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "TriggerTransition() Can't find Transition");
                }
            }
            else {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "TriggerTransition() Fatal Error !mDicStates.ContainsKey=" + curStateId);
            }

            return validTransition;
        }

        //FSM State Transition
        private void MakeStateTransition(FSMBaseState from, FSMBaseState to)
        {
            if (from == null || to == null) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "MakeStateTransition() from or to is Null");
                return;
            }

            //Let CurrentState Exit
            if (ReferenceEquals(from, mAnyState)) {
                if (mCurState != null) {
                    mCurState.OnExitState();
                }
            }

            from.OnExitState();
            mCurState = to;
            mCurState.OnRealEnterState();
        }


        public void AddState(FSMBaseState state)
        {
            // A second state with an id that is already present is ignored, and the first
            // registration stays in place.
            if (mDicStates.ContainsKey(state.StateUniqueId) == false) {
                mDicStates.Add(state.StateUniqueId, state);
            }
        }

        public void SetAnyState(FSMBaseState state)
        {
            AddState(state);
            mAnyState = state;
        }

        public void SetEnterState(FSMBaseState state)
        {
            AddState(state);
            mEnterState = state;
        }

        public virtual void DestroyFSM()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, ("DestroyFSM() mFsmName=" + mFsmName));

            FSMBaseState curState = null;
            mEnterState = null;
            // mRunning is left as it was. A running machine then fails CheckValidFSM on its next
            // OnUpdate and stops.
            mCurState = mAnyState = curState;

            mDicStates.Clear();
            mFsmData = null;
            mListTransitions.Clear();
            mListFSMParams.Clear();


            mFsmId = 0;
            mFsmName = string.Empty;
        }

        public void SetFloat(string paramname, float value)
        {
            FSMParam fp = FindParam(paramname);
            // An unknown name is ignored silently. An empty or null name is logged inside
            // FindParam.
            if (fp == null) {
                return;
            }

            fp.SetFloat(value);
            TriggerTransition();
        }

        public void SetBool(string paramname, bool value)
        {
            FSMParam fp = FindParam(paramname);
            if (fp == null) {
                return;
            }

            fp.SetBool(value);
            TriggerTransition();
        }

        public void SetInt(string paramname, int value)
        {
            FSMParam fp = FindParam(paramname);
            if (fp == null) {
                return;
            }

            fp.SetInt(value);
            TriggerTransition();
        }

        public void BuildFSM(object fsmdata)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "BuildFSM() Start.");
            // The enter state receives OnRealEnterState here, before the validity check and before
            // StartFSM, so it is entered even though updates have not begun.
            mCurState = mEnterState;
            mFsmData = fsmdata;
            if (mCurState != null) {
                mCurState.OnRealEnterState();
            }

            // This fails only when no enter state was set, since mCurState was just copied from
            // it.
            if (CheckValidFSM() == false) {
                mRunning = false;
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "BuildFSM() CheckValidFSM() Fail.");
                return;
            }

            DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "BuildFSM() CheckValidFSM() Success.");
        }

        public void StartFSM()
        {
            // Calling StartFSM before BuildFSM leaves mCurState null, so this check fails and the
            // machine stays stopped.
            if (CheckValidFSM()) {
                mRunning = true;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "StartFSM() success");
            }
            else {
                mRunning = false;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_dordatorFSM, "StartFSM() fail");
            }
        }

        public void AddTransition(FSMBaseTransition trs)
        {
            mListTransitions.Add(trs);
        }

        private void FindTransition(int enterId, ref List<FSMBaseTransition> trss)
        {
            if (trss == null) {
                return;
            }

            // The caller's list is cleared before it is filled, so it holds only transitions whose
            // source id equals enterId, in insertion order.
            trss.Clear();
            for (int i = 0; i < mListTransitions.Count; i++) {
                FSMBaseTransition trs = mListTransitions[i];
                if (trs.mFromStateId == enterId) {
                    trss.Add(trs);
                }
            }
        }

        private bool CalculateExrepssion(FSMCondition condition)
        {
            if (condition == null) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "CalculateExrepssion() FSMCondition is Null");
                return false;
            }

            string paramname = condition.mParamName;
            bool calculatepass = false;
            FSMParam fp = FindParam(paramname);
            // A condition naming an unregistered parameter counts as false, so its transition can
            // still pass through another condition in the same list.
            if (fp == null) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "CalculateExrepssion() fp is Null ParamName=" + paramname);
            }
            else {
                calculatepass = fp.CalculatePassExpression(condition);
            }

            return calculatepass;
        }

        private FSMParam FindParam(string name)
        {
            FSMParam fp = null;
            if (string.IsNullOrEmpty(name)) {
                DordatorLog.LogError(YKDebugLogPrefix.s_dordatorFSM, "FindParm() InputName is NullOrEmpty");
                fp = null;
            }
            else {
                foreach (var par in mListFSMParams) {
                    // The loop does not stop at a match, so when names are duplicated, the
                    // parameter added last is returned.
                    if (par.mParamName.Equals(name)) {
                        fp = par;
                    }
                }
            }

            return fp;
        }
    }
}
