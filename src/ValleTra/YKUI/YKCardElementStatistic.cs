/*
 * Builds click and play statistics for card elements. It reads the current page type from the page
 * manager and picks rpage, block, rseat, block position and data source type for that page. Main,
 * second and sport pages take their values from the select-film, second-page and sport statistics
 * objects, which are fetched lazily from the statistics manager and cached. Search and history
 * pages use fixed strings. SetCardElementStatisticData must come before main-page clicks and
 * clicks whose data source type is 2, because those read the stored card. GetPlayStatisticInfo
 * returns the same values as out parameters for playback code.
 */
namespace ValleTra.YKUI
{
    /// <summary>
    /// 组件点击通用统计，不同与page界面的统计，更像一个通用统计类
    /// 1. 转移了原先组建中自定义统计的代码
    /// 2. 该统计类不应该有修改的需求，因为对于所有的组件都是这种统计方式
    /// 3. 除非后续需要加入区分组件的逻辑处理时，可修改这个通用类实现统计
    /// </summary>
    public class YKCardElementStatistic : YkStatisticBase
    {
        /// <summary>
        /// Card data and module id from SetCardElementStatisticData. They are read for the
        /// main-page rseat and for the type-2 pingback dictionaries.
        /// </summary>
        private SquareInterface _data;
        private int _moduleId;

        private YKSelectFilmStatistic _selectFilm = null;//选片统计存储
	    private YKSelectFilmStatistic selectFilmStatistic
	    {
		    get
		    {
			    // Fetched on first access and kept afterwards; the manager is not asked again once
			    // a value is cached. The two properties below cache the same way.
			    if(_selectFilm == null)
			    {
				    _selectFilm = YKStatisticMgr.GetInstance().GetSelectFilmStatistic();
			    }
			    return _selectFilm;
		    }
	    }

        private YKSecondPageStatistic _secondPage = null; //二级页统计存储
	    private YKSecondPageStatistic secondPageStatistic
	    {
		    get
		    {
			    if (_secondPage == null)
			    {
				    _secondPage = YKStatisticMgr.GetInstance().GetSecondPageStatistic();
			    }
			    return _secondPage;
		    }
	    }

	    private YKSportSecondaryStatistic _sportSecondaryStatisticValue = null;
	    private YKSportSecondaryStatistic _sportSecondaryStatistic
	    {
		    get
		    {
			    if (_sportSecondaryStatisticValue == null)
			    {
				    _sportSecondaryStatisticValue = YKStatisticMgr.GetInstance().GetSportSecondaryStatistic();
			    }
			    return _sportSecondaryStatisticValue;
		    }
	    }

        /// <summary>
        /// Required before main-page clicks and before clicks with data source type 2, because both
        /// paths dereference _data.
        /// </summary>
        public void SetCardElementStatisticData(SquareInterface data, int moduleId)
        {
            _data = data;
            _moduleId = moduleId;
        }

		//指定相对位置，Qpid
		public void OnCardElementRseatClick(
		    string rpage,
            string block,
            string rseat,
            string position,
            string qpid)
		{
			// There are three paths. A data source type of -1 (search, history or an unlisted
			// page) sends the plain position and qpid click. A type of 2 adds the card pingback as
			// T20 and Babel dictionaries. Any other type sends the click with that type. For
			// example, a second-page card reporting 2 takes the custom path. GetDataSourceType
			// re-reads the current page on each call.
			if (GetDataSourceType() != -1)
			{
                if (GetDataSourceType() == 2)
                {
                    base.OnRseatClickWithPositionAndQipiIdAndCustom(rpage, block, rseat, position, qpid, GetDataSourceType(), GetBlockPosition(), _data.Pingback.ToT20Dict(), _data.Pingback.ToBabelDict());
                }
                else
                {
                    base.OnRseatClickWithPositionAndQipiIdAndCRType(rpage, block, rseat, position, qpid, GetDataSourceType(), GetBlockPosition());
                }
            }
            else
            {
                base.OnRseatClickWithPositionAndQipiId(rpage, block, rseat, position, qpid, GetBlockPosition());
            }
		}

        //自动适配页面的rpage block rseat
        //指定相对位置，Qpid
        public void OnCardElementRseatClick(string position, string qpId)
        {
            // Only rpage, block and rseat are filled from the current page; position and qpid are
            // the caller's.
            string rpage = GetRpage();
            string block = GetBlock();
            string rseat = GetRseat();
            OnCardElementRseatClick(rpage, block, rseat, position, qpId);
        }

        //自动适配页面的rpage block rseat
        //指定相对自己的Position
        public void OnCardElementRseatClick()
        {
            // Unlike the overloads above, this sends a plain rseat click that uses the block
            // position as its position and carries no qpid or data source type.
            string rpage = GetRpage();
            string block = GetBlock();
            string rseat = GetRseat();
            string position = GetBlockPosition();
            OnRseatClick(rpage, block, rseat, position);
        }

		/// <summary>
		/// A page type outside these cases falls through to an empty string. GetBlock, GetRseat and
		/// GetBlockPosition share this default.
		/// </summary>
		private string GetRpage()
        {
            switch (YKPageManager.GetInstance().GetCurrentPageType())
            {
                case YKPageType.MainPage:
                    return selectFilmStatistic.GetRpage();
                case YKPageType.SearchPage:
                    return "search_pg";
                case YKPageType.HistoryPage:
                    return "history_pg";
                case YKPageType.SecondPage:
                    return secondPageStatistic.GetRpage();
                case YKPageType.SportPage:
                    return _sportSecondaryStatistic.Rpage;
            }
            return string.Empty;
        }

