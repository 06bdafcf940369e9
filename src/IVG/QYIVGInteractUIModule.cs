/*
 * Chooses the interactive video overlay for an interact block from the block's UI id. It fills a
 * data object of the matching style with the buttons, controls, local path, block and executer,
 * and passes it to YkVideoInteractiveVideo.Show. Once a recognised id has been shown, it sends a
 * message to the cached video play page, and the message key depends on the interact mode. Hiding
 * the overlay and asking for its current block are passed on to the same YkVideoInteractiveVideo.
 * The module keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using IVG.Protocol;
using ValleTra;
using ValleTra.YKUI;

namespace IVG
{
    public class QYIVGInteractUIModule
    {
        public QYIVGInteractUIModule()
        {
        }

        public void ShowInteractBlockUI(IXVAFENInteractMode mode, IVGInteractExecuter executer, IXVAFENIndexInteractBlock block, IXVAFENProtocolInteractFileData fileData, List<IXVAFENInteractButton> buttons, List<IXVAFENProtocolBaseInteractCtrl> ctrls,string localpath)
        {
            // Only executer, block and fileData are checked here; buttons and ctrls are handed to
            // the UI data as they come.
            if (executer == null || block == null || fileData == null) 
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, "executer == null || block == null || fileData == null");
                return;
            }
            string uid = block.UIId;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "ShowInteractBlockUI() uid=" + uid);
            // check stays true only when one of the known UI ids below is shown, and only then is
            // the show message sent.
            bool check = true;
            // Each "UI00NN" id and its "luaNNN" counterpart select the same style, for example
            // UI0005 and lua005 both give the explore-normal overlay.
            if (uid.Equals("UI0005") || uid.Equals("lua005"))
            {
                ExploreNormalData data = new ExploreNormalData();
                data.Style = IVGUIStyle.ExploreNormal;
                data.Title = block.mDes;
                data.Buttons = buttons;
                data.Ctrls = ctrls;
                data.mLocalpath = localpath;
                data.CurInteractBlock = block;
                IXVAFENProtocolInteractCtrlPlayer player =  executer.FindPlayerCtrl(ctrls);
                // The picture is the player control's URL when such a control exists and its URL
                // is non-empty; otherwise it is an empty string.
                data.Pic = (player!=null && !string.IsNullOrEmpty(player.playerUrl))?player.playerUrl:string.Empty;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgDebug, "ShowInteractBlockUI() playerURL=" + data.Pic);
                data.Executer = executer;
                YkVideoInteractiveVideo.Show(data);
            }
            else if (uid.Equals("UI0001") || uid.Equals("UI0002") || uid.Equals("UI0003") || uid.Equals("UI0004")
                || uid.Equals("lua002") || uid.Equals("lua001") || uid.Equals("lua003") || uid.Equals("lua004"))
            {
                PlotNormalData data = new PlotNormalData();
                data.Style = IVGUIStyle.PlotNormal;
                // Ids containing "002" or "004" (UI0002, UI0004, lua002, lua004) show no title;
                // UI0001, UI0003, lua001 and lua003 take the file's title.
                data.Title = (uid.IndexOf("002") != -1 || uid.IndexOf("004") != -1) ? string.Empty:fileData.GetTitle;
                data.Buttons = buttons;
                data.Ctrls = ctrls;
                data.Executer = executer;
                data.mLocalpath = localpath;
                data.CurInteractBlock = block;
                YkVideoInteractiveVideo.Show(data);
            }
            else if (uid.Equals("UI0013") || uid.Equals("UI0014") || uid.Equals("lua013") || uid.Equals("lua014")) 
            {
                PlotNormalData data = new PlotNormalData();
                data.Style = IVGUIStyle.PlotFourButton;
                // Only UI0014 and lua014 contain "14", so they show no title, while UI0013 and
                // lua013 show the file's title.
                data.Title = (uid.IndexOf("14") != -1) ? string.Empty : fileData.GetTitle;
                data.Buttons = buttons;
                data.Ctrls = ctrls;
                data.mLocalpath = localpath;
                data.Executer = executer;
                data.CurInteractBlock = block;
                YkVideoInteractiveVideo.Show(data);
            }
            else if (uid.Equals("UI0010") || uid.Equals("lua010"))
            {
                // The multi-viewport style uses the base data type and sets no title.
                InterBaseData data = new InterBaseData();
                data.Style = IVGUIStyle.MultiViewPort;
                data.Buttons = buttons;
                data.Ctrls = ctrls;
                data.mLocalpath = localpath;
                data.Executer = executer;
                data.CurInteractBlock = block;
                YkVideoInteractiveVideo.Show(data);
            }
            else
            {
                // For an unknown id nothing is shown and no show message is sent.
                check = false;
                DordatorLog.LogError(YKDebugLogPrefix.s_ivgDebug, string.Format("ShowInteractBlockUI() Fatal Error Never be there UnSupport Uid={0},contine to play.",uid));
            }
            if (check)
            {
                this.SendInteractiveUIShowMessage(uid, mode);
            }
        }

        /// <summary>
        /// The overlay is hidden only when it is currently showing; param is not read.
        /// </summary>
        public void HideInteractUI(object param)
        {
            if (YkVideoInteractiveVideo.IsShow())
            {
                YkVideoInteractiveVideo.Hide();
            }
        }

        public IXVAFENIndexInteractBlock GetInteractUICurrentBlock()
        {
            return YkVideoInteractiveVideo.GetCurrentInteractBlock();
        }

        private void SendInteractiveUIShowMessage(string uistyle, IXVAFENInteractMode mode)
        {
            // Album mode sends InteractiveUIShow; every other mode, explore included, sends
            // InteractiveUIExploreShow to the same play page.
            if (mode == IXVAFENInteractMode.AlbumMode)
            {
                UIMessageData uimsgData = new UIMessageData(MessageKey.InteractiveUIShow, null);
                YKPageManager.GetInstance().GetYKPage<global::ValleTra.YKUI.YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(uimsgData);
            }
            else
            {
                UIMessageData uimsgData = new UIMessageData(MessageKey.InteractiveUIExploreShow, null);
                YKPageManager.GetInstance().GetYKPage<global::ValleTra.YKUI.YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(uimsgData);
            }
        }
    }
}
