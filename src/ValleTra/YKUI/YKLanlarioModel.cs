/*
 * Collects live chat room events for the Lanlario screen and turns them into queues that display
 * code polls. A single shared instance registers in Init for connection status reports and for the
 * live chat message callback. MsgCallback then formats each incoming message, appending chat lines
 * to one list and enter notices to a second, and hands star, lighten and gift handling to actions
 * registered with the game object service. Gifts are merged per user and gift name within a two
 * second window before they are enqueued, and readers drain the lists and the gift queue under
 * locks. A PlayerPrefs flag records whether the screen has been shown before.
 */
using System.Collections.Generic;
using ValleTra.YKUI;
using UnityEngine;
using ValleTra.LiveChatDefs;

namespace ValleTra.YKUI
{
    public class YKLanlarioModel
    {
        /// <summary>
        /// Backing field for Instance, created on first access and reused after that.
        /// </summary>
        private static YKLanlarioModel yKLanlarioModel;

        /// <summary>
        /// Fetched once when the instance is built, so Init, RegisterMsgCb and the connection
        /// handler all act on this service object; UnregisterMsgCb fetches the service from the
        /// manager again instead.
        /// </summary>
        private LiveChatService mLiveChatService = VRServiceManager.GetLiveChatService();
        /// <summary>
        /// Chat lines waiting for display, oldest at index 0; every access except the clears in
        /// LiveChatConnectStatusCallback takes mBarrageListLock.
        /// </summary>
        private List<BarrageMsg> mQiuxiuBarrageList = new List<BarrageMsg>();
        /// <summary>
        /// Enter notices waiting for display, guarded by mQiuxiuComeBarrageListLock in the same
        /// way.
        /// </summary>
        private List<BarrageMsg> mQiuxiuComeBarrageList = new List<BarrageMsg>();
        /// <summary>
        /// Last status seen; it starts at the enum's default value, so a first report equal to that
        /// value is treated as a repeat and ignored.
        /// </summary>
        private LiveChatConnectStatusType mConnectStatus;
        private object mBarrageListLock = new object();
        private object mQiuxiuComeBarrageListLock = new object();
        /// <summary>
        /// Seconds allowed between two gifts of the same name from the same user for the later one
        /// to count as continuing the earlier run, compared against differences of Time.time.
        /// </summary>
        private const float TIMEDELTA = 2f;
        /// <summary>
        /// Last time stamp and running count for each user and gift name pair, read and updated by
        /// ProcessMessageData under lockObject.
        /// </summary>
        private Dictionary<GiftMessageKey, GiftMessageValue> _GiftMessageTable = new Dictionary<GiftMessageKey, GiftMessageValue>();
        /// <summary>
        /// Processed gifts waiting for display; it shares lockObject with the table so Clear
        /// empties both together.
        /// </summary>
        private Queue<GiftMessageData> _GiftMessageQueue = new Queue<GiftMessageData>();
        private object lockObject = new object();
        /// <summary>
        /// PlayerPrefs key for the first-view flag: missing or 1 means not yet seen, 0 means seen.
        /// </summary>
        private const string KEY_LANLARIO_FIRST = "qx_is_first";

        public YKLanlarioModel() { }

        /// <summary>
        /// The same object is returned on every access once the first call has created it.
        /// </summary>
        public static YKLanlarioModel Instance
        {
            get
            {
                if(yKLanlarioModel == null)
                {
                    yKLanlarioModel = new YKLanlarioModel();
                }
                return yKLanlarioModel;
            }
        }

        /// <summary>
        /// Call before messages are expected: registers the status receiver with the message
        /// service and points the QuXiuMsgCallback slot of the live chat service at MsgCallback.
        /// </summary>
        public void Init()
        {
            VRServiceManager.GetMessageService().RegisterMessageReceiver("MessageKeyRoomConnectCallback", LiveChatConnectStatusCallback);

            mLiveChatService.SetCallback(MsgCallback, LiveChatMsgCallbackType.QuXiuMsgCallback);
        }

        /// <summary>
        /// call this when display lanlario in other screen
        /// </summary>
        public void RegisterMsgCb()
        {
            mLiveChatService.SetCallback(MsgCallback, LiveChatMsgCallbackType.QuXiuMsgCallback);
        }

