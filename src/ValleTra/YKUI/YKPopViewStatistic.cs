/*
 * Reports popup block shows and clicks against the page held in RPAGE.Current_RPAGE. When the
 * current page is the download page, ShowPopBlock first sets that shared page to the download
 * statistics rpage. ShowPopBlock also remembers the block it showed, so
 * OnPopRseatClickWithPreviousBLOCK can reuse it. The click methods pass rpage, block and rseat,
 * plus any position, custom dictionary and bstp, to the matching base methods.
 */
using System.Collections.Generic;

namespace ValleTra.YKUI
{
    public class YKPopViewStatistic : YkStatisticBase
    {
        /// <summary>
        /// The last block passed to ShowPopBlock. It stays empty until the first call, so clicks
        /// that use the previous block send an empty block before then.
        /// </summary>
        private string _cacheBlock = string.Empty;

        /// <summary>
        /// 展示弹窗，分为统计文档1.2.1中 41、42 这两个弹窗的Block展示
        ///  新增弹窗埋点都执行 OnShowBlock
        /// </summary>
        /// <param name="block"></param>
        public void ShowPopBlock(string block, string position = "", string blctmplt = "")
        {
            // 41 在下载界面展示的弹窗
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.DownloadPage)
            {
               // This overwrites the shared current rpage, so later popup clicks report the
               // download rpage until that field is set again.
               RPAGE.Current_RPAGE=YKStatisticMgr.GetInstance().GetDownloadStatistic().GetRpage();
               base.OnShowBlock(block, position, blctmplt);
            }
            else //42 新增弹窗实际上和选片界面的埋点一样
            {
                base.OnShowBlock(block, position, blctmplt);
            }
            _cacheBlock = block;
        }

        //点击退出播放，表明和Block相关
        public void ShowPopBlockWithCustomAndBSTP(string block, Dictionary<string, string> custom, string bstp, string blctTmplt)
        {
            // Unlike ShowPopBlock, this does not update _cacheBlock.
            base.OnShowBlockWithCustomAndBstp(block, custom, bstp, blctTmplt);
        }

        /// <summary>
        /// 点击不同按钮的统计1.2.2中
        /// 点击事件传入Rseat 和 block 两个key，传入的block来自于ShowPopBlock中的有效block参数
        /// </summary>
        /// <param name="block"></param>
        /// <param name="rseat"></param>
        public void OnPopRseatClick(string block, string rseat)
        {
            // rpage is read from the shared field at click time, not taken from the page that was
            // active when the block was shown.
            base.OnRseatClick(RPAGE.Current_RPAGE, block, rseat, string.Empty);
        }

        /// <summary>
        /// 点击事件传入Rseat,block传入 ShowPopBlock 的block
        /// 这种接口仅能用于防止跳舞点击时候的埋点，防止在点击后直接退出界面，导致block重置的问题
        /// </summary>
        /// <param name="rseat"></param>
        public void OnPopRseatClickWithPreviousBLOCK(string rseat)
        {
            base.OnRseatClick(RPAGE.Current_RPAGE, _cacheBlock, rseat, string.Empty);
        }
        #region PZ专用接口

        /// <summary>
        /// 该接口用于PZ弹窗中的每次点击
        /// 可能用于后续精确定位BossKey的播放
        /// </summary>
        public void OnPopClickWithPosition(string block, string rseat, string position)
        {
            base.OnRseatClickWithPosition(RPAGE.Current_RPAGE, block, rseat, position);
        }

        /// <summary>
        /// 该接口用于PZ弹窗中的退出点击
        /// </summary>
        public void OnPopRseatClickWithCustomAndBSTP(string block, string rseat, Dictionary<string, string> custom, string bstp)
        {
            base.OnRseatClickWithCustomAndBSTP(RPAGE.Current_RPAGE, block, rseat, custom, bstp);
        }

        /// <summary>
        /// 该接口用于PZ弹窗中的每次点击和对应的退出点击
        /// 退出和每次点击都需要传入Position 参数： 每次点击为列表序号，退出为推荐列表序号
        /// </summary>
        public void OnPopRseatClickWithPositionAndCustomAndBSTP(string block, string rseat, string position, Dictionary<string, string> custom, string bstp)
        {
            base.OnRseatClickWithPositionAndCustomAndBSTP(RPAGE.Current_RPAGE, block, rseat, position, custom, bstp);
        }

        #endregion
    }
}
