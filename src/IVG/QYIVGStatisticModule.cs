/*
 * Supplies statistics fields for interactive video, reading ids and the mode from the interact
 * center set through SetCenterInterface. While no center is set, including after ShutDown, the
 * getters return empty strings or "-1". The qpid of a button or player control is the file name of
 * the play block that its switch-video action leads to, found in the current index file. The
 * module also tracks whether the last return to the main video was manual, passes that flag to a
 * callback, and logs an auto-return click when it was not manual.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IVG.Protocol;
using ValleTra;
using ValleTra.YKUI;

namespace IVG
{
    public class QYIVGStatisticModule : IVGModuleInterface,IVGStatisticInterface
    {
        private IVGInteractCenterInterface mCenter = null;
        /// <summary>
        /// Set by setManualSwitchVideo and cleared at the end of every onExploreAutoBackToMainVideo
        /// call.
        /// </summary>
        private bool mManualSwitch = false;
        /// <summary>
        /// Scratch list reused by getQpid and cleared at the start of each call.
        /// </summary>
        private List<string> strlist = new List<string>();

        public QYIVGStatisticModule()
        {
            
        }
        public void SetCenterInterface(IVGInteractCenterInterface center)
        {
            mCenter = center;
        }

        public string getAid()
        {
            string vid = mCenter == null?string.Empty:mCenter.GetAlbumVideoId;
            // The album id is blanked when it equals the main video id; for example, both being
            // "123" gives "".
            if (vid == getIamvid())
            {
                vid = string.Empty;
            }
            return vid;
        }

        public string getSqpid()
        {
            return mCenter == null?string.Empty:mCenter.GetCurPlayVideoId;
        }

        public string getIamvid()
        {
            return mCenter == null?string.Empty:mCenter.GetMainVideoId;
        }
        public string getHd_type()
        {
            // Mode codes: album "1", explore "0", BlackCat "901", and "-1" for no center or any
            // other mode.
            if (mCenter == null) 
            {
                return "-1";
            }
            if (mCenter.GetMode == IXVAFENInteractMode.AlbumMode)
            {
                return "1";
            }
            else if (mCenter.GetMode == IXVAFENInteractMode.ExploreMode)
            {
                return "0";
            }
            else if (mCenter.GetMode == IXVAFENInteractMode.BlackCatMode)
            {
                return "901";
            }
            return "-1";
        }

        public string getInteractGuideVideoId()
        {
            return mCenter == null?string.Empty:mCenter.GetInteractGuideVideoId;
        }

        public string getInteractEndVideoId()
        {
            return mCenter == null?string.Empty:mCenter.GetInteractEndVideoId;
        }
		
		public void setManualSwitchVideo(bool manual)
		{
			mManualSwitch = manual;
		}

        public string getQpid(IXVAFENIndexInteractBlock ib)
        {
            strlist.Clear();
            if (ib == null || mCenter == null)
            {
                return string.Empty;
            }
            IXVAFENProtocolInteractFileData ifo = mCenter.GetCurInteractFileData;
            if (ifo == null) 
            {
                return string.Empty;
            }
            // Only the block whose interact file is currently loaded yields qpids; any other block
            // gives an empty string.
            if (ifo.GetInteractBlockId.Equals(ib.mBlockId)) 
            {
                //获取按钮qpId
                string qpId = string.Empty;
                // Buttons without a qpid are skipped, and the rest are joined with commas, so
                // qpids "a" and "b" give "a,b".
                foreach (IXVAFENInteractButton btn in ifo.mButtons) 
                {
                    qpId = getBtnQpid (btn);
                    if (string.IsNullOrEmpty (qpId))
                    {
                        continue;
                    }
                    strlist.Add (qpId);
                }
                StringBuilder sb = new StringBuilder (); 
                for (int i = 0; i < strlist.Count; i++)
                {
                    sb.Append (strlist[i]); 
                    if (i != strlist.Count -1) 
                    { 
                        sb.Append (',');
                    } 
                }
                return sb.ToString ();
            }
            return string.Empty;
        }

        public string getBtnQpid(IXVAFENInteractButton btn)
        {
            if (btn == null)
            {
                return string.Empty;
            }
            List<IXVAFENInteractBaseAction> aclist = btn.mActions;
            // The first action that yields a non-empty qpid decides the result.
            foreach (IXVAFENInteractBaseAction action in aclist)
            {
                string retStr = GetQpidWithAction(action);
                if (!string.IsNullOrEmpty(retStr))
                {
                    return retStr;
                }
            }
            return string.Empty;
        }

        public string getCtrlPlayerQpid(IXVAFENProtocolInteractCtrlPlayer ctrl)
        {
            if (ctrl == null)
            {
                return string.Empty;
            }
            List<IXVAFENInteractBaseAction> aclist = ctrl.mActions;
            foreach (IXVAFENInteractBaseAction action in aclist)
            {
                string retStr = GetQpidWithAction(action);
                if (!string.IsNullOrEmpty(retStr))
                {
                    return retStr;
                }
            }
            return string.Empty;
        }

        private string GetQpidWithAction(IXVAFENInteractBaseAction action)
        {
            if (action == null || mCenter == null)
            {
                return string.Empty;
            }
            IXVAFENProtocolIndexFileData indexData = mCenter.GetCurIndexFileData;
            if (indexData == null) 
            {
                return string.Empty;
            }
            // Only switch-video actions give a qpid, and only when their next play block id is
            // found in the index file.
            if (action is IXVAFENInteractSwitchVideoAction)
            {
                IXVAFENInteractSwitchVideoAction ac = action as IXVAFENInteractSwitchVideoAction;
                string playblockId = ac.NextPlayBlockId();
                IXVAFENIndexPlayBlock block = indexData.FindPlayBlock(playblockId);
                if (block != null)
                {
                    return block.mFileName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// All three outputs stay empty unless the block matches the currently loaded interact
        /// file.
        /// </summary>
        public void getPageBlockSeat(IXVAFENIndexInteractBlock ib, out string rpage, out string block, out string rseat)
        {
            rpage = string.Empty;
            block = string.Empty;
            rseat = string.Empty;
            if (ib == null || mCenter == null)
            {
                return;
            }
            IXVAFENProtocolInteractFileData ifo = mCenter.GetCurInteractFileData;
            if (ifo == null)
            {
                return;
            }
            if (ifo.GetInteractBlockId.Equals (ib.mBlockId))
            {
                rpage = ifo.mRpage;
                block = ifo.mBlock;
                rseat = ifo.mRseat;
            }
        }

        public void onExploreAutoBackToMainVideo(Action<bool> callback)
        {
            YKVideoPlayPageData pageData = YkDataManager.GetInstance().GetPageData(ValleTra.YKUI.YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            IVGStatisticInterface statisticInf = pageData.GetStatisticInterface;
            if (statisticInf != null)
            {
                // The auto-return click statistic is sent only when the switch was not manual. The
                // callback then receives the flag, with true meaning manual.
                if (!mManualSwitch)
                {	
                    DordatorLog.LogInfo("QYIVGStatisticModule", "onExploreAutoBackToMainVideo() trigger auto statistic");
                    long rootqpid = pageData.CurVideoDataProvider.GetCurrentVideoQpId;
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControlWithIVG(YKVideoPlayStatistic.ConsoleWidgetType.hdZdBack,rootqpid.ToString (), "play_control");
                }
                else
                {
                    DordatorLog.LogInfo("QYIVGStatisticModule", "onExploreAutoBackToMainVideo() trigger manual statistic");
                }
                if (callback != null)
                {
                    callback(mManualSwitch);
                }
            }
            else
            {
                DordatorLog.LogError("QYIVGStatisticModule", "onExploreAutoBackToMainVideo() Interface is Null");
            }
            // The flag is reset on every call, even when the statistic interface is missing and
            // the callback is not invoked.
            mManualSwitch = false;
        }

        public void ShutDown()
        {
            mCenter = null;
        }
    }
}