        /// <summary>
        /// Empties the callback slot so messages stop reaching MsgCallback until RegisterMsgCb or
        /// Init sets it again; queued lines are kept.
        /// </summary>
        public void UnregisterMsgCb()
        {
            VRServiceManager.GetLiveChatService().SetCallback(null, LiveChatMsgCallbackType.QuXiuMsgCallback);
        }
        

        /// <summary>
        /// Receives the new status boxed as object from the message service and unboxes it with a
        /// direct cast.
        /// </summary>
        private void LiveChatConnectStatusCallback(object obj)
        {
            LiveChatConnectStatusType connectStatus = (LiveChatConnectStatusType)obj;
            DordatorLog.LogDebug("UNITY", "LanlarioInteractiveScreenModel.LiveChatMsgReceiveCallback:connectStatus="+ connectStatus);
            // Repeated reports of an unchanged status do nothing, so the reconnect notice is added
            // once per change.
            if (mConnectStatus == connectStatus)
            {
                return;
            }
            mConnectStatus = connectStatus;
            // Every status except Connected, Disconnected and UserLoginConnected counts as a lost
            // connection: pending chat and enter lines are dropped and a reconnect notice replaces
            // them.
            if (connectStatus != LiveChatConnectStatusType.Connected && connectStatus != LiveChatConnectStatusType.Disconnected && connectStatus != LiveChatConnectStatusType.UserLoginConnected)
            {
                mQiuxiuBarrageList.Clear();
                mQiuxiuComeBarrageList.Clear();
                BarrageMsg tmpmsg = new BarrageMsg
                {
                    barrageMessage = "聊天室连接断开 正在重连...",
                    charm_level = string.Empty
                };
                // addMsg inserts at index 0, so the notice is the next line GetNextMsg returns.
                addMsg(tmpmsg);
            }
        }

