/*
 * Converts deserialized protocol files into the wrapper objects that playback code queries. Each
 * public Adapt method stores the raw source on the destination first, then builds typed objects
 * from it. The index file gets one adapted play block per source play block, but only the interact
 * blocks that pass the support filters. The interact file gets its buttons first and then its
 * controls, each with actions parsed from their action names. The answer and cat-base files are
 * only attached. Failures surface through the bool result and log lines, and numeric text goes
 * through TryParse, so bad numbers become defaults rather than errors. The class keeps no state
 * between calls.
 */
using System.Collections.Generic;

namespace IVG.Protocol
{
	using ValleTra;
    using Origin;

    //协议文件的适配器中心
    public class IXVAFENProtocolAdapterCenter
    {
        public IXVAFENProtocolAdapterCenter()
        {
        }

        /// <summary>
        /// Stores the raw data, copies the optional statistics keys, then adapts buttons and
        /// controls in that order. A button failure returns false before controls are touched.
        /// </summary>
        public bool AdaptInteractFile(IXVAFENProtocolInteractFileData des, IVGProtocolInteractFileData src, string version)
        {
            if (des == null || src == null)
            {
                return false;
            }
            // Assigned before any conversion, so des holds the source even when a later step
            // returns false.
            des.mOriginInteractData = src;

            //统计数据
            if (src.statistics != null)
            {
                // Each key is looked up on its own, so any subset of rpage, rseat and block may be
                // present.
                src.statistics.TryGetValue("rpage", out des.mRpage);
                src.statistics.TryGetValue("rseat", out des.mRseat);
                src.statistics.TryGetValue("block", out des.mBlock);
            }

            bool bRet = AdaptInteractBtn(des, src, version);
            if (!bRet) return false;

            return AdaptInteractCtrl(des, src, version);
        }

        /// <summary>
        /// Play blocks are all-or-nothing: one failed play block returns false and leaves des
        /// partly filled. Interact blocks are filtered instead: a rejected block is skipped and the
        /// loop goes on.
        /// </summary>
        public bool AdaptIndexFile(IXVAFENProtocolIndexFileData des, IVGIndexFileData src)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexFile() Fatal Error des==null || src==null");
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexFile() Start");
            des.mOriginIndexFileData = src;
            foreach (IndexPlayBlock iter in src.playBlockList)
            {
                IXVAFENIndexPlayBlock newBlock = new IXVAFENIndexPlayBlock();
                // AdaptIndexPlayBlock uses the protocol version only in its log line.
                bool bRet = AdaptIndexPlayBlock(newBlock, iter, src.@base.protocolVersion);
                if (!bRet) return false;
                // The list is created lazily, so mPlayBlock stays null when the source has no play
                // blocks.
                if (des.mPlayBlock == null) des.mPlayBlock = new List<IXVAFENIndexPlayBlock>();
                des.mPlayBlock.Add(newBlock);

            }
            foreach (IndexInteractBlock iter in src.interactBlockList)
            {
                IXVAFENIndexInteractBlock newBlock = new IXVAFENIndexInteractBlock();
                bool bRet = AdaptIndexInteractBlock(newBlock, iter, src.@base.protocolVersion);
                if (!bRet) continue;//VR不支持的资源,不进行展示
                if (des.mInteractBlock == null) des.mInteractBlock = new List<IXVAFENIndexInteractBlock>();
                des.mInteractBlock.Add(newBlock);
            }
            return true;
        }

