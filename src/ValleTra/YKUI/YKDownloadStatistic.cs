/*
 * Reports statistics for the download pages. SetStateType chooses between the downloading and
 * downloaded views, and GetRpage and GetListBlock turn that choice into page and list-block names.
 * The show and click methods pass those names to the statistics base methods; the downloaded
 * episodes block and the download-success event use fixed names instead. SetStateType should be
 * called before the page is shown, because until then _type holds the enum default.
 */
namespace ValleTra.YKUI
{
    /// <summary>
    /// 下载视频界面统计，包括了 
    /// 1. 下载视频界面
    /// 2. 下载完成视频界面
    /// 3. 金刚杵弹窗下的下载界面。
    /// </summary>
    public class YKDownloadStatistic : YkStatisticBase
    {
        /// <summary>
        /// Any value other than downloaded is treated as downloading by GetRpage and GetListBlock.
        /// </summary>
        private DownloadStateType _type;
       
        /// <summary>
        /// 设定是 下载视频界面 还是 下载完成视频界面
        /// </summary>
        /// <param name="type"></param>
        public void SetStateType(DownloadStateType type)
        {
            _type = type;
        }

        /// <summary>
        /// 界面展示时调用
        /// </summary>
        public void ShowDownloadPage()
        {
            base.OnShowPage(GetRpage(), string.Empty);
            base.OnShowBlock("function", string.Empty, string.Empty);
            // After the page and function block are shown, the panorama filter manager's UFO block
            // show is triggered.
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
        }

        //功能点击
        public void OnFunctionRseatClick(string rseat)
        {
            base.OnRseatClick(GetRpage(), "function", rseat, string.Empty);
        }

        /// <summary>
        /// 下载界面，删除点击
        /// </summary>
        /// <param name="rseat"></param>
        public void OnDownDeleteRseatClick(string rseat)
        {
            base.OnRseatClick(GetRpage(), "downDelete", rseat, string.Empty);
        }

        /// <summary>
        /// 下载完成调用一次
        /// </summary>
        public void OnDownloadSuccess()
        {
            // Uses the fixed downloading page and list names whatever _type is.
            base.OnRseatOver("downloading_pg", "downloadingList", "downloadSuccess");
        }

        //下载界面点击时调用
        public void OnDownloadingRseatClick(string rseat)
        {
            base.OnRseatClick(GetRpage(), GetListBlock(), rseat, string.Empty);
        }

        //完成界面点击时调用
        public void OnEpisodesRseatClick(string rseat)
        {
            base.OnRseatClick("downloaded_pg", "episodes", rseat, string.Empty);
        }

        //完成界面选集接口点击时调用
        public void OnEpisodesRseatClickWithPosition(string rseat, int position)
        {
            base.OnRseatClickWithPosition("downloaded_pg", "episodes", rseat, position.ToString());
        }

        //完成界面选集播放时调用；position的起始大于0
        public void OnEpisodesShowContent(string qpid, int position)
        {
            // rseat is play followed by the position, so position 3 gives play3. -1 is passed as
            // the data source type, with no custom dictionary.
            base.OnActionShowContent("downloaded_pg", "episodes", string.Format("play{0}", position), -1, qpid, string.Empty, null);
        }

        //埋列表模块调用
        public void ShowListBlock()
        {
            base.OnShowBlock(GetListBlock(), string.Empty, string.Empty);
        }

        public string GetRpage()
        {
            if (_type == DownloadStateType.downloaded)
                return "downloaded_pg";
            return "downloading_pg";
        }

        public string GetListBlock()
        {
            if (_type == DownloadStateType.downloaded)
                return "downloadedList";
            return "downloadingList";
        }

        /// <summary>
        /// 视频播放的埋点参数，这个是给视频播放的代码加载此参数用的
        /// 因为播放视频封装在一起，为了通用性，所以做了一个适配
        /// </summary>
        public void GetPlayStatisticInfo(out string rpage, out string block, out string fromUpType, string blockStr)
        {
            // The outputs are cleared and then overwritten. rpage follows _type, block is the
            // caller's string, and fromUpType is always download_list.
            rpage = string.Empty;
            block = string.Empty;
            fromUpType = string.Empty;

            rpage = GetRpage();
            block = blockStr;
            fromUpType = "download_list";
        }
    }
}