        /// <summary>
        /// Feeds a fixed set of sample messages to MsgCallback, one per timer tick, so the screen
        /// can be exercised without a live room.
        /// </summary>
        private void TestForQixuChatSDK()
        {
            var testMsgs = new List<LiveChatReceievedMessage>();
            LiveChatReceievedMessage testMsg1 = new LiveChatReceievedMessage();
            testMsg1.op_userInfo.userid = 1316281860;
            testMsg1.op_userInfo.nickName = "你好你好您好你好你好你好你好你好";
            testMsg1.op_userInfo.charm_level = "162";
            testMsg1.op_userInfo.badge_level = "59";
            testMsg1.op_userInfo.guard_level = "0";
            testMsg1.op_info.content = "[流泪]谢谢[流泪]谢谢[流泪]谢谢[流泪]谢谢asdfaaaaaaaaaaaaa系诶系诶啦啦啦啦啦啦啦啦啦啦啦";
            testMsg1.msgType = LiveChatMessageType.MSG_CHAT;


            LiveChatReceievedMessage testMsg2 = new LiveChatReceievedMessage();
            testMsg2.op_userInfo.userid = 1316987860;
            testMsg2.op_userInfo.nickName = "Dawn";
            testMsg2.op_userInfo.charm_level = "7";
            testMsg2.op_userInfo.guard_level = "1";
            testMsg2.op_info.content = "好喜欢好喜欢";
            testMsg2.msgType = LiveChatMessageType.MSG_CHAT;

            LiveChatReceievedMessage testMsg3 = new LiveChatReceievedMessage();
            testMsg3.op_userInfo.userid = 1316280866;
            testMsg3.op_userInfo.nickName = "墨兰墨兰墨兰墨兰墨兰墨兰墨兰墨兰";
            testMsg3.op_userInfo.charm_level = "0";
            testMsg3.op_userInfo.badge_level = "0";
            testMsg3.op_userInfo.guard_level = "0";
            testMsg3.op_info.content = "人间哪得几回闻";
            testMsg3.msgType = LiveChatMessageType.MSG_CHAT;

            LiveChatReceievedMessage testMsg4 = new LiveChatReceievedMessage();
            testMsg4.op_userInfo.userid = 1185543843;
            testMsg4.op_userInfo.nickName = "IQiqii";
            testMsg4.op_userInfo.charm_level = "3";
            testMsg4.op_userInfo.badge_level = "3";
            testMsg4.op_userInfo.guard_level = "0";
            testMsg4.msgType = LiveChatMessageType.MSG_LIGHTEN;

            LiveChatReceievedMessage testMsg5 = new LiveChatReceievedMessage();
            testMsg5.op_userInfo.userid = 2587744532;
            testMsg5.op_userInfo.nickName = "社会我老三";
            testMsg5.op_userInfo.charm_level = "32";
            testMsg5.op_userInfo.badge_level = "32";
            testMsg5.op_userInfo.guard_level = "0";
            testMsg5.op_info.content = "小黄人";
            testMsg5.op_info.num = 1;
            testMsg5.op_info.pic = "http://pics.example/fix/sc/wp_lw_n_guzhang_50x50.png";
            testMsg5.msgType = LiveChatMessageType.MSG_GIFT;


            LiveChatReceievedMessage testMsg6 = new LiveChatReceievedMessage();
            testMsg5.op_userInfo.userid = 2587744532;
            testMsg5.op_userInfo.nickName = "社会我老三";
            testMsg5.op_userInfo.charm_level = "32";
            testMsg5.op_userInfo.badge_level = "32";
            testMsg5.op_userInfo.guard_level = "0";
            testMsg5.op_info.content = "小黄人";
            testMsg5.op_info.num = 1;
            testMsg5.op_info.pic = "http://pics.example/fix/sc/wp_lw_n_guzhang_50x50.png";
            testMsg5.msgType = LiveChatMessageType.MSG_GIFT;


            LiveChatReceievedMessage testMsg7 = new LiveChatReceievedMessage();
            testMsg7.op_userInfo.userid = 1546896978;
            testMsg7.op_userInfo.nickName = "开心还是不开心开开心心信心啦啦啦啦啦";
            testMsg7.op_userInfo.charm_level = "19";
            testMsg7.op_userInfo.badge_level = "7";
            testMsg7.op_userInfo.guard_level = "3";
            testMsg7.msgType = LiveChatMessageType.MSG_ENTER;


            LiveChatReceievedMessage testMsg8 = new LiveChatReceievedMessage();
            testMsg8.op_userInfo.userid = 1546896971;
            testMsg8.op_userInfo.nickName = "蓝精灵";
            testMsg8.op_userInfo.charm_level = "9";
            testMsg8.op_userInfo.badge_level = "7";
            testMsg8.op_userInfo.guard_level = "1";
            testMsg8.msgType = LiveChatMessageType.MSG_ENTER;


            LiveChatReceievedMessage testMsg9 = new LiveChatReceievedMessage();
            testMsg9.op_userInfo.userid = 1546896918;
            testMsg9.op_userInfo.nickName = "怎么这么不走心";
            testMsg9.op_userInfo.charm_level = "39";
            testMsg9.op_userInfo.badge_level = "5";
            testMsg9.op_userInfo.guard_level = "3";
            testMsg9.msgType = LiveChatMessageType.MSG_ENTER;

            LiveChatReceievedMessage testMsg10 = new LiveChatReceievedMessage();
            testMsg10.op_userInfo.userid = 1546896178;
            testMsg10.op_userInfo.nickName = "端午";
            testMsg10.op_userInfo.charm_level = "1";
            testMsg10.op_userInfo.badge_level = "2";
            testMsg10.op_userInfo.guard_level = "3";
            testMsg10.msgType = LiveChatMessageType.MSG_ENTER;

            testMsgs.Add(testMsg1);
            testMsgs.Add(testMsg2);
            testMsgs.Add(testMsg3);
            testMsgs.Add(testMsg4);
            testMsgs.Add(testMsg5);
            testMsgs.Add(testMsg6);
            testMsgs.Add(testMsg7);
            testMsgs.Add(testMsg8);
            testMsgs.Add(testMsg9);
            testMsgs.Add(testMsg10);
            int index = 0;
            VRServiceManager.GetTimerService().RegisterTimer(new TimerInterval(() =>
            {
                // Wraps back to the first sample after the last, so the feed keeps cycling for as
                // long as the timer runs.
                if (index >= testMsgs.Count)
                {
                    index = 0;
                }
                MsgCallback(testMsgs[index]);
                index++;
            }   ,  100));
        }

