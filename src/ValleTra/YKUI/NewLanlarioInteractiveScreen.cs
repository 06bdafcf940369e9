/*
 * Connects the interactive barrage screen to the model. Init wraps showDetailsCtrl.LanlarioModel
 * in ImplementnInteractiveComeBarrage, which LanlarioBarrageCtrl polls through GetNextMsg. On each
 * OnShow, when the room id differs from the last one seen, the model's message list is cleared and
 * the on-screen items are recycled.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class ImplementnInteractiveComeBarrage : LanlarioBarrageMsg
    {
        private YKLanlarioModel yKLanlarioModel;
        public ImplementnInteractiveComeBarrage(YKLanlarioModel yKLanlarioModel)
        {
            this.yKLanlarioModel = yKLanlarioModel;
        }
        /// <summary>
        /// Passes each poll straight through to the model.
        /// </summary>
        public BarrageMsg GetNextMsg()
        {
            return yKLanlarioModel.GetNextMsg();
        }
    }
    public class NewLanlarioInteractiveScreen
    {
        private ShowDetailsCtrl showDetailsCtrl;
        private ShowDetailsView showDetailsView;
        private LanlarioBarrageCtrl lanlarioBarrageCtrl;
        /// <summary>
        /// Starts at 0, so the first OnShow clears unless the request's room id is 0.
        /// </summary>
        private long roomId;
        BarrageMsg msg = new BarrageMsg();
        public NewLanlarioInteractiveScreen(ShowDetailsCtrl showDetailsCtrl)
        {
            this.showDetailsCtrl = showDetailsCtrl;
        }

        public void Init()
        {
            showDetailsView = showDetailsCtrl.MShowDetailsView;
            ImplementnInteractiveComeBarrage implement = new ImplementnInteractiveComeBarrage(showDetailsCtrl.LanlarioModel);
            lanlarioBarrageCtrl = showDetailsView.LanlarioInteractiveScreen.GetComponent<LanlarioBarrageCtrl>();
            lanlarioBarrageCtrl.Init(implement);
        }

        public void OnShow()
        {
            // Clearing both the queue and the screen keeps messages from the old room from showing
            // in the new one.
            if (roomId != showDetailsCtrl.MLanlarioRequest.RoomId)
            {
                DordatorLog.LogInfo("UNITY","roomid changed");
                showDetailsCtrl.LanlarioModel.ClearMsgList();
                lanlarioBarrageCtrl.ClearBarrageInScreen();
            }
            // Stored after the check so the next show compares against this room.
            roomId = showDetailsCtrl.MLanlarioRequest.RoomId;
        }
        public void OnHide()
        {
        }
        public void OnDestroy()
        {
        }
        public void OnMessage()
        {

        }
    }
}
