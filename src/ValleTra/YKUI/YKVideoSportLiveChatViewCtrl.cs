/*
 * Runs a scrolling live-chat panel for sports videos: each shown line is a rich-text string kept
 * in ItemDatas, and its measured height is handed to an IrregularityUiScrollPanel, which calls
 * FillCell to draw a row by index. OnCreate wires the buttons, the focus widget, message receivers
 * and events, then runs Clear, InitChat and GetHistoryChatMsg in that order. The history request
 * reports back through the LoginService.IRequestCallback methods, and each of them calls
 * ConnectRoom. RoomConnectCallback replays the stored history once the room connects and
 * reconnects at once after a failure or a lost connection. isAutoMoveEnd decides whether new lines
 * scroll into view or show the "new" button. The pin state (_isFix) decides whether OnHide really
 * hides the panel, and a view lock forces the pin off until the view is unlocked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using Passport;
using ValleTra.VideoModule;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Chat panel view; it also acts as the request callback for the history fetch in
    /// GetHistoryChatMsg.
    /// </summary>
    public class YKVideoSportLiveChatViewCtrl : YKBaseView, LoginService.IRequestCallback
    {
        public override string AssetName
        {
            get { return YKVideoSprotLiveChatViewConfig.AssetName; }
        }

        public override string AbName
        {
            get { return YKVideoSprotLiveChatViewConfig.AbName; }
        }

        /// <summary>
        /// True while shown; OnShow reports the block-show statistic only on the false-to-true
        /// change, and ShowSportLiveBlock reports only while this is true.
        /// </summary>
        private bool _isOnShow = false;

        /// <summary>
        /// Serves the history request and the room connection; Clear disconnects through a fresh
        /// lookup from VRServiceManager instead.
        /// </summary>
        private LiveChatService mLiveChatService = VRServiceManager.GetLiveChatService();
        /// <summary>
        /// Set in OnCreate and cleared in OnKill; OnHide and OnKill return early while it is false.
        /// </summary>
        private bool _isCreate = false;

        /// <summary>
        /// Parent captured at creation; OnHide puts the view back under it.
        /// </summary>
        private Transform _initParent;

        private GSportsLiveChatPanel _gSportsLiveChatPanel;

        public IrregularityUiScrollPanel UiIrregularityUiScrollPanel;

        public Text TextTemp;

        /// <summary>
        /// One formatted line per row; index i matches the i-th height passed to AddRect in
        /// AddMessage, which is the index FillCell receives.
        /// </summary>
        List<string> ItemDatas = new List<string>();

        /// <summary>
        /// Set after a failed or lost connection so the next successful connect shows the reconnect
        /// text; Clear resets it.
        /// </summary>
        private bool isConnecting;

        /// <summary>
        /// True while the list follows the newest line; while false, AddMessage shows the "new"
        /// button instead of scrolling.
        /// </summary>
        private bool isAutoMoveEnd = true;

        /// <summary>
        /// Held so a running scroll tween can be killed before a new one starts or when the user
        /// drags.
        /// </summary>
        private Tweener _autoMoveEndTweener;

        private Tweener _rootMoveTweener;

        private RectTransform viewport;

        public RectTransform conRectTransform;

        /// <summary>
        /// Pinned state; while true, OnHide leaves the panel visible.
        /// </summary>
        private bool _isFix = true;

        private YKControl_ScrollView _yKControl_ScrollView;

        private YK_FocusWidget _focusWidget;

        private YKVideoPlayPageData _pageData;

        /// <summary>
        /// Extents for measuring text: the template's width with zero height, set in OnCreate.
        /// </summary>
        private Vector2 _contentSettingSize;

        /// <summary>
        /// Whole sizeDelta of the template text; only its x is used.
        /// </summary>
        private Vector2 _oriTextHeight;

        private bool isLock;

        /// <summary>
        /// History stored by OnSuccess and replayed on connect, then set to null so it plays only
        /// once.
        /// </summary>
        private DordatorVideo.LiveChatLatestMsgInfo _liveChatLatestMsgInfo;

        /// <summary>
        /// Pin state saved by Lock and restored by UnLock.
        /// </summary>
        private bool isFixBeforeLock = true;

        #region test

        /// <summary>
        /// Regex patterns filled in OnCreate and applied by CheckSurrogatePairs.
        /// </summary>
        List<string> patterns = new List<string>();

        /// <summary>
        /// Sample contents for the T key in Update; Random.Range(0, 10) can pick any of the ten
        /// entries.
        /// </summary>
        private string[] strs = new[]
        {
            "安抚爱的发，安抚爱的发，安抚爱的发[hxi][hxia][jk][ll][hx]，安抚爱的发，安抚爱的发，安抚爱的发",
            "安抚爱的发，安抚爱的发[hxi][hxia][jk][ll][hx]，安抚爱的",
            "安抚",
            "安抚安抚安抚安抚安抚",
            "安抚安抚安抚",
            "[ll][hx]安抚爱的发，安抚爱的发，安抚爱的发，安抚爱的发，安抚爱的发，安抚爱的发",
            "安抚爱的发安抚爱的发安抚爱的发安抚爱的发安抚爱的发安抚爱的发发安抚爱的[ll][hx][ll][hx]",
            "安抚爱的发安抚发安抚爱的安抚的发安抚爱的安抚爱的发安抚爱的发安抚爱的发安抚爱的发安抚爱的发安抚爱的发发安抚爱的发安抚爱的发发安抚爱的",
            "d阿萨德告诉[ll][hx][ll][hx]",
            "[ll][hx][ll][hx]d阿萨德告诉"
        };

        /// <summary>
        /// Countdown in seconds; when it reaches zero Update adds a sample line and resets it to 1.
        /// </summary>
        private float s = 2;

        /// <summary>
        /// Padding added to every measured row height.
        /// </summary>
        private float offsetY = 20;

        #endregion


        public override void OnCreate()
        {
            OnCreateWithUIAlign();

            // \p{Cs} matches UTF-16 surrogate code units, the halves of characters outside the
            // Basic Multilingual Plane such as most emoji; the next pattern covers code points
            // U+2702 to U+27B0.
            patterns.Add(@"\p{Cs}");
            patterns.Add(@"[\u2702-\u27B0]");

            if (_isCreate == false)
            {
                _isCreate = true;
            }

            _initParent = viewTransform.parent;

            _initParent = viewTransform.parent;
            _gSportsLiveChatPanel = viewTransform.GetComponent<GSportsLiveChatPanel>();
            // Both buttons take their click through SetOnSelected; the first argument is passed as
            // null.
            _gSportsLiveChatPanel.ykbtn_fixYKButton.SetOnSelected(null, OnClickFix);
            _gSportsLiveChatPanel.ykbtn_newYKButton.SetOnSelected(null, OnClickNew);

            _yKControl_ScrollView = _gSportsLiveChatPanel.m_scrollViewPanel.GetComponent<YKControl_ScrollView>();
            viewport = _gSportsLiveChatPanel.m_scrollViewPanel.GetComponent<UnityScrollViewWrapper>().viewport;
            _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

            StatisticUtil.OnRegisterUpDownStatistic(_yKControl_ScrollView
                , "chatBoard");
            
            // Dragging re-runs the bottom test, which can switch following off.
            _yKControl_ScrollView.onScrollDragEvent = onScrollDragEvent;

            UiIrregularityUiScrollPanel = _gSportsLiveChatPanel.m_scrollViewPanel.GetComponent<IrregularityUiScrollPanel>();
            TextTemp = _gSportsLiveChatPanel.txt_tempText;

            _oriTextHeight = TextTemp.rectTransform.sizeDelta;
            _contentSettingSize.Set(_oriTextHeight.x, 0);


            // Rows are drawn lazily; the panel calls FillCell with an index into ItemDatas.
            UiIrregularityUiScrollPanel.InitCallBack(FillCell);

            conRectTransform = _gSportsLiveChatPanel.m_content.transform as RectTransform;

            _focusWidget = _gSportsLiveChatPanel.m_bg.GetComponent<YK_FocusWidget>();
            _focusWidget.InitWidget(0f, 0f, false);
            // Hover and leave only broadcast EnterRecommend and OutRecommend.
            _focusWidget.SetCallBack(HoverCallBack, OutCallBack);

            _gSportsLiveChatPanel.m_fixed_tip.SetActiveBetter(false);

            // The panel starts pinned; SetFix also broadcasts FixCallBack with this value.
            _isFix = true;
            isFixBeforeLock = true;

            SetFix(_isFix);

            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewLock,
                OnVideoViewLock);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ViewUnLock,
                OnVideoViewUnLock);

            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged,
                OnDORDATORVideoInfoChanged);
            
            // Removing the receiver before adding it keeps one registration if OnCreate runs
            // again.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition,
                OnDORDATORVideoNeedRefreshUIPosition);
            VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoNeedRefreshUIPosition,
                OnDORDATORVideoNeedRefreshUIPosition);

            // Clear disconnects and empties the list first; the history request started after
            // InitChat is what leads to ConnectRoom.
            Clear();

            InitChat();

            GetHistoryChatMsg();

            isAutoMoveEnd = true;
            _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(false);
            SportLiveChatEvent.MyChatContent += MyChatContent;

            EventMgr.ShowSportLiveBlock += ShowSportLiveBlock;

            // Applies the current lock so the pin button matches the theater player's state from
            // the start.
            var isLocked = YKVideoPlayManagerFactory.Ins.GetTheaterPlay().GetLockStatus();
            if (isLocked)
            {
                Lock();
            }
            else
            {
                UnLock();
            }
        }

        private void ShowSportLiveBlock()
        {
            if (_isOnShow)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("chatBoard", string.Empty, string.Empty);
            }
        }

        private void OnDORDATORVideoNeedRefreshUIPosition(object msg)
        {
            RefreshPosition();
        }

        /// <summary>
        /// Own messages are shown locally under the user's nickname, since MsgCallback drops server
        /// echoes with the same uid; following is forced on so the line scrolls into view.
        /// </summary>
        private void MyChatContent(SportLiveSendData.SportLiveSendInfo sendInfo)
        {
            PassportUser passportUser = VRServiceManager.GetLoginService().GetPassportUser();

            if (!isAutoMoveEnd)
            {
                isAutoMoveEnd = true;
                _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(false);
            }

            ReceiveChatMsg(false, passportUser.GetUserNickname(), sendInfo.sendInputString);
        }

        #region ui

        /// <summary>
        /// Shows one of each pair of pin visuals and sets the label; the broadcast sends _isFix,
        /// which every caller passes as fix.
        /// </summary>
        void SetFix(bool fix)
        {
            _gSportsLiveChatPanel.m_fix.SetActiveBetter(fix);
            _gSportsLiveChatPanel.m_no_fix.SetActiveBetter(!fix);
            _gSportsLiveChatPanel.m_fix_focus.SetActiveBetter(!fix);
            _gSportsLiveChatPanel.m_no_fix_focus.SetActiveBetter(fix);

            if (fix)
            {
                _gSportsLiveChatPanel.txt_fixedText.text = "不钉了";
            }
            else
            {
                _gSportsLiveChatPanel.txt_fixedText.text = "钉住";
            }

            EventMgr.TriggerEvent(SportLiveChatEvent.FixCallBack, _isFix);
        }

        void OutCallBack(YK_FocusWidget param)
        {
            EventMgr.TriggerEvent(EventMgr.OutRecommend);
        }

        void HoverCallBack(YK_FocusWidget param)
        {
            EventMgr.TriggerEvent(EventMgr.EnterRecommend);
        }

        /// <summary>
        /// Content height minus scroll offset of at most 350.1 means the end is inside the 350-high
        /// viewport; e.g. height 1000 at offset 660 gives 340, so following turns on. It only
        /// switches following on, never off.
        /// </summary>
        private void CheckIsBottom()
        {
            if (conRectTransform.sizeDelta.y - conRectTransform.anchoredPosition.y <= 350.1f)
            {
                isAutoMoveEnd = true;
                _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(false);
            }
        }

        /// <summary>
        /// Any scroll direction goes to the same bottom test.
        /// </summary>
        void OnScroll(bool toRight, bool toDown)
        {
            onScrollDragEvent();
        }

        /// <summary>
        /// Like CheckIsBottom, but away from the bottom it also stops following and kills the
        /// scroll tween so it does not pull the user back down.
        /// </summary>
        private void onScrollDragEvent()
        {
            if (conRectTransform.sizeDelta.y - conRectTransform.anchoredPosition.y <= 350.1f)
            {
                isAutoMoveEnd = true;
                _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(false);
            }
            else
            {
                isAutoMoveEnd = false;
                if (_autoMoveEndTweener != null)
                {
                    _autoMoveEndTweener.Kill(false);
                }
            }
        }

        /// <summary>
        /// Reports a page statistic; down = true is logged as "pageUp" and false as "pageDown".
        /// </summary>
        private void onScrollEndEvent(bool b, bool down)
        {
            if (down)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType,
                    "chatBoard", "pageUp", string.Empty);
            }
            else
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType,
                    "chatBoard", "pageDown", string.Empty);
            }
        }

        /// <summary>
        /// index comes from the panel and must be within ItemDatas, which AddMessage keeps in step
        /// with the panel's rects.
        /// </summary>
        private void FillCell(GameObject cell, int index, ItemRect itemRect)
        {
            var item = cell.GetComponent<GSportsLiveChatItem>();

            item.txt_chat_itemText.text = ItemDatas[index];
        }

        /// <summary>
        /// Moves the viewport 350 down so AddMessage can slide it up as content grows.
        /// </summary>
        public void InitChat()
        {
            viewport.anchoredPosition = new Vector2(0, -350);

            AddMessage(GetSystem("聊天室准备中..."));
        }

        /// <summary>
        /// Connected and UserLoginConnected announce readiness and replay history; Disconnected
        /// only posts a line; ConnectFailure and ConnectLost post a line and reconnect at once.
        /// </summary>
        public void RoomConnectCallback(ValleTra.LiveChatDefs.LiveChatConnectStatusType type)
        {
            DordatorLog.LogInfo("[chat]", "RoomConnectCallback:" + type);

            string str = string.Empty;
            switch (type)
            {
                case ValleTra.LiveChatDefs.LiveChatConnectStatusType.Connected:
                case ValleTra.LiveChatDefs.LiveChatConnectStatusType.UserLoginConnected:

                    str = GetSystem(isConnecting ? "重连成功，可以聊天了" : "可以聊天了");
                    AddMessage(str);

                    if (_liveChatLatestMsgInfo != null && _liveChatLatestMsgInfo.latest_msg != null &&
                        _liveChatLatestMsgInfo.latest_msg.Count > 0)
                    {
                        for (int i = 0, len = _liveChatLatestMsgInfo.latest_msg.Count; i < len; i++)
                        {
                            DordatorVideo.LatestMsg item = _liveChatLatestMsgInfo.latest_msg[i];
                            bool isAmin = false;
                            // A supervisor value that does not parse as a boolean leaves isAmin
                            // false.
                            bool.TryParse(item.msgEx.supervisor, out isAmin);
                            ReceiveChatMsg(isAmin, item.nk, item.ct);
                        }

                        // Cleared so a later reconnect does not replay the same history.
                        _liveChatLatestMsgInfo = null;
                    }

                    break;

                case ValleTra.LiveChatDefs.LiveChatConnectStatusType.Disconnected:
                    str = GetSystem("聊天室连接断开");
                    AddMessage(str);
                    break;

                case ValleTra.LiveChatDefs.LiveChatConnectStatusType.ConnectFailure:
                case ValleTra.LiveChatDefs.LiveChatConnectStatusType.ConnectLost:
                    str = GetSystem("聊天室连接断开 正在重连...");
                    AddMessage(str);
                    // Marks the next successful connect as a reconnect before retrying.
                    isConnecting = true;
                    ConnectRoom();

                    break;
            }
        }

        /// <summary>
        /// Wraps text in a Unity rich-text color tag, RGBA hex, for system lines.
        /// </summary>
        string GetSystem(string str)
        {
            return string.Format("<color=#FFFFFF66>{0}</color>", str);
        }

        string GetAdmin(string str)
        {
            return string.Format("<color=#85D28AFF>{0}</color>", str);
        }

        /// <summary>
        /// Shortens the name with GetSubstr to under 45 bytes before coloring it.
        /// </summary>
        string GetNickName(string str, bool isAdmin)
        {
            str = GetSubstr(str, 45);
            return string.Format("<color=#94DD99>{0}</color>", str);
        }

        #endregion

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.T))
            {
                ValleTra.LiveChatDefs.LiveChatReceievedMessage msg = new ValleTra.LiveChatDefs.LiveChatReceievedMessage();

                var rd = UnityEngine.Random.Range(0, 2);
                msg.isSuperAdmin = (rd == 1);
                msg.paopaoNickName = "安抚安抚安抚安抚安抚";

                var ll = UnityEngine.Random.Range(0, 10);
                msg.paopaoContent = strs[ll];
                MsgCallback(msg);
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                ReceiveChatMsg(false, "paop熬好当aoNi熬好当熬好当ckN熬好当a", "安抚安抚安抚安抚安抚");
            }

            if (s <= 0)
            {
                ReceiveChatMsg(false, "好当熬好熬好当好当熬好熬好当熬好当ckN熬好当a", "安抚安抚安抚安抚安抚");
                s = 1;
            }

            s -= Time.deltaTime;

            if (Input.GetKeyDown(KeyCode.M))
            {
                ReceiveChatMsg(false, "示例用户 we are", "开始了开始了开始了开始了请开始你的表演");
            }

            // Runs every frame, so following turns back on whenever the content reaches the
            // bottom, whatever moved it.
            CheckIsBottom();
        }

        /// <summary>
        /// Replaces matches of only the first pattern that matches; a string holding both an emoji
        /// and a U+2702–U+27B0 character loses only the emoji.
        /// </summary>
        private string CheckSurrogatePairs(string str)
        {
            var original = str;

            bool isMatch = false;
            for (int i = 0; i < patterns.Count; i++)
            {
                isMatch = Regex.IsMatch(original, patterns[i]);
                if (isMatch)
                {
                    var regex = new Regex(patterns[i], RegexOptions.IgnoreCase);
                    original = regex.Replace(original, @"�");
                    break;
                }
            }

            return original;
        }

        /// <summary>
        /// Cuts characters one at a time until the Encoding.Default byte count is below num, then
        /// appends "..."; with one byte per ASCII letter, 50 letters and num 45 leave 44 letters
        /// plus "...". Surrogates are replaced first, so a cut never splits a pair.
        /// </summary>
        private string GetSubstr(string str, int num)
        {
            str = CheckSurrogatePairs(str);

            int hasNum = Encoding.Default.GetBytes(str).Length;
            if (hasNum >= num)
            {
                str = str.Substring(0, str.Length - (1));

                while (Encoding.Default.GetBytes(str).Length >= num)
                {
                    str = str.Substring(0, str.Length - (1));
                }

                str = string.Format("{0}...", str);
            }

            return str;
        }

        /// <summary>
        /// Skips messages whose uid equals the logged-in user's, since MyChatContent already showed
        /// them.
        /// </summary>
        public void MsgCallback(ValleTra.LiveChatDefs.LiveChatReceievedMessage message)
        {
            string uid = VRServiceManager.GetLoginService().GetPassportUser().GetUserUid();
            if (message.uid.ToString().Equals(uid))
            {
                //  自己发送的消息，直接显示
                return;
            }

            ReceiveChatMsg(message.isSuperAdmin, message.paopaoNickName, message.paopaoContent);
        }

        /// <summary>
        /// Admins get a "[gly]" bracket token before the name; only the nickname is shortened, the
        /// content is passed as is.
        /// </summary>
        public void ReceiveChatMsg(bool isSuperAdmin, string nickName, string content)
        {
            DordatorLog.LogInfo("[chat] ReceiveChatMsg:" + nickName + "," + content);

            string admin = isSuperAdmin ? "[gly]" : string.Empty;
            string strNickName = GetNickName(nickName, isSuperAdmin);
            string msg = content;

            AddMessage(string.Format("{0}{1}：{2}", admin, strNickName, msg));
        }

        /// <summary>
        /// Replaces every bracket token such as "[hx]" with five 'l' characters, lays the text out
        /// with the template's settings at its width, and divides by pixelsPerUnit to get a UI
        /// height.
        /// </summary>
        public float GetTextHeight(Text text, string content)
        {
            Regex rx = new Regex(@"\[[a-z0-9A-Z一-龥]+\]", RegexOptions.IgnoreCase);
            var str = rx.Replace(content, "lllll");

            TextGenerationSettings setting = text.GetGenerationSettings(_contentSettingSize);
            float scale = text.pixelsPerUnit;
            TextGenerator generator = new TextGenerator();
            if (string.IsNullOrEmpty(str))
            {
                str = string.Empty;
            }

            float height = generator.GetPreferredHeight(str, setting) / scale;
            return height;
        }

        private float GetWidth(Text text, string content)
        {
            var font = text.font;
            var size = text.fontSize;

            font.RequestCharactersInTexture(content, size);

            CharacterInfo info;
            float width = 0;

            for (int i = 0; i < content.Length; i++)
            {
                font.GetCharacterInfo(content[i], out info, size);
            }

            return width;
        }

        /// <summary>
        /// Work is queued through the game-object service instead of running inline; the queued
        /// action reads and changes ItemDatas and the scroll state.
        /// </summary>
        private void AddMessage(string str)
        {
            VRServiceManager.GetGameObjectService().RegisterEventAction(0, (paramt) =>
            {
                // Drops a reconnect line when the last row already contains the same reconnect
                // text, so repeated reconnects do not stack.
                if (str.Contains("重连成功") && ItemDatas.Count > 0 &&
                    ItemDatas[ItemDatas.Count - 1].Contains("重连成功"))
                {
                    return;
                }

                float height = 0;
                str = ViewUtil.GetStringReplaceNonBreakingSpace(str);
                try
                {
                    // If measuring throws, the line is dropped before anything is added, so
                    // ItemDatas and the panel's rects stay the same length.
                    height = GetTextHeight(TextTemp, str) + offsetY;
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e);
                    DordatorLog.LogError("[chat] YKVideoSportLiveChatViewCtrl str is surrogate pair:" + str);
                    return;
                }

                ItemDatas.Add(str);
                UiIrregularityUiScrollPanel.AddRect(height);

                // While the viewport is still below its start, it slides up to content height
                // minus 350, capped at 0; content 120 gives -230, content 400 gives 0.
                if (viewport.anchoredPosition.y < 0)
                {
                    if (_rootMoveTweener != null)
                    {
                        _rootMoveTweener.Kill(false);
                    }

                    float h = (conRectTransform.sizeDelta.y - 350);
                    if (h > 0)
                    {
                        h = 0;
                    }

                    _rootMoveTweener = viewport.DOAnchorPosY(h, 0.1f);
                }

                // Following scrolls to the newest line; otherwise the "new" button tells the user
                // lines arrived below.
                if (isAutoMoveEnd)
                {
                    MoveToEnd();
                }
                else
                {
                    _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(true);
                }
            });
        }

        /// <summary>
        /// Scrolls so the content's end meets the 350-high viewport; content 900 tweens to offset
        /// 550 over 0.1 s, content of 350 or less does not move.
        /// </summary>
        private void MoveToEnd()
        {
            if (isAutoMoveEnd)
            {
                float height = (conRectTransform.sizeDelta.y - 350);
                if (height > 0)
                {
                    if (_autoMoveEndTweener != null)
                    {
                        _autoMoveEndTweener.Kill(false);
                    }

                    _autoMoveEndTweener = conRectTransform.DOAnchorPosY(height, 0.1f);
                }
            }
        }

        /// <summary>
        /// Same target as MoveToEnd, set at once without a tween.
        /// </summary>
        private void MoveToEndImmediately()
        {
            if (isAutoMoveEnd)
            {
                float height = (conRectTransform.sizeDelta.y - 350);
                if (height > 0)
                {
                    if (_autoMoveEndTweener != null)
                    {
                        _autoMoveEndTweener.Kill(false);
                    }

                    conRectTransform.anchoredPosition =
                        new Vector2(conRectTransform.anchoredPosition.x, height);
                }
            }
        }

        /// <summary>
        /// Turns following back on and jumps to the newest line.
        /// </summary>
        private void OnClickNew(object param)
        {
            isAutoMoveEnd = true;
            _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(false);
            MoveToEnd();
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType,
                "chatBoard", "new", string.Empty);
        }

        /// <summary>
        /// The statistic names the action taken, so a pinned panel logs "unhold" before it is
        /// unpinned.
        /// </summary>
        private void OnClickFix(object param)
        {
            string clickVVType = _isFix ? "unhold" : "hold";
            
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick(StatisticUtil.GetStatisticCurrentPlayVideoType,
                "chatBoard", clickVVType, string.Empty);
            _isFix = !_isFix;
            SetFix(_isFix);
        }

        public override void OnShow(ViewData data)
        {
            if (!_isOnShow)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("chatBoard", string.Empty, string.Empty);
                _isOnShow = true;
            }
            
            base.OnShow(data);

            // Realigns the panel with the console plane each time it is shown.
            RefreshPosition();
        }

        public void RefreshPosition()
        {
            // Unity's overloaded bool check skips a destroyed or missing transform.
            if (viewTransform)
            {
                viewTransform.rotation = _pageData.CurConsolePlaneRotation;
            }
        }

        /// <summary>
        /// A pinned panel ignores hide requests, including the CloseSportLiveChat message; when
        /// unpinned it hides and goes back under its first parent.
        /// </summary>
        public override void OnHide()
        {
            if (_isCreate == false)
            {
                return;
            }

            if (!_isFix)
            {
                base.OnHide();

                viewTransform.SetParent(_initParent);
                _isOnShow = false;
            }
        }

        public override void OnMessage(UIMessageData messageData)
        {
            if (messageData.messageKey == MessageKey.CloseSportLiveChat)
            {
                OnHide();
            }
        }

        /// <summary>
        /// Only EnterVideoPlay acts, and only while the current page is a YKVideoPlayPage.
        /// </summary>
        private void OnDORDATORVideoInfoChanged(object obj)
        {
            Eppy.EppyTuple<brariVio.VideoInfoStatus, object> param =
                obj as Eppy.EppyTuple<brariVio.VideoInfoStatus, object>;

            YKVideoPlayPage page = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
            if (page == null)
            {
                return;
            }

            switch (param.Item1)
            {
                case brariVio.VideoInfoStatus.RealGetDataForEnterVideoPlay:
                    break;
                case brariVio.VideoInfoStatus.EnterVideoPlay:
                    _pageData.InitHasPlayId();
                    ChangeQpId();
                    break;
                case brariVio.VideoInfoStatus.Start:
                    break;
                case brariVio.VideoInfoStatus.Stop:
                    break;
                case brariVio.VideoInfoStatus.Error:
                    break;
            }
        }

        /// <summary>
        /// Runs when a new video starts: a non-sport video unpins and hides the panel; a sport
        /// video unpins so OnHide really hides, resets the chat for the new room, pins again and
        /// reapplies the lock.
        /// </summary>
        private void ChangeQpId()
        {
            if (!_pageData.IsSportVideoNow)
            {
                _isFix = false;
                OnHide();
                return;
            }

            _isFix = false;
            OnHide();

            _isFix = false;
            SetFix(_isFix);
            
            Clear();

            InitChat();

            GetHistoryChatMsg();

            _isFix = true;
            SetFix(_isFix);
            
            // Reapplied after re-pinning, so a locked view saves the pin in isFixBeforeLock and
            // unpins again.
            var isLocked = YKVideoPlayManagerFactory.Ins.GetTheaterPlay().GetLockStatus();
            if (isLocked)
            {
                Lock();
            }
            else
            {
                UnLock();
            }
        }

        /// <summary>
        /// Calls base.OnHide directly to hide even when pinned, drops the subscriptions made in
        /// OnCreate, and Clear disconnects the room.
        /// </summary>
        public override void OnKill()
        {
            if (_isCreate == false)
            {
                return;
            }

            base.OnHide();
            base.OnKill();
            _isOnShow = false;
            _isCreate = false;


            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ViewLock,
                OnVideoViewLock);
            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ViewUnLock,
                OnVideoViewUnLock);

            VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged,
                OnDORDATORVideoInfoChanged);

            SportLiveChatEvent.MyChatContent -= MyChatContent;

            EventMgr.ShowSportLiveBlock -= ShowSportLiveBlock;

            Clear();
        }

        private void OnVideoViewLock(object obj)
        {
            Lock();
        }

        /// <summary>
        /// Saves the pin state, forces it off and disables the pin button until UnLock.
        /// </summary>
        private void Lock()
        {
            isFixBeforeLock = _isFix;

            if (_isFix)
            {
                _isFix = false;
                SetFix(_isFix);
            }

            _gSportsLiveChatPanel.ykbtn_fixYKButton.Interactable = false;
        }

        /// <summary>
        /// Restores the saved pin state, enables the button and realigns the panel.
        /// </summary>
        private void UnLock()
        {
            _isFix = isFixBeforeLock;
            SetFix(_isFix);
            _gSportsLiveChatPanel.ykbtn_fixYKButton.Interactable = true;

            RefreshPosition();
        }

        private void OnVideoViewUnLock(object obj)
        {
            UnLock();
        }

        /// <summary>
        /// Returns the content to empty at the top with following on, empties the data and panel in
        /// step, and disconnects the room.
        /// </summary>
        private void Clear()
        {
            _autoMoveEndTweener.Kill(false);

            conRectTransform.anchoredPosition = Vector2.zero;
            conRectTransform.sizeDelta = new Vector2(conRectTransform.sizeDelta.x, 0);
            isAutoMoveEnd = true;
            _gSportsLiveChatPanel.ykbtn_new.SetActiveBetter(false);

            ItemDatas.Clear();
            isConnecting = false;
            UiIrregularityUiScrollPanel.Clear();

            VRServiceManager.GetLiveChatService()
                .DisconnectRoom(null);
        }

        public void GetHistoryChatMsg()
        {
            // This object is the callback; success, failure and network error all continue to
            // ConnectRoom.
            mLiveChatService.GetChatLatestMsg(_pageData.LiveRoomId, this);
        }

        public void ConnectRoom()
        {
            // The message callback is set before connecting so no message arrives without a
            // handler.
            mLiveChatService.SetCallback(this.MsgCallback, ValleTra.LiveChatDefs.LiveChatMsgCallbackType.CommonMsgCallback);
            mLiveChatService.ConnectRoom(brariVio.DordatorPlayType.Live, _pageData.LiveRoomId,
                this.RoomConnectCallback);
            DordatorLog.LogInfo("[chat]", "ConnectRoom:" + _pageData.LiveRoomId);
        }

        #region 历史记录回调

        public void OnSuccess(object param)
        {
            // Anything other than LiveChatLatestMsgInfo is stored as null, which
            // RoomConnectCallback treats as no history.
            _liveChatLatestMsgInfo = param as DordatorVideo.LiveChatLatestMsgInfo;
            ConnectRoom();
        }

        public void OnFailed(int ret, string msg)
        {
            // A failed history fetch still connects, just without history to replay.
            ConnectRoom();
        }

        public void OnNetworkError()
        {
            ConnectRoom();
        }

        #endregion
    }
}
