/*
 * Feeds the "entered" barrage. ImplementnComeBarrage exposes YKLanlarioModel's come-message queue
 * to LanlarioComeBarrageCtrl. After Init, NewLanlarioComeScreen requests the current user's roles
 * info on the first OnShow and whenever the room id has changed. On a room change it first clears
 * queued and on-screen come messages. OnSuccess turns the info into a BarrageMsg with the text "
 * 进来了" and queues it.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ValleTra.YKUI
{
    public class ImplementnComeBarrage : LanlarioComeBarrageMsg
    {
        private YKLanlarioModel yKLanlarioModel;
        /// <summary>
        /// Keeps the model and passes each GetNextComeMsg call through to it.
        /// </summary>
        public ImplementnComeBarrage(YKLanlarioModel yKLanlarioModel)
        {
            this.yKLanlarioModel = yKLanlarioModel;
        }
        public BarrageMsg GetNextComeMsg()
        {
            return yKLanlarioModel.GetNextComeMsg();
        }
    }
    public class NewLanlarioComeScreen : LoginService.IRequestCallback
    {
        private ShowDetailsCtrl showDetailsCtrl;
        private ShowDetailsView showDetailsView;
        private LanlarioComeBarrageCtrl lanlarioComeBarrageCtrl;
        private YKLanlarioModel yKLanlarioModel;
        private long roomId;

        private int badge_level;
        private int guard_level;

        private bool mIsFirstShow = true;
        public NewLanlarioComeScreen(ShowDetailsCtrl showDetailsCtrl)
        {
            this.showDetailsCtrl = showDetailsCtrl;
        }
        public void Init()
        {
            yKLanlarioModel = YKLanlarioModel.Instance;
            showDetailsView = showDetailsCtrl.MShowDetailsView;
            ImplementnComeBarrage implement = new ImplementnComeBarrage(yKLanlarioModel);
            lanlarioComeBarrageCtrl = showDetailsView.LanlarioComeScreen.GetComponent<LanlarioComeBarrageCtrl>();
            lanlarioComeBarrageCtrl.Init(implement);
            // Resetting the flag makes the next OnShow request again, even for the same room.
            mIsFirstShow = true;
        }

        public void OnShow()
        {
            if (mIsFirstShow)
            {
                //第一次进入，需要请求一次用户信息
                SendMsg(showDetailsCtrl.MLanlarioRequest.RoomId);
                mIsFirstShow = false;
            }
            else if (roomId != showDetailsCtrl.MLanlarioRequest.RoomId)
            {
                yKLanlarioModel.ClearComeMsgList();//当奇秀房间改变时，清除上麦房间弹幕，并销毁上麦房间弹幕
                lanlarioComeBarrageCtrl.ClearBarrageInComeScreen();
                SendMsg(showDetailsCtrl.MLanlarioRequest.RoomId);//请求上麦人员的信息
            }
            // Stored after the checks so the next show compares against this room.
            roomId = showDetailsCtrl.MLanlarioRequest.RoomId;
        }
        private void SendMsg(long roomId)
        {
            // Results come back through OnSuccess; OnFailed and OnNetworkError do nothing, so no
            // message is queued.
            VRServiceManager.GetLoginService().GetLanlaRioUser().PrepareRolesInfo(roomId, this);
        }
        public void OnHide()
        {

        }
        public void OnDestroy()
        {
        }
        /// <summary>
        /// 获取信息成功
        /// </summary>
        public void OnSuccess(object param)
        {
            DordatorVideo.LanlarioRolesInfo body = (DordatorVideo.LanlarioRolesInfo)param;
            BarrageMsg msg = new BarrageMsg();
            // Identity is badge text, then guard text, then nickname, the same format the voice
            // chat uses.
            msg.charm_level = body.charm_level.ToString();
            string badge_level = LanlarioHelper.BadgeConversion(body.badge_level);
            string guardLevel = LanlarioHelper.GuardConversion(body.guardLevel);
            msg.barrageMessage = " 进来了";
            msg.user_identify =badge_level+guardLevel+ body.nick_name;
            // Queued in the model, where the come barrage controller pulls it through the adapter.
            yKLanlarioModel.addComeMsg(msg);
        }
        /// <summary>
        /// 信息获取失败
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="msg"></param>
        public void OnFailed(int ret, string msg)
        { }

        /// <summary>
        /// 网络异常
        /// </summary>
        public void OnNetworkError()
        { }
    }
}
