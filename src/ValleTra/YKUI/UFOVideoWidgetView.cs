/*
 * Links a live video to its room's chat: when shown with room data, it connects to that room and
 * forwards every received comment to the barrage view. The connection is replaced only when the
 * room id changes and is closed on kill; hiding leaves it open. mData is shared with the message
 * callback, which reads the 360-video flag from it.
 */
using System.Collections;
using UnityEngine;
using ValleTra.GALDELOR;
using ValleTra.LiveChatDefs;
using ValleTra.UFO;

namespace ValleTra.YKUI
{
    /// <summary>
    /// The live room's chat link while a live video plays: it joins the room named by its
    /// YKUFOViewData and hands the comments it receives to the UFO barrage view.
    /// </summary>
    public class UFOVideoWidgetView : YKBaseView
    {
        private YKUFOViewData mData;
        private UFOVideoDataController mDataController;
        private readonly ArrayList mMsgList = new ArrayList();

        public override string AbName
        {
            get { return "yk_ufonow"; }
        }

        public override string AssetName
        {
            get { return "YKUFONow"; }
        }

        public override void OnCreate()
        {
            viewTransform.SetParent(YKRootReference.Ins.UFOCanvasRoot);
            viewTransform.localScale = Vector3.one;
        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            YKUFOViewData ufoData = data == null ? null : data.content as YKUFOViewData;
            if (ufoData != null)
            {
                // The null check runs first, so mData.mRoomId is read only once a controller
                // exists, and mData is always set by then.
                if (mDataController == null || mData.mRoomId != ufoData.mRoomId)
                {
                    Disconnect();
                    mDataController = new UFOVideoDataController(ufoData.mRoomId);
                    mDataController.ConnectRoom(OnChatMessage);
                }
                mData = ufoData;
            }
            // With no new room data, the last data decides visibility; a first show without data
            // stays hidden.
            viewGameobject.SetActive(mData != null && mData.mNeedToShow);
        }

        private void OnChatMessage(LiveChatReceievedMessage msg)
        {
            lock (mMsgList.SyncRoot)
            {
                mMsgList.Add(msg);
            }
            // The same growing list is sent each time, so the barrage view gets every message
            // received so far.
            ShowBarrageParams param = new ShowBarrageParams();
            param.Is360Video = mData != null && mData.mIs360Video;
            param.List = mMsgList;
            YKViewManager.GetInstance().SendMessageToView(YKViewType.YKUFOBarrage, new UIMessageData(MessageKey.YKShowUFOBarrage, param));
        }

        public override void OnHide()
        {
            viewGameobject.SetActive(false);
        }

        public override void OnKill()
        {
            Disconnect();
            base.OnKill();
        }

        /// <summary>
        /// Clearing the controller makes the next OnShow with room data connect again.
        /// </summary>
        private void Disconnect()
        {
            if (mDataController != null)
            {
                mDataController.DisConnectRoom();
                mDataController = null;
            }
        }
    }
}
