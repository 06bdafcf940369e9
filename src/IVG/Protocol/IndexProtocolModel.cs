/*
 * Holds the index data for an interactive video: interact blocks, which carry a timing window,
 * display conditions and a preload list, and play blocks, which name a file and list the actions
 * to run. Play-block actions share an abstract base whose ActionType tells callers which concrete
 * class to cast to. Both switch-video actions expose NextPlayTime and NextPlayBlockId through the
 * same interface. A caller can therefore read the destination without knowing whether it is a
 * fixed target or a condition chosen earlier with MakeValidCondition.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace IVG.Protocol
{
    public class IXVAFENIndexInteractBlock
    {
        public class PreLoadPlayBlockData
        {
            public string mPlayBlockId;
            public float mPreLoadTime;
        }

        public class InteractBlockShowCondition
        {
            public string expressType;
            public string express;
            public string expressPara;
        }

        public string mBlockId;
        public string inPlayBlockId; // 该交互视频片段需要播放的播放段
        public float mStartTime;
        public float mDuration;
        public string mDes;
        public string UIId = null;
        public List<InteractBlockShowCondition> mConditionList;
        public List<PreLoadPlayBlockData> mPreloadPlayBlockList;
        public bool isRelaxControl;
        /// <summary>
        /// Defaults to true, while UIId defaults to null. Both lists stay null until assigned, so
        /// readers must check them before iterating.
        /// </summary>
        public bool mContinuePlay = true;
        public IXVAFENInteractSubType mSubType;
    }

    public class IXVAFENIndexPlayBlock
    {
        public string mBlockId;
        public string mFileName;
        public List<IXVAFENPlayBlockBaseAction> mActions;
    }

    public abstract class IXVAFENPlayBlockBaseAction
    {
        public abstract IXVAFENPlayBlockActionType ActionType();
    }

    public class IXVAFENPlayBlockActionSwitchVideo : IXVAFENPlayBlockBaseAction, VELVIVIKPlayBlockSwitchVideoAction
    {
        public float mNextPlayTime;
        public string mNextPlayBlockId;

        public override IXVAFENPlayBlockActionType ActionType()
        {
            return IXVAFENPlayBlockActionType.SwitchVideo;
        }
        public float NextPlayTime()
        {
            return mNextPlayTime;
        }
        public string NextPlayBlockId()
        {
            return mNextPlayBlockId;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("PlayBlock_SwitchVideo:nextPlayBlockId={0},nextPlayTime={1}", this.mNextPlayBlockId, this.mNextPlayTime);
            return sb.ToString();
        }
    }

    public class IXVAFENPlayBlockActionConditionSwitchVideo : IXVAFENPlayBlockBaseAction, VELVIVIKPlayBlockSwitchVideoAction
    {
        public List<IXVAFENPlayBlockSwitchCondition> mConditionList;
        /// <summary>
        /// Stays null until MakeValidCondition is called, and both getters below read through it.
        /// </summary>
        private IXVAFENPlayBlockSwitchCondition mValidCondition;
        public override IXVAFENPlayBlockActionType ActionType()
        {
            return IXVAFENPlayBlockActionType.ConditionSwitchVideo;
        }
        /// <summary>
        /// Stores the branch the caller picked. mConditionList is not consulted, so any condition
        /// object is accepted, and a later call replaces the earlier choice.
        /// </summary>
        public void MakeValidCondition(IXVAFENPlayBlockSwitchCondition sc)
        {
            mValidCondition = sc;
        }

        public float NextPlayTime()
        {
            // Without a chosen condition this logs an error and falls back to time 0.
            // NextPlayBlockId below falls back to an empty string in the same way.
            if(this.mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENPlayBlockActionConditionSwitchVideo mValidCondition is null");
                return 0.0f;
            } 
            else
            {
                return mValidCondition.nextPlayTime;
            }
        }

        public string NextPlayBlockId()
        {
            if(this.mValidCondition == null)
            {
                ValleTra.DordatorLog.LogError(ValleTra.YKDebugLogPrefix.s_ivgDebug, "IXVAFENPlayBlockActionConditionSwitchVideo mValidCondition is null");
                return string.Empty;
            } else
            {
                return mValidCondition.nextPlayBlockid;
            }
        }
    }
}
