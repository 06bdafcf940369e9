/*
 * Defines the actions that interact buttons and interact controls run, and the control types that
 * hold them. Each action reports its kind through ActionType so callers can dispatch, and Play,
 * Pause and Remove carry nothing beyond that kind. Both switch actions implement
 * IXVAFENInteractSwitchVideoAction. The plain one returns its own fields, while the conditional
 * one forwards every getter to the condition chosen through MakeValidAction and returns fixed
 * fallbacks until that call is made. Buttons, the countdown control and the player control each
 * keep their own list of these actions.
 */
using System.Collections.Generic;
using System.Text;
using IVG.Protocol.Origin;

namespace IVG.Protocol
{
    public abstract class IXVAFENInteractBaseAction
    {
        public abstract IXVAFENInteractActionType ActionType();
    }

    /// <summary>
    /// Fixed-target switch: every getter returns the field set on this object, with no fallback.
    /// </summary>
    public class IXVAFENInteractActionSwitchVideo : IXVAFENInteractBaseAction, IXVAFENInteractSwitchVideoAction
    {
        public float mInsertToTime;
        public float mSwitchOffSet;
        public string mNextPlayBlockId;
        public float mNextPlayTime;
        public int mSwitchTimeBeNextPlayTime;

        public override IXVAFENInteractActionType ActionType()
        {
            return IXVAFENInteractActionType.SwitchVideo;
        }
        public float InsertToTime()
        {
            return mInsertToTime;
        }
        public float SwitchOffset()
        {
            return mSwitchOffSet;
        }
        public int SwitchTimeBeNextPlayTime()
        {
            return mSwitchTimeBeNextPlayTime;
        }
        public float NextPlayTime()
        {
            return mNextPlayTime;
        }
        public string NextPlayBlockId()
        {
            return mNextPlayBlockId;
        }
        /// <summary>
        /// Lists the insert time, next id, next time and the int value, but leaves out
        /// mSwitchOffSet.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SWITCHVIDEO: insertToTime={0},nextId={1},nextPlayTime={2},switchbeNexttime={3}",
                mInsertToTime, mNextPlayBlockId, mNextPlayTime, mSwitchTimeBeNextPlayTime);
            return sb.ToString();
        }
    }

    public class IXVAFENInteractActionConditionSwitch : IXVAFENInteractBaseAction, IXVAFENInteractSwitchVideoAction
    {
        public List<IXVAFENInteractActionCondition> mConditionList;
        /// <summary>
        /// Null until MakeValidAction runs, and every getter of this class reads through it.
        /// </summary>
        private IXVAFENInteractActionCondition mValidCondition;
        public override IXVAFENInteractActionType ActionType()
        {
            return IXVAFENInteractActionType.ConditionSwitchVideo;
        }
        public float NextPlayTime()
        {
            // Fallbacks differ per getter when no branch is chosen: 0 for NextPlayTime, an empty
            // string for NextPlayBlockId, -1 for InsertToTime and SwitchOffset, and 0 for
            // SwitchTimeBeNextPlayTime. Each getter also logs an error.
            if(mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENInteractActionConditionSwitch mValidCondition is Null");
                return 0.0f;
            }
            return mValidCondition.mNextPlayTime;
        }
        public string NextPlayBlockId()
        {
            if(mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENInteractActionConditionSwitch mValidCondition is Null");
                return string.Empty;
            } 
            return mValidCondition.mNextPlayBlockid;
        }
        public float InsertToTime()
        {
            if(mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENInteractActionConditionSwitch mValidCondition is Null");
                return -1.0f;
            }
            return mValidCondition.mInsertToTime;
        }
        public float SwitchOffset()
        {
            if(mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENInteractActionConditionSwitch mValidCondition is Null");
                return -1.0f;
            }
            return mValidCondition.mSwitchOffSet;
        }
        public int SwitchTimeBeNextPlayTime()
        {
            if(mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENInteractActionConditionSwitch mValidCondition is Null");
                return 0;
            }
            return mValidCondition.mSwitchTimeBeNextPlayTime;
        }

        /// <summary>
        /// Picks the branch whose values the getters return. It does not check that the condition
        /// belongs to mConditionList, and a later call replaces the earlier choice.
        /// </summary>
        public void MakeValidAction(IXVAFENInteractActionCondition ac)
        {
            mValidCondition = ac;
        }
    }

    public class IXVAFENInteractActionPlay : IXVAFENInteractBaseAction
    {
        public override IXVAFENInteractActionType ActionType()
        {
            return IXVAFENInteractActionType.Play;
        }
    }

    public class IXVAFENInteractActionPause : IXVAFENInteractBaseAction
    {
        public override IXVAFENInteractActionType ActionType()
        {
            return IXVAFENInteractActionType.Pause;
        }
    }

    public class IXVAFENInteractActionRemove : IXVAFENInteractBaseAction
    {
        public override IXVAFENInteractActionType ActionType()
        {
            return IXVAFENInteractActionType.Remove;
        }
    }

    public class IXVAFENInteractActionAlgorithmX : IXVAFENInteractBaseAction
    {
        /// <summary>
        /// Starts as an empty list, unlike the other action and condition lists in this file, which
        /// stay null until assigned.
        /// </summary>
        public List<string> mAlgorithmExpList = new List<string>();
        public override IXVAFENInteractActionType ActionType()
        {
            return IXVAFENInteractActionType.AlgorithmX;
        }
    }

    public class IXVAFENInteractButton
    {
        public string mId;
        public string mText;
        public bool mIsDefault;
        public string backImgNormal;
        public InteractStatistics statistics;
        public string mMarkType;
        /// <summary>
        /// Uses the same show-condition type as interact blocks in the index model.
        /// </summary>
        public List<IXVAFENIndexInteractBlock.InteractBlockShowCondition> mConditionList;
        public List<IXVAFENInteractBaseAction> mActions;
    }

    /// <summary>
    /// Fields shared by the interact controls. CtrlType identifies the concrete subclass, CountDown
    /// or Player, which holds the extra data and the action list.
    /// </summary>
    public abstract class  IXVAFENProtocolBaseInteractCtrl
    {
        public string mRpage;
        public string mRseat;
        public string mBlock;
        public string mMarkType;
        public abstract IXVAFENInteractCtrlType CtrlType();
    }

    public class IXVAFENProtocolInteractCtrlCountDown : IXVAFENProtocolBaseInteractCtrl
    {
        /// <summary>
        /// In addition to the shared fields, the countdown control carries its own id and action
        /// list.
        /// </summary>
        public float mCountDownTime;
        public string mId;
        public List<IXVAFENInteractBaseAction> mActions;
        public override IXVAFENInteractCtrlType CtrlType()
        {
            return IXVAFENInteractCtrlType.CountDown;
        }
    }

    public class IXVAFENProtocolInteractCtrlPlayer : IXVAFENProtocolBaseInteractCtrl
    {
        public string playerUrl;
        public List<IXVAFENInteractBaseAction> mActions;
        public override IXVAFENInteractCtrlType CtrlType()
        {
            return IXVAFENInteractCtrlType.Player;
        }
    }
}