        /// <summary>
        /// Turns one received message into display data; chat and enter lines go straight into the
        /// locked lists, while star, lighten and gift handling is placed into actions registered
        /// with the game object service.
        /// </summary>
        protected void MsgCallback(LiveChatReceievedMessage receivemsg)
        {

            DordatorLog.LogDebug("UNITY", "vr.qy: mMsgCallback msgType=type " + receivemsg.msgType +
                "  uid"+ receivemsg.op_userInfo.userid +
                " msgext " + receivemsg.op_userInfo.nickName +
                "charm_level :" + receivemsg.op_userInfo.charm_level +
                " badge_level " + receivemsg.op_userInfo.badge_level +
                " guard_level " + receivemsg.op_userInfo.guard_level +
                " userlevel " + receivemsg.op_userInfo.user_level +
                "  number " + receivemsg.op_info.num +
                " content " + receivemsg.op_info.content
                );
            
            BarrageMsg barrageMsg = new BarrageMsg();
            barrageMsg.charm_level = receivemsg.op_userInfo.charm_level;

            string nickname = receivemsg.op_userInfo.nickName;
            string badgeLavelStr = receivemsg.op_userInfo.badge_level;
            string guardLavelStr = receivemsg.op_userInfo.guard_level;
            // The numeric userid is converted to text so it can be compared with the uid string
            // from the login service.
            var myuid = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
            if (receivemsg.op_userInfo.userid.ToString().Equals(myuid))
            {
                // The user's own chat, enter and gift messages stop here; their star and lighten
                // messages continue, and lighten checks the uid again below.
                if (receivemsg.msgType == LiveChatMessageType.MSG_CHAT || receivemsg.msgType == LiveChatMessageType.MSG_ENTER || receivemsg.msgType == LiveChatMessageType.MSG_GIFT)
                {
                    return;
                }
            }

            // Badge levels 1 to 7 are shown as a bracketed prefix; anything else, including 0, 8
            // and above, or text that fails to parse, gives no prefix. For example "5" becomes
            // "[5]" while "59" becomes empty.
            int numText = 0;
            bool hasValue = int.TryParse(badgeLavelStr, out numText);
            if (hasValue && numText < 8 && numText > 0)
            {
                badgeLavelStr = "[" + badgeLavelStr + "]";
            }
            else
            {
                badgeLavelStr = string.Empty;
            }
            // Guard levels 1 to 3 become "[g" plus the level plus "]", so "1" gives "[g1]"; 0, 4
            // and above, or unparsable text, give nothing.
            hasValue = int.TryParse(guardLavelStr, out numText);
            if (hasValue && numText < 4 && numText > 0)
            {
                guardLavelStr = "[g" + guardLavelStr + "]";
            }
            else
            {
                guardLavelStr = string.Empty;
            }
            if (receivemsg.msgType == LiveChatMessageType.MSG_CHAT)
            {
                barrageMsg.barrageMessage = receivemsg.op_info.content;
                // Prefixes come before the nickname: badge "5", guard "1" and nickname N give
                // "[5][g1]N".
                barrageMsg.user_identify = badgeLavelStr + guardLavelStr + nickname;
                lock (mBarrageListLock)
                {
                    mQiuxiuBarrageList.Add(barrageMsg);
                }
            }

            // Enter notices reuse the same identity string but go to the separate come list.
            if (receivemsg.msgType == LiveChatMessageType.MSG_ENTER)
            {
                barrageMsg.barrageMessage = " 进来了";
                barrageMsg.user_identify = badgeLavelStr + guardLavelStr + nickname;
                lock (mQiuxiuComeBarrageListLock)
                {
                    mQiuxiuComeBarrageList.Add(barrageMsg);
                }
            }
            else if (receivemsg.msgType == LiveChatMessageType.MSG_LIGHTEN)
            {
                DordatorLog.LogInfo("UNITY", "---MSG_LIGHTEN---" + receivemsg.op_userInfo.nickName + " " + receivemsg.op_info.pic + " " + receivemsg.op_info);
                // The count is copied into a local so the deferred action posts the value from
                // this message.
                int num = receivemsg.op_info.num;
                if (!receivemsg.op_userInfo.userid.ToString().Equals(myuid))
                {
                    AddGiftMessage(receivemsg);
                    // The special effect message is sent from an action registered with the game
                    // object service rather than directly inside the chat callback.
                    VRServiceManager.GetGameObjectService().RegisterEventAction(0, param =>
                    {
                        VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_SpecialEffects, num);
                    });

                }
               
            }
            else if (receivemsg.msgType == LiveChatMessageType.MSG_STAR)
            {
                DordatorLog.LogDebug("UNITY", "send star+ msg");
                int num = receivemsg.op_info.num;
                // Star changes are sent as MessageKey_ChangeSTAR with the message's num,
                // registered as an action the same way as the effect above.
                VRServiceManager.GetGameObjectService().RegisterEventAction(0, param =>
                {
                    VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.MessageKey_ChangeSTAR, num);
                });
            }
            else if (receivemsg.msgType == LiveChatMessageType.MSG_GIFT)
            {
                // Gift merging and queuing happen in AddGiftMessage.
                AddGiftMessage(receivemsg);
            }
            else
            {
                // Remaining types end here; chat messages also reach this branch after being
                // listed, with no further effect.
                return;
            }
        }

        /// <summary>
        /// Removes and returns the oldest queued chat line, or null when none is waiting, so
        /// callers can poll until null.
        /// </summary>
        public BarrageMsg GetNextMsg()
        {
            lock (mBarrageListLock)
            {
                if (mQiuxiuBarrageList.Count > 0)
                {
                    var data = mQiuxiuBarrageList[0];
                    mQiuxiuBarrageList.RemoveAt(0);
                    return data;
                }
                else
                {
                    return null;
                }
            }
        }

        public BarrageMsg GetNextComeMsg()
        {
            lock (mQiuxiuComeBarrageListLock)
            {
                if (mQiuxiuComeBarrageList.Count > 0)
                {
                    var data = mQiuxiuComeBarrageList[0];
                    mQiuxiuComeBarrageList.RemoveAt(0);
                    return data;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Puts a copy of the given line at the front, ahead of all queued chat, so later edits to
        /// the argument do not change what is shown.
        /// </summary>
        public void addMsg(BarrageMsg mBarrageSelfmsg)
        {
            lock (mBarrageListLock)
            {
                mQiuxiuBarrageList.Insert(0, new BarrageMsg(mBarrageSelfmsg.charm_level, mBarrageSelfmsg.barrageMessage, mBarrageSelfmsg.user_identify));
            }
        }

        /// <summary>
        /// Same front insertion and copying as addMsg, for the enter notice list.
        /// </summary>
        public void addComeMsg(BarrageMsg mBarrageSelfComeMsg)
        {
            BarrageMsg tmpmsg = mBarrageSelfComeMsg;
            lock (mQiuxiuComeBarrageListLock)
            {
                mQiuxiuComeBarrageList.Insert(0, new BarrageMsg(tmpmsg.charm_level, tmpmsg.barrageMessage, tmpmsg.user_identify));
            }
        }

        /// <summary>
        /// Empties pending chat lines under their lock; the come list and the gift queue are
        /// untouched.
        /// </summary>
        public void ClearMsgList()
        {
            lock (mBarrageListLock)
            {
                mQiuxiuBarrageList.Clear();
            }
        }

        /// <summary>
        /// Empties pending enter notices under their lock.
        /// </summary>
        public void ClearComeMsgList()
        {
            lock (mQiuxiuComeBarrageListLock)
            {
                mQiuxiuComeBarrageList.Clear();
            }
        }


        /// <summary>
        /// Decides whether a gift continues a run and fills TotalCount. Example: 1 gift at t=10
        /// stores count 1; 2 more at t=11.5 are 1.5 s later, under 2, so TotalCount is 3 and 3 is
        /// stored; 1 more at t=14 is 2.5 s later, so TotalCount resets to 1.
        /// </summary>
        private void ProcessMessageData(ref GiftMessageData msgData)
        {
            GiftMessageKey key = new GiftMessageKey(msgData.UserName, msgData.GiftName);
            if (msgData.UseExternalData == false)
            {
                msgData.IsContinuous = false;
            }
            // Time.time is seconds since play started, matching the unit of TIMEDELTA.
            msgData.TimeStamp = Time.time;
            lock (lockObject)
            {
                if (_GiftMessageTable.ContainsKey(key))
                {
                    GiftMessageValue content = _GiftMessageTable[key];
                    // With UseExternalData set, timing is not checked and the IsContinuous value
                    // supplied with the data decides alone.
                    if (msgData.UseExternalData == false && msgData.TimeStamp - content.TimeStamp < TIMEDELTA)
                    {
                        msgData.IsContinuous = true;
                    }
                    if (msgData.IsContinuous == true)
                    {
                        msgData.TotalCount = msgData.GiftNum + content.num;
                    }
                    else
                    {
                        msgData.TotalCount = msgData.GiftNum;
                    }
                    // The stored entry moves to this gift's time and total, so the next gift of
                    // the pair is measured against this one.
                    _GiftMessageTable[key].TimeStamp = msgData.TimeStamp;
                    _GiftMessageTable[key].num = msgData.TotalCount;
                }
                else
                {
                    // The first gift of a pair stores its own count; TotalCount is not assigned in
                    // this branch.
                    GiftMessageValue value = new GiftMessageValue(msgData.TimeStamp, msgData.GiftNum);
                    _GiftMessageTable.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Both the merge and the enqueue run inside one registered action, so a gift's count is
        /// settled before it is queued.
        /// </summary>
        public void AddGiftMessage(GiftMessageData msgData)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, param =>
            {
                ProcessMessageData(ref msgData);
                AddMessageQueue(msgData);
            });
            
        }

        /// <summary>
        /// Only MSG_GIFT messages are accepted; building GiftMessageData and merging both happen
        /// inside the registered action.
        /// </summary>
        public void AddGiftMessage(LiveChatReceievedMessage message)
        {
            if (message.msgType != LiveChatMessageType.MSG_GIFT)
            {
                return;
            }
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, param =>
            {
                GiftMessageData msgData = new GiftMessageData(message);
                ProcessMessageData(ref msgData);
                AddMessageQueue(msgData);
            });
        }


        /// <summary>
        /// Appends a processed gift under lockObject, the same lock the merge table uses.
        /// </summary>
        public void AddMessageQueue(GiftMessageData msgData)
        {
            lock (lockObject)
            {
                _GiftMessageQueue.Enqueue(msgData);
            }
        }

        /// <summary>
        /// Removes and returns the oldest queued gift, or null when the queue is empty.
        /// </summary>
        public GiftMessageData GetMessageQueue()
        {
            lock (lockObject)
            {
                if (_GiftMessageQueue.Count > 0)
                {
                    return _GiftMessageQueue.Dequeue();
                }
                return null;
            }

        }


        /// <summary>
        /// Count read under lockObject.
        /// </summary>
        public int GetMessageQueueCount()
        {
            lock (lockObject)
            {
                return _GiftMessageQueue.Count;
            }
        }

        /// <summary>
        /// Drops all merge history and queued gifts, so the next gift of any pair starts a fresh
        /// count.
        /// </summary>
        public void Clear()
        {
            lock (lockObject)
            {
                if (_GiftMessageTable != null)
                {
                    _GiftMessageTable.Clear();
                }
                if (_GiftMessageQueue != null)
                {
                    _GiftMessageQueue.Clear();
                }
            }
        }

        /// <summary>
        /// A missing key reads as 1, so the flag is true until SetIsFirstLogin stores 0.
        /// </summary>
        public bool GetIsFirstLogin()
        {
            if (PlayerPrefs.GetInt(KEY_LANLARIO_FIRST, 1) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes 0 only while the flag is still set, and calls Save so the change is written out
        /// at once.
        /// </summary>
        public void SetIsFirstLogin()
        {
            if (GetIsFirstLogin())
            {
                PlayerPrefs.SetInt(KEY_LANLARIO_FIRST, 0);
                PlayerPrefs.Save();
            }
        }
    }
}
