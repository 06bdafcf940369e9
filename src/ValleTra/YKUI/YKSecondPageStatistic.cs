/*
 * Tracks statistics for the second-level page in one of three modes. SetMoreData, SetTopicData and
 * SetEntranceId each store their key and switch _type. The mode decides rpage, template, block,
 * data source type, block template and block position. GetRpage, GetBlock and GetDataSourceType
 * return empty or -1 unless the page manager reports the second page. More and topic modes report
 * page and block through ShowRpage. Entrance mode reports the page through ShowEntrancePage and
 * each card's block through ShowEntranceBlock. A more card whose parsed data source type is 2
 * flags a delayed block show, and ShowModuleBlockWithContent completes it with comma-joined
 * pingback values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class YKSecondPageStatistic : YkStatisticBase
    {
        /// <summary>
        /// The mode is whichever of SetMoreData, SetTopicData or SetEntranceId was called last.
        /// </summary>
        public enum SecondStatisticType
        {
            more,
            topic,
            entrance
        }

        /// <summary>
        /// In more mode, GetRpage and GetBlock dereference this card, so SetMoreData needs a
        /// non-null card before they run.
        /// </summary>
        private DordatorVideo.CardItem _cacheMoreCard; //存储MoreID对应的Card信息，topic特殊处理
        private long _topicQipuId;  //topicID，topic特殊处理
        private int _entranceId;    //存储快速入口id
        private DordatorVideo.CardItem _cacheEntranceCard; //快速入口id点击时，对应的Card信息
        /// <summary>
        /// Set only by ShowEntrancePage. SetEntranceCardId, ShowEntranceBlock and entrance-mode
        /// GetRpage read it, so the entrance page must be shown first.
        /// </summary>
        private PsPage _entrancePage; //快速入口id点击时，对应的Page信息

        //统计的类型
        private SecondStatisticType _type;

        public SecondStatisticType type
        {
            get { return _type; }
        }

        #region 二级界面传数据设置

        /// <summary>
        /// Each setter switches the mode but leaves the other modes' fields as they were.
        /// </summary>
        public void SetMoreData(DordatorVideo.CardItem card)
        {
            _cacheMoreCard = card;
            _type = SecondStatisticType.more;
        }

        public void SetTopicData(long qpId)
        {
            _topicQipuId = qpId;
            _type = SecondStatisticType.topic;
        }

        public void SetEntranceId(int entranceId)
        {
            _entranceId = entranceId;
            _type = SecondStatisticType.entrance;
        }

        #endregion

        #region 每个block的卡片设置

        /// <summary>
        /// Ignored outside entrance mode. It needs _entrancePage from ShowEntrancePage to look up
        /// the card.
        /// </summary>
        public void SetEntranceCardId(int cardId)
        {
            if (type != SecondStatisticType.entrance)
            {
                return;
            }
            _cacheEntranceCard = _entrancePage.GetCardItemById(cardId);
        }

        #endregion

        #region show 统计调用方法

        public void ShowRpage()
        {
            // Entrance mode returns here; it reports through ShowEntrancePage and
            // ShowEntranceBlock instead.
            if (_type == SecondStatisticType.entrance) return;
            base.OnShowPage(GetRpage(), GetTmplt());
            ShowBlockAndCRType();//bt0
            base.OnShowBlock("function", string.Empty, string.Empty);//bt20
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
        }

        public void ShowEntrancePage(PsPage page)
        {
            if (_type != SecondStatisticType.entrance) return;
            // Stores the page and clears both cached cards, so a card from an earlier visit is not
            // reused. No list block is shown here; ShowEntranceBlock shows one per card.
            _entrancePage = page;
            _cacheMoreCard = null;
            _cacheEntranceCard = null;
            base.OnShowPage(GetRpage(), GetTmplt());
            base.OnShowBlock("function", string.Empty, string.Empty);//bt20
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
        }

        public void ShowEntranceBlock(int cardId)
        {
            if (_type != SecondStatisticType.entrance) return;
            // Skips when the current page is not the second page, and skips a card id that matches
            // the cached card. Each card's block is therefore reported once until another card is
            // shown: ids 5, 5, 7 report 5 and then 7.
            if(YKPageManager.GetInstance().GetCurrentPageType() != YKPageType.SecondPage)return;
            if(_cacheEntranceCard != null && _cacheEntranceCard.cardID==cardId)return;
            _cacheEntranceCard = _entrancePage.GetCardItemById(cardId);
            ShowBlockAndCRType();
        }

        private void ShowBlockAndCRType()
        {
            // A parsed value of -1 sends the plain block show. A parsed value of 2, with a nav
            // card from GetPsCard, sends the Babel custom block with the BI template and sets
            // _delayShowBlock, so ShowModuleBlockWithContent later sends the mirror block. Any
            // other value sends the block with its crtype.
            if (ParseDataSourceType(GetDataSourceType()) != -1) //bt0_ + crtype_  moduleId
            {
                PsCard psCard = GetPsCard(); //大乱斗特殊处理
                if (ParseDataSourceType(GetDataSourceType()) == 2 && psCard != null)//大乱斗特殊处理
                {
                    OnShowBlockWithCustomForBabel(GetBlock(), GetDataSourceType(), psCard.Pingback.ToBabelDict(), GetBlockPosition(), GetBlctTmplt(true));
                    _delayShowBlock = true;
                }
                else
                {
                    OnShowBlockWithCRType(GetBlock(), GetDataSourceType(), GetBlockPosition(), GetBlctTmplt(false));
                }
            }
            else //bt0
            {
                base.OnShowBlock(GetBlock(), GetBlockPosition(), GetBlctTmplt(false));
            }
        }

        //列表的统计，此接口统计需要补充crtype_为cardid b1000003 
        //c333,c4999_0 , c516:c3000000_32_b1

        public void ShowModuleBlockWithContent(List<SquareInterface> contentList, int startIndex)
        {
            // card stays null when the current page is not the second page, so the method returns
            // at the null check without reporting.
            DordatorVideo.CardItem card = null; //获取对应的cache中的Card
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage)
            {
                if (_type == SecondStatisticType.more)
                {
                    card = _cacheMoreCard;
                }
                else if (_type == SecondStatisticType.entrance)
                {
                    card = _cacheEntranceCard;
                }
                else //特殊处理topic
                {
                    // Topic mode has no cached card, so it reports each item here and returns.
                    // rseat numbers start at startIndex+1: startIndex 10 gives play11, play12 and
                    // so on.
                    for (int i = 0; i < contentList.Count; i++)
                    {
                        SquareInterface square = contentList[i];
                        Dictionary<string, string> dict = square.Pingback == null ? null : square.Pingback.ToBabelDict();
                        OnActionShowContent(RPAGE.Current_RPAGE, GetBlock(), string.Format("play{0}", (startIndex + i + 1)),
                            GetDataSourceType(), square.QipuId().ToString(), GetBlockPosition(), dict
                            );
                    }
                    return;
                }
            }
            // More or entrance mode with no cached card reports nothing.
            if (card == null) return;

            if (!_delayShowBlock) //非大乱斗延迟展示，大乱斗的展示延迟是为了大乱斗展示所以统计
            {
                for (int i = 0; i < contentList.Count; i++)
                {
                    SquareInterface square = contentList[i];
                    Dictionary<string, string> dict = square.Pingback == null ? null : square.Pingback.ToBabelDict();
                    OnActionShowContent(RPAGE.Current_RPAGE, GetBlock(), string.Format("play{0}", (startIndex + i + 1)),
                        GetDataSourceType(), square.QipuId().ToString(), GetBlockPosition(), dict
                        );
                }
            }
            else //大乱斗的特殊延迟展示：实际上计算统计需要的列表数据；放置于FirstModuleBlockShow统计之后；//区分QMTD
            {
                // The nav card for the cached card id supplies the T21 pingback that seeds the
                // custom dictionary.
                PsCard item = ProxyServer.Inst.GetNavCard(card.cardID); //可以优化为二级界面的单例缓存
                // _dict, sbList and keyAry are base members. ClearDict is called and each builder
                // is emptied by setting Length to 0 before reuse.
                ClearDict();
                foreach (KeyValuePair<string, string> pair in item.Pingback.ToT21Dict())
                {
                    _dict.Add(pair.Key, pair.Value);
                }
                for (int i = 0; i < sbList.Count; i++)
                {
                    sbList[i].Length = 0;
                }
                for (int i = 0; i < contentList.Count; i++)
                {
                    SquareInterface square = contentList[i];
                    Dictionary<string, string> dict = square.Pingback == null ? null : square.Pingback.ToBabelDict();
                    // Item shows here pass the card's raw dataSourceType rather than
                    // GetDataSourceType.
                    OnActionShowContent(RPAGE.Current_RPAGE, GetBlock(), string.Format("play{0}", (startIndex + i + 1)),
                        card.dataSourceType, square.QipuId().ToString(), GetBlockPosition(), dict
                        );
                    // A comma is added before every item after the first, even when the item has
                    // no pingback, so positions stay aligned. Items a, none and c give a,,c in
                    // each builder.
                    if (i != 0)
                    {
                        for (int j = 0; j < sbList.Count; j++)
                        {
                            sbList[j].Append(",");
                        }
                    }
                    PsPingback pingback = contentList[i].Pingback;
                    if (pingback == null) continue;
                    // Builder j collects the value for keyAry[j], so keyAry needs at least
                    // sbList.Count entries.
                    for (int j = 0; j < sbList.Count; j++)
                    {
                        sbList[j].Append(pingback.GetValue(keyAry[j]));
                    }
                }
                for (int i = 0; i < sbList.Count; i++)
                {
                    _dict.Add(keyAry[i], sbList[i].ToString());
                }
                // The joined values go into _dict under the keyAry names and are sent with the
                // item count and position 0. Clearing the flag afterwards makes the next call
                // report items the normal way.
                OnShowBlockWithCustomForMirror(GetBlock(), card.dataSourceType, _dict, contentList.Count, "0");
                _delayShowBlock = false;
            }
        }

        #endregion

        //click 统计接口
        public void OnFunctionClick(string rseat)
        {
            base.OnRseatClick(GetRpage(), "function", rseat, string.Empty);
        }


        //区分选片界面不同的表头界面 rpage设置
        public string GetRpage()
        {
            // more gives more_ plus the card block; topic gives topic01_ plus the qipu id, so id
            // 123 gives topic01_123; entrance asks the page for its rpage.
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage)
            {
                if (_type == SecondStatisticType.more)
                {
                    return string.Format("more_{0}", _cacheMoreCard.block);
                }
                else if (_type == SecondStatisticType.topic)
                {
                    return string.Format("topic01_{0}", _topicQipuId);
                }
                else if (_type == SecondStatisticType.entrance)
                {
                    return _entrancePage.RPage();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike GetRpage, the template does not check the current page type.
        /// </summary>
        public string GetTmplt()
        {
            if (_type == SecondStatisticType.more)
            {
                return "pt_more_";
            }
            if (_type == SecondStatisticType.topic)
            {
                return "pt_topic01_";
            }
            if (_type == SecondStatisticType.entrance)
            {
                return "pt_page2nd_";
            }
            return string.Empty;
        }

        //区分二级界面的表头接口
        public string GetBlock()
        {
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage)
            {
                if (_type == SecondStatisticType.more)
                {
                    return string.Format("list_{0}", _cacheMoreCard.block);
                }
                if (_type == SecondStatisticType.topic)
                {
                    return "topicList";
                }
                if (_type == SecondStatisticType.entrance)
                {
                    // This needs a cached entrance card, which is null right after
                    // ShowEntrancePage until a card is set.
                    return _cacheEntranceCard.block;
                }
            }

            return string.Empty;
        }

        //数据来源
        public int GetDataSourceType()
        {
            // For more and entrance, a card type that parses to -1 returns -1. It is logged as an
            // error only when the raw value is not 0, so 0 passes silently as no source.
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage)
            {
                if (_type == SecondStatisticType.more)
                {
                    if (_cacheMoreCard != null)
                    {
                        if (ParseDataSourceType(_cacheMoreCard.dataSourceType) != -1)
                        {
                            return _cacheMoreCard.dataSourceType;
                        }
                        else if (_cacheMoreCard.dataSourceType != 0)
                        {
                            DordatorLog.LogError(
                                STATISTIC_LOG,
                                string.Format(
                                    "异常的dataSourceType = ({0}) cardId = ({1})", 
                                    _cacheMoreCard.dataSourceType, 
                                    _cacheMoreCard.cardID));
                        }
                        return -1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (_type == SecondStatisticType.topic)
                {
                    //为了兼容话题二级界面，特殊处理
                    return YKStatisticMgr.GetInstance().GetSelectFilmStatistic().GetCacheCardDataSourceType();
                }
                else if (_type == SecondStatisticType.entrance)
                {
                    if (_cacheEntranceCard != null)
                    {
                        if (ParseDataSourceType(_cacheEntranceCard.dataSourceType) != -1)
                        {
                            return _cacheEntranceCard.dataSourceType;
                        }
                        else if (_cacheEntranceCard.dataSourceType != 0)
                        {
                            DordatorLog.LogError(
                                STATISTIC_LOG,
                                string.Format(
                                    "异常的dataSourceType = ({0}) cardId = ({1})",
                                    _cacheEntranceCard.dataSourceType,
                                    _cacheEntranceCard.cardID));
                        }
                        return -1;

                    }
                    else
                    {
                        return -1;
                    };
                }
                else
                {
                    return -1;
                };
            }
            return -1;
        }

        /// <summary>
        /// 一般模块 100%，角标判断 50%，运营皮肤分配的 50%，movie汇 100%，一般模
        /// 块+300%，角标判断+150%，运营皮肤分配+150%， movie汇+300%，一般模块+300%，角标判断
        /// 轮播不做命中统计
        /// 
        /// param 大乱斗直接传入true
        /// </summary>
        /// <returns></returns>
        private string GetBlctTmplt(bool isBI)
        {
            // isBI only matters in entrance mode. More always gives bt_moreList_, and topic or any
            // other mode gives an empty string.
            if (type == SecondStatisticType.more)
            {
                return "bt_moreList_";
            }
            if (type == SecondStatisticType.entrance)
            {
                return isBI ? "bt_BIcard_" : "bt_card_";
            }
            if (type == SecondStatisticType.topic)//话题老数据，返回空
            {
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// 为了取QMTD的独有统计逻辑对列表内容取Pingback数据数据
        /// </summary>
        /// <returns></returns>
        private PsCard GetPsCard()
        {
            // Returns a nav card only in more mode, on the second page, with a cached card; the
            // card is looked up by id on each call.
            if (type != SecondStatisticType.more)
            {
                return null;
            }
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.SecondPage)
            {
                if (_cacheMoreCard == null)
                {
                    return null;
                }

                PsCard psCard = ProxyServer.Inst.GetNavCard(_cacheMoreCard.cardID);
                return psCard;
            }
            return null;
        }

        /// <summary>
        /// 系统关机
        /// </summary>
        public void OnSystemShutDown()
        {
            // The shutdown click is reported only when IsAutoNext holds.
            if (IsAutoNext())
            {
                OnRseatClick(GetRpage(), "function", "system_shutdown", string.Empty);
            }
        }

        /// <summary>
        /// 获取表头信息存储的block 的position接口，3月22日添加专属此接口
        /// 原因：
        /// 1. callback里面需要block 要延迟统计，此时的格式列表接口是新加的接口
        /// 
        /// </summary>
        /// <returns></returns>
        public string GetBlockPosition()
        {
            // A positive position becomes its decimal text, so 3 gives 3. A result of 0 means no
            // position and gives an empty string.
            int i = GetPositionStartWithOne();
            if (i > 0)
            {
                return i.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取表头的block的position值，大于0
        /// 1. 区分topic界面的统计
        /// 2. 区分二级模各个类型的统计
        /// 3. 针对大乱斗老接口进行升级 01 02 03 04 升级为 1 2 3 4
        /// </summary>
        /// <returns></returns>
        private int GetPositionStartWithOne()
        {
            // More and topic are always position 1. In entrance mode the position is the cached
            // card's 1-based index in the page's card list, so the third card gives 3. A missing
            // page or no match gives 0.
            if (type == SecondStatisticType.more)
            {
                return 1;
            }
            if (type == SecondStatisticType.topic)
            {
                return 1;
            }
            if (_entrancePage == null)
            {
                return 0;
            }
            List<DordatorVideo.CardItem> cardItemList = _entrancePage.GetCardItemList();
            for (int i = 0; i < cardItemList.Count; i++)
            {
                if (cardItemList[i].cardID == _cacheEntranceCard.cardID)
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }
}