        private string GetBlock()
        {
            switch (YKPageManager.GetInstance().GetCurrentPageType())
            {
                case YKPageType.MainPage:
                    return selectFilmStatistic.GetBlock();
                case YKPageType.SearchPage:
                    return "searchResult";
                case YKPageType.HistoryPage:
                    return "historyList";
                case YKPageType.SecondPage:
                    return secondPageStatistic.GetBlock();
                case YKPageType.SportPage:
                    return "sports_play";
            }
            return string.Empty;
        }

        private string GetRseat()
        {
            switch (YKPageManager.GetInstance().GetCurrentPageType())
            {
                // Only the main page varies its rseat, through GetMainPageRseat. Every other
                // listed page reports play.
                case YKPageType.MainPage:
                    return GetMainPageRseat();
                case YKPageType.SearchPage:
                    return "play";
                case YKPageType.HistoryPage:
                    return "play";
                case YKPageType.SecondPage:
                    return "play";
                case YKPageType.SportPage:
                    return "play";
            }
            return string.Empty;
        }

        private string GetBlockPosition()
        {
            switch (YKPageManager.GetInstance().GetCurrentPageType())
            {
                case YKPageType.MainPage:
                    return selectFilmStatistic.GetBlockPosition();
                case YKPageType.SearchPage:
                    return string.Empty;
                case YKPageType.HistoryPage:
                    return string.Empty;
                case YKPageType.SecondPage:
                    return secondPageStatistic.GetBlockPosition();
                case YKPageType.SportPage:
                    return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// -1 means no data source type. Search, history and unlisted pages give -1, and the other
        /// pages defer to their statistics objects.
        /// </summary>
        private int GetDataSourceType()
        {
            switch (YKPageManager.GetInstance().GetCurrentPageType())
            {
                case YKPageType.MainPage:
                    return selectFilmStatistic.GetCacheCardDataSourceType();
                case YKPageType.SearchPage:
                    return -1;
                case YKPageType.HistoryPage:
                    return -1;
                case YKPageType.SecondPage:
                    return secondPageStatistic.GetDataSourceType();
                case YKPageType.SportPage:
                    return _sportSecondaryStatistic.DataSourceType;
            }
            return -1;
        }

        private string GetMainPageRseat()
        {
            // Returns click for a KuaiSuRuKou square, for a BoDan square whose module passes
            // CheckCanShowTopic, or for a sport square entrance. For example, a BoDan card whose
            // module fails that check gets play.
            if ((_data.squareType == PsSquareType.KuaiSuRuKou)
                || (_data.squareType == PsSquareType.BoDan && WidgetModuleUtils.CheckCanShowTopic(_moduleId))
                || (SportSquareEntrance.IsEntrance(_data)))
            {
                return "click";
            }
            return "play";
        }

        /// <summary>
        /// 视频播放的埋点参数，这个是给视频播放的代码加载此参数用的
        /// 因为播放视频封装在一起，为了通用性，所以做了一个适配
        /// </summary>
        public void GetPlayStatisticInfo(
            out string rpage,
            out string block,
            out string rseat,
            out string formUpType,
            out int stype,
            out string moduleId)
        {
            // Every string output starts empty, so unlisted page types, and the search and history
            // cases that never set moduleId, return empty strings.
            rpage = string.Empty;
            block = string.Empty;
            rseat = string.Empty;
            formUpType = string.Empty;
            moduleId = string.Empty;

            int dataSourceType = GetDataSourceType();
            // stype is computed before the switch, so it is filled for every page type, including
            // unlisted ones.
            stype = ParseDataSourceType(dataSourceType);

            switch (YKPageManager.GetInstance().GetCurrentPageType())
            {
                case YKPageType.MainPage:
                    {
                        // The main page reads the select-film statistics straight from the manager
                        // rather than through the cached property.
                        rpage = YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetRpage();
                        block = YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetBlock();
                        rseat = GetRseat();
                        formUpType = "homepage";
                        moduleId = YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetModuleId();
                        break;
                    }
                case YKPageType.SecondPage:
                    {
                        rpage = YKStatisticMgr.GetInstance().GetSecondPageStatistic().GetRpage();
                        block = YKStatisticMgr.GetInstance().GetSecondPageStatistic().GetBlock();
                        rseat = GetRseat();
                        YKSecondPageStatistic.SecondStatisticType type
                            = YKStatisticMgr.GetInstance().GetSecondPageStatistic().type;
                        // formUpType follows the second-page mode: entrance gives quick_list, more
                        // gives more_list, and anything else (topic) gives topic_list.
                        if (type == YKSecondPageStatistic.SecondStatisticType.entrance)
                        {
                            formUpType = "quick_list";
                        }
                        else if (type == YKSecondPageStatistic.SecondStatisticType.more)
                        {
                            formUpType = "more_list";
                        }
                        else
                        {
                            formUpType = "topic_list";
                        }
                        // moduleId comes from the select-film statistics here and on the sport
                        // page too.
                        moduleId = YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetModuleId();
                        break;
                    }
                case YKPageType.SearchPage:
                    {
                        rpage = "search_pg";
                        block = "searchResult";
                        rseat = GetRseat();
                        formUpType = "search_list";
                        break;
                    }
                case YKPageType.HistoryPage:
                    {
                        rpage = "history_pg";
                        block = "historyList";
                        rseat = GetRseat();
                        formUpType = "history_list";
                        break;
                    }
                case YKPageType.SportPage:
                    {
                        // The sport page reuses GetRpage and GetBlock, which yield the sport
                        // statistic's Rpage and sports_play.
                        rpage = GetRpage();
                        block = GetBlock();
                        rseat = GetRseat();
                        formUpType = "sport_list";
                        moduleId = YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetModuleId();
                        break;
                    }

            }
        }

    }
}