        /// <summary>
        /// Only attaches the raw answer data. No conversion happens here.
        /// </summary>
        public bool AdaptAnswerFile(IXVAFENProtocolAnswerSheetFileData des, IVRAnswerFileData src)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptAnswerFile() Fatal Error des==null || src==null");
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptAnswerFile() Start");
            des.mOriginAnswerFileData = src;
            return true;
        }

        /// <summary>
        /// Only attaches the raw cat-base data, which the wrapper then reads directly.
        /// </summary>
        public bool AdaptCatBaseFile(IXVAFENProtocolCatBaseFileData des, IVRCatBaseFileData src)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptCatBaseFile() Fatal Error des==null || src==null");
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptCatBaseFile() Start");
            des.mOriginCatBaseFileData = src;
            return true;
        }

        /// <summary>
        /// Copies the id and file name, then rebuilds mActions from the single endAction. Existing
        /// actions are cleared first, so reusing des does not stack entries. Returns true whenever
        /// both arguments are non-null, because unknown or missing end actions only log.
        /// </summary>
        public bool AdaptIndexPlayBlock(IXVAFENIndexPlayBlock des, IndexPlayBlock src, string version)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexPlayBlock() Fatal Error des==null || src==null");
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexPlayBlock() Start Id=" + src.blockid + ",Version=" + version);
            des.mBlockId = src.blockid;
            des.mFileName = src.filename;
            if (des.mActions == null) des.mActions = new List<IXVAFENPlayBlockBaseAction>();
            des.mActions.Clear();
            if (src.endAction != null && !string.IsNullOrEmpty(src.endAction.actionName))
            {
                string actionName = src.endAction.actionName;
                IXVAFENPlayBlockBaseAction action = null;
                // For SWITCHVIDEO, nextPlayTime is parsed as a float, and unparsable or missing
                // text leaves 0. For example "12.5" gives 12.5 and "abc" gives 0.
                if (actionName.Equals("SWITCHVIDEO"))
                {
                    string playBlockId = src.endAction.nextPlayBlockid;
                    string nextPlayTime = src.endAction.nextPlayTime;
                    IXVAFENPlayBlockActionSwitchVideo switchVideoAction = new IXVAFENPlayBlockActionSwitchVideo();
                    float time = 0;
                    float.TryParse(nextPlayTime, out time);
                    switchVideoAction.mNextPlayTime = time;
                    switchVideoAction.mNextPlayBlockId = playBlockId;
                    action = switchVideoAction;
                }
                else if (actionName.Equals("CONDITIONSWITCH"))
                {
                    IXVAFENPlayBlockActionConditionSwitchVideo conditionAction = new IXVAFENPlayBlockActionConditionSwitchVideo();
                    // An empty condition list is logged, but the action is still added without
                    // converted conditions.
                    if (src.endAction.switchConditionList == null || src.endAction.switchConditionList.Count == 0)
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexPlayBlock() condition list is null or count is zero");
                    }
                    else if (conditionAction.mConditionList == null)
                    {
                        conditionAction.mConditionList = new List<IXVAFENPlayBlockSwitchCondition>();
                        foreach (IndexBlockPlayEndActionCondition conditionIter in src.endAction.switchConditionList)
                        {
                            IXVAFENPlayBlockSwitchCondition desCondition = new IXVAFENPlayBlockSwitchCondition();
                            desCondition.express = conditionIter.express;
                            desCondition.expressPara = conditionIter.expressPara;
                            desCondition.expressType = conditionIter.expressType;
                            desCondition.nextPlayBlockid = conditionIter.nextPlayBlockid;
                            float time = 0f;
                            // A bad nextPlayTime is logged, and the condition is still added with
                            // time 0.
                            bool bRet = float.TryParse(conditionIter.nextPlayTime, out time);
                            if (!bRet) DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexPlayBlock() parse condition nextplayTime Error=" + conditionIter.nextPlayTime);
                            desCondition.nextPlayTime = time;
                            conditionAction.mConditionList.Add(desCondition);
                        }
                    }
                    action = conditionAction;
                }
                else
                {
                    // An unknown name adds no action, so the block ends with an empty mActions
                    // list.
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexPlayBlock() PlayBlockId=" + src.blockid + ",UnSupport endAction=" + actionName);
                }
                
                //没有识别出来的Action,直接跳过
                if (action != null) des.mActions.Add(action);
            }
            else
            {
                // A missing end action is not an error: the block is kept with no actions and true
                // is returned.
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexPlayBlock() Warning!!! PlayBlockId=" + src.blockid + ",Has No EndAction");
            }

            return true;
        }


        /// <summary>
        /// Picks the style id used by the support check. UIInfo wins over luaInfo, and empty is
        /// returned when both are missing or src is null.
        /// </summary>
        private string GetUIStyle(IndexInteractBlock src)
        {
            string UIStyle = string.Empty;
            if (src == null)
            {
                UIStyle = string.Empty;
            }else if(src.UIInfo != null)
            {
                // UIid or luaid can itself be null. A null id is returned as empty, so
                // CheckIfSupportUIStyle can call Equals on it safely.
                UIStyle = src.UIInfo.UIid ?? string.Empty;
            }
            else if(src.luaInfo != null)
            {
                UIStyle = src.luaInfo.luaid ?? string.Empty;
            }
            return UIStyle;
        }

        /// <summary>
        /// A whitelist of supported styles, matched exactly and case-sensitively. Each family
        /// exists as both a UI id and a lua id: "UI0005" and "lua005" both pass, while "UI0006" or
        /// an empty style fails.
        /// </summary>
        private bool CheckIfSupportUIStyle(IndexInteractBlock src)
        {
            if (src == null)
            {
                return false;
            }
            string UIStyle = GetUIStyle(src);
            if (UIStyle.Equals("UI0005") || UIStyle.Equals("lua005"))/*普通暂停交互,可有按钮,可无按钮*/
            {
                return true;
            }
            else if (UIStyle.Equals("UI0001") || UIStyle.Equals("UI0002") || UIStyle.Equals("UI0003") || UIStyle.Equals("UI0004")
                || UIStyle.Equals("lua001") || UIStyle.Equals("lua002") || UIStyle.Equals("lua003") || UIStyle.Equals("lua004")/*趣玩交互*/
                || UIStyle.Equals("UI0013") || UIStyle.Equals("UI0014")|| UIStyle.Equals("lua013") || UIStyle.Equals("lua014"))/*传送门*/
            {
                return true;
            }else if(UIStyle.Equals("UI0010") || UIStyle.Equals("lua010"))/*猫猫播放场景*/
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns false, so that AdaptIndexFile skips the block, when the sub type is not Normal,
        /// when isSideBranch is "1", or when the UI style is not whitelisted. Otherwise it copies
        /// timing, control, condition and preload data and returns true.
        /// </summary>
        public bool AdaptIndexInteractBlock(IXVAFENIndexInteractBlock des, IndexInteractBlock src, string version)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexInteractBlock() Fatal Error des==null || src==null");
                return false;
            }
            // The sub type is checked first, so for example "BAIKE" stops here before the
            // side-branch and style checks.
            IXVAFENInteractSubType subType = GetInteractSubType(src.interactSubType);
            if (subType != IXVAFENInteractSubType.Normal)
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexInteractBlock() Warning!!! subtype=" + subType + " Unsupported Ignore,InteractId=" + src.blockid);
                return false;
            }
            // Only exactly "1" marks a side branch. Null, empty or any other text passes.
            if (!string.IsNullOrEmpty(src.isSideBranch) && src.isSideBranch.Equals("1"))
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexInteractBlock() Warning!!!  VR Not Support [isSideBranch] Ignore,InteractId=" + src.blockid);
                return false;
            }
            if (!CheckIfSupportUIStyle(src))
            {
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexInteractBlock() Warning!!! Unsupported Ignore,UIStyle:" + GetUIStyle(src) + ",blockid=" + src.blockid + ",inplayblockid=" + src.inPlayBlockid);
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexInteractBlock() Start Id=" + src.blockid + ",Version=" + version + ",Subtype=" + subType);
            des.mBlockId = src.blockid;
            des.inPlayBlockId = src.inPlayBlockid;

            float fTime = 0;
            // Unparsable or missing startTime and duration text becomes 0.
            float.TryParse(src.startTime, out fTime);
            des.mStartTime = fTime;
            fTime = 0;
            float.TryParse(src.duration, out fTime);
            des.mDuration = fTime;
            des.mDes = src.des;
            // Only a non-empty value other than "0" turns relaxed control on. For example "1"
            // gives true, while null, empty or "0" gives false.
            if (string.IsNullOrEmpty(src.isRelaxControl) || src.isRelaxControl.Equals("0"))
            {
                des.isRelaxControl = false;
            }
            else
            {
                des.isRelaxControl = true;
            }

            // Playback continues unless state holds playState exactly "pause". A missing state map
            // or a missing key also means continue.
            if (src.state != null && src.state.ContainsKey("playState"))
            {
                if (src.state["playState"].Equals("pause"))
                {
                    des.mContinuePlay = false;
                }
                else
                {
                    des.mContinuePlay = true;
                }
            }
            else
            {
                des.mContinuePlay = true;
            }

            // This is always Normal here, because blocks with other sub types returned earlier.
            des.mSubType = GetInteractSubType(src.interactSubType);
            if(src.showConditionList != null)
            {
                // Show conditions are copied field by field, and the list stays null when the
                // source has none.
                foreach(IndexShowConditionList iter in src.showConditionList)
                {
                    IXVAFENIndexInteractBlock.InteractBlockShowCondition condition = new IXVAFENIndexInteractBlock.InteractBlockShowCondition();
                    condition.express = iter.express;
                    condition.expressPara = iter.expressPara;
                    condition.expressType = iter.expressType;
                    if (des.mConditionList == null) des.mConditionList = new List<IXVAFENIndexInteractBlock.InteractBlockShowCondition>();
                    des.mConditionList.Add(condition);
                }
            }

            // Uses the same precedence as GetUIStyle: UIInfo comes before luaInfo.
            if(src.UIInfo != null)
            {
                des.UIId = src.UIInfo.UIid;
            }
            else if(src.luaInfo != null)
            {
                des.UIId = src.luaInfo.luaid;
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptIndexInteractBlock UnSupport UIId is Null");
                des.UIId = string.Empty;
            }


            //适配预加载资源列表
            if(src.preLoadList != null)
            {
                // Each preload entry keeps its play block id, and an unparsable preLoadTime
                // becomes 0. The list is created only when at least one entry exists.
                foreach(IndexPreloadList iter in src.preLoadList)
                {
                    IXVAFENIndexInteractBlock.PreLoadPlayBlockData data = new IXVAFENIndexInteractBlock.PreLoadPlayBlockData();
                    data.mPlayBlockId = iter.playerBlockid;
                    fTime = 0;
                    float.TryParse(iter.preLoadTime, out fTime);
                    data.mPreLoadTime = fTime;
                    if (des.mPreloadPlayBlockList == null) des.mPreloadPlayBlockList = new List<IXVAFENIndexInteractBlock.PreLoadPlayBlockData>();
                    des.mPreloadPlayBlockList.Add(data);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps sub type text exactly and case-sensitively. Null, empty and any unknown text all
        /// map to Normal, so for example "baike" in lower case is treated as Normal and passes the
        /// sub type check.
        /// </summary>
        private IXVAFENInteractSubType GetInteractSubType(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return IXVAFENInteractSubType.Normal;
            }
            if (str.Equals("BAIKE"))
            {
                return IXVAFENInteractSubType.BAIKE;
            }
            else if (str.Equals("PERSPECTIVES"))
            {
                return IXVAFENInteractSubType.PERSPECTIVES;
            }
            else if (str.Equals("BROADCASTAD"))
            {
                return IXVAFENInteractSubType.BROADCASTAD;
            }
            else if (str.Equals("APPDOWNLOAD"))
            {
                return IXVAFENInteractSubType.APPDOWNLOAD;
            }
            else if (str.Equals("INSERTACT"))
            {
                return IXVAFENInteractSubType.INSERTACT;
            }
            else if (str.Equals("VIDEORECOMMEND"))
            {
                return IXVAFENInteractSubType.VIDEORECOMMEND;
            }
            else if (str.Equals("PERSPECTIVES_DUAL"))
            {
                return IXVAFENInteractSubType.PERSPECTIVES_DUAL;
            }
            return IXVAFENInteractSubType.Normal;
        }


        /// <summary>
        /// Builds one typed control for each source control whose type is COUNTDOWN or PLAYER.
        /// Other types only log and are dropped, and true is returned after the loop whatever was
        /// skipped.
        /// </summary>
        public bool AdaptInteractCtrl(IXVAFENProtocolInteractFileData des, IVGProtocolInteractFileData src, string version)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptInteractCtrl() Fatal Error des==null || src==null version=" + version);
                return false;
            }
            // src.ctrls is iterated directly, so the source must provide a controls array.
            foreach (InteractCtrl iter in src.ctrls)
            {
                // controlType is compared exactly and case-sensitively.
                if (iter.controlType.Equals("COUNTDOWN"))
                {
                    IXVAFENProtocolInteractCtrlCountDown newCtrl = new IXVAFENProtocolInteractCtrlCountDown();
                    float fTime = 0;
                    // The countdown length comes from the totalTime text, and unparsable text
                    // gives 0.
                    float.TryParse(iter.totalTime, out fTime);
                    newCtrl.mCountDownTime = fTime;
                    newCtrl.mId = iter.id;
                    // Actions are passed by ref because the helper creates the list when the
                    // control has none yet.
                    AdaptInteractAction(iter.actionList, ref newCtrl.mActions);
                    if (des.mCtrls == null) des.mCtrls = new List<IXVAFENProtocolBaseInteractCtrl>();
                    newCtrl.mMarkType = iter.markType;
                    Parsestatistic(iter, newCtrl);
                    des.mCtrls.Add(newCtrl);
                }
                else if (iter.controlType.Equals("PLAYER"))
                {
                    IXVAFENProtocolInteractCtrlPlayer newCtrl = new IXVAFENProtocolInteractCtrlPlayer();
                    AdaptInteractAction(iter.actionList, ref newCtrl.mActions);
                    // playerUrl is preferred, and playUrl is the fallback when playerUrl is null
                    // or empty.
                    newCtrl.playerUrl = string.IsNullOrEmpty(iter.playerUrl) ? iter.playUrl : iter.playerUrl;
                    if (des.mCtrls == null) des.mCtrls = new List<IXVAFENProtocolBaseInteractCtrl>();
                    newCtrl.mMarkType = iter.markType;
                    Parsestatistic(iter, newCtrl);
                    des.mCtrls.Add(newCtrl);
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptInteractCtrl() ctrlName=" + iter.controlType + " UnSupport Adapter version=" + version);
                }
            }
            return true;
        }


        /// <summary>
        /// Copies the three statistics keys of one control onto its adapted form. Does nothing if
        /// either argument is null or the map is absent.
        /// </summary>
        private void Parsestatistic(InteractCtrl ctrl, IXVAFENProtocolBaseInteractCtrl outputurl)
        {
            if (ctrl == null || outputurl == null) return;
            if (ctrl.statistics != null)
            {
                ctrl.statistics.TryGetValue("rpage", out outputurl.mRpage);
                ctrl.statistics.TryGetValue("rseat", out outputurl.mRseat);
                ctrl.statistics.TryGetValue("block", out outputurl.mBlock);
            }
        }
        /// <summary>
        /// Appends one typed action per recognised name to des, in source order, and creates the
        /// list on first use. Empty or unknown names are logged and skipped. Always returns
        /// AdapterRet.None, and the callers here do not read the result.
        /// </summary>
        private AdapterRet AdaptInteractAction(InteractAction[] actionList, ref List<IXVAFENInteractBaseAction> des)
        {
            //没有Action没有关系,可以不响应点击事件
            if (actionList == null) return AdapterRet.None;

            foreach (InteractAction actionIter in actionList)
            {
                IXVAFENInteractBaseAction newAction = null;
                if (!string.IsNullOrEmpty(actionIter.actionName))
                {
                    // SWITCHVIDEO reads its target block and its times from actionPara, which must
                    // be present.
                    if (actionIter.actionName.Equals("SWITCHVIDEO"))
                    {
                        IXVAFENInteractActionSwitchVideo aa = new IXVAFENInteractActionSwitchVideo();
                        newAction = aa;
                        aa.mNextPlayBlockId = actionIter.actionPara.nextPlayBlockid;
                        float tempTime = 0;
                        float.TryParse(actionIter.actionPara.nextPlayTime, out tempTime);
                        aa.mNextPlayTime = tempTime;
                        // -1 is the default for insertToTime and switchOffset, so "not given"
                        // stays distinct from 0. The default is restored when the text fails to
                        // parse, including null.
                        tempTime = -1;
                        if (!float.TryParse(actionIter.actionPara.insertToTime, out tempTime)) tempTime = -1;
                        aa.mInsertToTime = tempTime;
                        int intTime = 0;
                        // Parsed as an integer, so text like "2.5" fails and gives 0.
                        int.TryParse(actionIter.actionPara.switchTimeBeNextPlayTime, out intTime);
                        aa.mSwitchTimeBeNextPlayTime = intTime;
                        tempTime = -1;
                        if (!float.TryParse(actionIter.actionPara.switchOffset, out tempTime)) tempTime = -1;
                        aa.mSwitchOffSet = tempTime;
                    }
                    else if (actionIter.actionName.Equals("CONDITIONSWITCH"))
                    {
                        IXVAFENInteractActionConditionSwitch newActionCond = new IXVAFENInteractActionConditionSwitch();
                        newAction = newActionCond;
                        // A CONDITIONSWITCH without conditions is logged, but the action is still
                        // added.
                        if (actionIter.actionPara.switchConditionList != null)
                        {
                            foreach (InteractBtnActionCondition iter in actionIter.actionPara.switchConditionList)
                            {
                                IXVAFENInteractActionCondition actionCond = new IXVAFENInteractActionCondition();
                                actionCond.mExpression = iter.express;
                                actionCond.mExpressPara = iter.expressPara;
                                actionCond.mExpressType = iter.expressType;
                                // Uses the same -1 defaults as SWITCHVIDEO for insertToTime and
                                // switchOffset, while nextPlayTime defaults to 0.
                                float fTime = -1;
                                if (!float.TryParse(iter.insertToTime, out fTime)) fTime = -1;
                                actionCond.mInsertToTime = fTime;
                                fTime = -1;
                                if (!float.TryParse(iter.switchOffset, out fTime)) fTime = -1;
                                actionCond.mSwitchOffSet = fTime;
                                fTime = 0;
                                float.TryParse(iter.nextPlayTime, out fTime);
                                actionCond.mNextPlayTime = fTime;
                                actionCond.mNextPlayBlockid = iter.nextPlayBlockid;
                                int intTime = 0;
                                int.TryParse(iter.switchTimeBeNextPlayTime, out intTime);
                                actionCond.mSwitchTimeBeNextPlayTime = intTime;
                                if (newActionCond.mConditionList == null) newActionCond.mConditionList = new List<IXVAFENInteractActionCondition>();
                                newActionCond.mConditionList.Add(actionCond);
                            }
                        }
                        else
                        {
                            DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptInteractAction Condition is Null");
                        }
                        
                    }
                    else if (actionIter.actionName.Equals("PLAY"))
                    {
                        // PLAY, PAUSE and REMOVE carry no parameters. Only the action type
                        // matters.
                        IXVAFENInteractActionPlay aa = new IXVAFENInteractActionPlay();
                        newAction = aa;
                    }
                    else if (actionIter.actionName.Equals("PAUSE"))
                    {
                        IXVAFENInteractActionPause aa = new IXVAFENInteractActionPause();
                        newAction = aa;
                    }
                    else if (actionIter.actionName.Equals("REMOVE"))
                    {
                        IXVAFENInteractActionRemove aa = new IXVAFENInteractActionRemove();
                        newAction = aa;
                    }
                    else if (actionIter.actionName.Equals("ALGORITHM"))
                    {
                        IXVAFENInteractActionAlgorithmX aa = new IXVAFENInteractActionAlgorithmX();
                        // Copies the algorithm expressions from actionPara into the action's own
                        // list.
                        aa.mAlgorithmExpList.AddRange(actionIter.actionPara.algorithmList);
                        newAction = aa;
                    }
                }

                // Reached for empty names and for names not matched above.
                if (newAction == null)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptInteractAction() UnSupport Btn ActionName=" + actionIter.actionName);
                    continue;
                }
                //Btn action改为list,list为空时,会直接忽视掉;
                if (des == null) des = new List<IXVAFENInteractBaseAction>();
                des.Add(newAction);
            }
            return AdapterRet.None;
        }

        /// <summary>
        /// Builds one button per source button, in order. Actions use the same converter as
        /// controls, and show conditions reuse the interact block's condition type.
        /// </summary>
        public bool AdaptInteractBtn(IXVAFENProtocolInteractFileData des, IVGProtocolInteractFileData src, string version)
        {
            if (des == null || src == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptInteractBtn() Fatal Error des==null || src==null");
                return false;
            }
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDataAdapter, "AdaptInteractBtn() Start Id=" + src.@base.interactid + ",Version=" + version);
            // src.btns is iterated directly, so the source must provide a buttons array. An empty
            // array leaves mButtons null.
            foreach (InteractBtn iter in src.btns)
            {
                IXVAFENInteractButton newBtn = new IXVAFENInteractButton();
                newBtn.mId = iter.id;
                newBtn.mText = iter.text;
                newBtn.mMarkType = iter.markType;
                // Only exactly "true" marks the default selection. Empty or any other text means not
                // default.
                newBtn.mIsDefault = !string.IsNullOrEmpty(iter.isDefaultSelect) && iter.isDefaultSelect.Equals("true");
                newBtn.backImgNormal = iter.backImgNormal;

                // The whole statistics map is kept here, unlike controls, which take only rpage,
                // rseat and block.
                newBtn.statistics = iter.statistics;

                AdaptInteractAction(iter.actionList, ref newBtn.mActions);

                //适配按钮的显示条件
                if (iter.showConditionList != null)
                {
                    foreach (IndexShowConditionList conditionIter in iter.showConditionList)
                    {
                        IXVAFENIndexInteractBlock.InteractBlockShowCondition condition = new IXVAFENIndexInteractBlock.InteractBlockShowCondition();
                        condition.express = conditionIter.express;
                        condition.expressPara = conditionIter.expressPara;
                        condition.expressType = conditionIter.expressType;
                        if (newBtn.mConditionList == null) newBtn.mConditionList = new List<IXVAFENIndexInteractBlock.InteractBlockShowCondition>();
                        newBtn.mConditionList.Add(condition);
                    }
                }
                if (des.mButtons == null) des.mButtons = new List<IXVAFENInteractButton>();
                des.mButtons.Add(newBtn);
            }
            return true;
        }

    }
}
