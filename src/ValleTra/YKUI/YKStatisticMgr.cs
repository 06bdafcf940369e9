/*
 * Lazily created singleton that owns one instance of each statistic class, all built together when
 * it is constructed. It also holds the page-hold record time and template, which YkStatisticBase
 * reads and overwrites across page shows. The first GetInstance call builds the manager and every
 * statistic object, and later calls return those same objects. The getters only hand back the
 * instances created in InitStatistic.
 */
using System;

namespace ValleTra.YKUI {
    public class YKStatisticMgr {
        /// <summary>
        /// Stays null until the first GetInstance call.
        /// </summary>
        private static YKStatisticMgr _instance;
        private YkStatisticBase _statisticBase;
        private YKSelectFilmStatistic _statisticSelectFilm;
        private YKCardElementStatistic _statisticCardElement;
        private YKSecondPageStatistic _statisticSecondPage;
        private YKDownloadStatistic _statisticDownload;
        private YKVideoPlayStatistic _statisticVideoPlayPage;
        private YKPopViewStatistic _statisticPop;
        private YKSportSecondaryStatistic _statisticSportSecondary;

        /// <summary>
        /// 统计记录时间
        /// </summary>
        public long statisticRecordTime;

        /// <summary>
        /// 统计记录百灵-模版
        /// </summary>
        public string statisticRecordTmplt = String.Empty;

        /// <summary>
        /// The constructor builds every statistic object eagerly, so each getter returns a non-null
        /// object from the start.
        /// </summary>
        public YKStatisticMgr() {
            InitStatistic();
        }

        /// <summary>
        /// Checks for null and creates the instance on the first call, with no locking. All later
        /// calls return the same manager and therefore the same shared timer state.
        /// </summary>
        public static YKStatisticMgr GetInstance() {
            if (_instance == null) {
                _instance = new YKStatisticMgr();
            }
            return _instance;
        }

        /// <summary>
        /// Each statistic class gets exactly one object here, and that object is reused for the
        /// lifetime of the manager.
        /// </summary>
        private void InitStatistic() {
            _statisticBase = new YkStatisticBase();
            _statisticSelectFilm = new YKSelectFilmStatistic();
            _statisticCardElement = new YKCardElementStatistic();
            _statisticSecondPage = new YKSecondPageStatistic();
            _statisticDownload = new YKDownloadStatistic();
            _statisticVideoPlayPage = new YKVideoPlayStatistic();
            _statisticPop = new YKPopViewStatistic();
            _statisticSportSecondary=new YKSportSecondaryStatistic();
        }

        /// <summary>
        /// 公共统计
        /// </summary>
        public YkStatisticBase GetStatisticBase() {
            return _statisticBase;
        }

        /// <summary>
        /// 智能遥控器统计
        /// </summary>
        public YKSelectFilmStatistic GetSelectFilmStatistic() {
            return _statisticSelectFilm;
        }

        /// <summary>
        /// CardElement统计统计
        /// </summary>
        public YKCardElementStatistic GetCardElementStatistic() {
            return _statisticCardElement;
        }

        /// <summary>
        /// 影视二级页统计
        /// </summary>
        public YKSecondPageStatistic GetSecondPageStatistic() {
            return _statisticSecondPage;
        }

        /// <summary>
        /// 影视二级页-下载统计
        /// </summary>
        public YKDownloadStatistic GetDownloadStatistic() {
            return _statisticDownload;
        }

        /// <summary>
        /// 视频播放页统计
        /// </summary>
        public YKVideoPlayStatistic GetVideoPlayPageStatistic() {
            return _statisticVideoPlayPage;
        }

        public YKPopViewStatistic GetPopStatistic() {
            return _statisticPop;
        }

        public YKSportSecondaryStatistic GetSportSecondaryStatistic(){
            return _statisticSportSecondary;
        }
    }
}
