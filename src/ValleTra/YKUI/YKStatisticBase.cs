/*
 * Forwards UI statistics events to the statistic service's two channels, mirror and babel. The
 * events are page shows, block shows, content shows and clicks, and each channel is gated by a
 * service flag read fresh on every call. Most click methods first store the clicked page, block
 * and rseat in the static RPAGE, BLOCK and RSEAT "previous" fields, and the next OnShowPage sends
 * those as the referrer. The babel branch of OnShowPage also reports how long the previous page
 * was held, timed from a record time and template kept on the YKStatisticMgr singleton. Data
 * source types pass through ParseDataSourceType before they are sent.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ValleTra.YKUI
{
    public class YkStatisticBase
    {
        /// <summary>
        /// RPAGE.Current_RPAGE is compared with this value in SetCurrentRpage, and while it
        /// matches, a page show only starts the hold timer without reporting a hold for it.
        /// </summary>
        public const string AUTOMATION = "automation";

        public const string STATISTIC_LOG = "statistic_log";

        protected bool _delayShowBlock;

        protected string _emptyStr = string.Empty;

        /// <summary>
        /// One dictionary is reused by every IVG method, and each of them clears it first, so keys
        /// from an earlier call never leak into the next event.
        /// </summary>
        protected Dictionary<string, string> _ivgDict = new Dictionary<string, string>();

        /// <summary>
        /// This field is created lazily by the sbList property, so it stays null until that
        /// property is first read.
        /// </summary>
        private List<StringBuilder> _sbList;

        /// <summary>
        /// Parallel lookup table: index i here maps to stypeAry[i] in ParseDataSourceType, so both
        /// arrays must keep the same length and order.
        /// </summary>
        private int[] dataSourceTypeAry = new int[7]
        {
            1,
            2,
            3,
            4,
            5,
            6,
            7
        };

        /// <summary>
        /// These are the values ParseDataSourceType returns. For example, input 4 is found at index
        /// 3 and gives 6, and input 7 gives 8.
        /// </summary>
        private int[] stypeAry = new int[7]
        {
            1, 2, 3, 6, 7, 13, 8
        };

        /// <summary>
        /// The flag is read from the service on each access, so a change made in the service takes
        /// effect on the very next event.
        /// </summary>
        protected bool isMirrorEnable => VRServiceManager.GetStatisticService().isMirrorEnable;

        protected bool isBableEnable => VRServiceManager.GetStatisticService().isBableEnable;

        protected Dictionary<string, string> _dict = new Dictionary<string, string>();

        /// <summary>
        /// The length of this array (5) sets how many builders sbList creates.
        /// </summary>
        protected string[] keyAry = new string[5]
        {
            "r_rank",
            "r_aidlist",
            "r_cid",
            "r_isVip",
            "r_source"
        };

        /// <summary>
        /// Mirror gets the plain previous rseat, while babel gets the babel-specific one, which may
        /// carry a position suffix. A non-empty tmplt selects the template variant of the babel
        /// event. Only the babel branch moves Current_RPAGE and the hold timer, so with babel
        /// disabled the current page is not updated.
        /// </summary>
        public virtual void OnShowPage(string rpage, string tmplt = "")
        {
            if(VRServiceManager.GetStatisticService().isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowPage(rpage, RPAGE.Previous_RPAGE, BLOCK.Previous_BLOCK, RSEAT.Previous_RSEAT);
            }

            if(VRServiceManager.GetStatisticService().isBableEnable)
            {
                if(string.IsNullOrEmpty(tmplt))
                {
                    VRServiceManager.GetStatisticService().OnBabelActionShowPage(rpage, RPAGE.Previous_RPAGE, BLOCK.Previous_BLOCK, RSEAT.Babel_Previous_RSEAT);
                }
                else
                {
                    VRServiceManager.GetStatisticService().OnBabelActionShowTmpltPpge(rpage, RPAGE.Previous_RPAGE, BLOCK.Previous_BLOCK, RSEAT.Babel_Previous_RSEAT, tmplt);
                }
                // This runs after the babel show event, so the hold event still names the old
                // current page before it is replaced.
                SetCurrentRpage(rpage, tmplt);
            }
        }

        /// <summary>
        /// Backed by the manager singleton, so all statistic instances share one timer instead of
        /// each keeping its own.
        /// </summary>
        private long recordTime { get => YKStatisticMgr.GetInstance().statisticRecordTime; set => YKStatisticMgr.GetInstance().statisticRecordTime = value; }

        /// <summary>
        /// If the current page equals AUTOMATION, it only restarts the timer and stores the
        /// template. Otherwise it first reports the old page's hold time as now minus recordTime,
        /// for example 4500 - 1000 = "3500" in TimerService units. Current_RPAGE must be non-null,
        /// because Equals is called on it.
        /// </summary>
        private void SetCurrentRpage(string rpage, string tmplt)
        {
            if(RPAGE.Current_RPAGE.Equals(AUTOMATION))
            {
                recordTime = TimerService.GetTimeStamp();
                YKStatisticMgr.GetInstance().statisticRecordTmplt = tmplt;
            }
            else
            {
                // The template passed here is the one stored when the old page was shown; lines
                // below overwrite it only after this event has been sent.
                VRServiceManager.GetStatisticService().OnBabelActionPageHold(RPAGE.Current_RPAGE, (TimerService.GetTimeStamp() - recordTime).ToString(), YKStatisticMgr.GetInstance().statisticRecordTmplt);

                recordTime = TimerService.GetTimeStamp();
                YKStatisticMgr.GetInstance().statisticRecordTmplt = tmplt;
            }
            RPAGE.Current_RPAGE = rpage;
        }

        /// <summary>
        /// The block is attributed to Current_RPAGE, so it depends on the babel branch of
        /// OnShowPage having set that page. Babel receives -1 as the data source type.
        /// </summary>
        public virtual void OnShowBlock(string block, string position = "", string blctmplt = "")
        {
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowBlock(block, RPAGE.Current_RPAGE);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(RPAGE.Current_RPAGE, block, position, -1, blctmplt);
            }
        }

        /// <summary>
        /// The rpage is supplied by the caller and Current_RPAGE is only ignored, not changed.
        /// </summary>
        public virtual void OnShowBlockWithCustomRpage(string rpage, string block, string position = "", string blctmplt = "")
        {
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowBlock(block, rpage);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(rpage, block, position, -1, blctmplt);
            }
        }

        /// <summary>
        /// The type is converted once and the same value goes to both channels. An unmapped type is
        /// sent as -1.
        /// </summary>
        public virtual void OnShowBlockWithCRType(string block, int dataSourceType, string position = "", string blctmplt = "")
        {
            int newDataSourceType = ParseDataSourceType(dataSourceType);
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowBlockWithCRType(block, RPAGE.Current_RPAGE, newDataSourceType);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(RPAGE.Current_RPAGE, block, position, newDataSourceType, blctmplt);
            }
        }

        /// <summary>
        /// Mirror only. It writes "c_rtype" into the caller's dictionary as the stype repeated
        /// dataNum times. For example, dataSourceType 4 with dataNum 3 gives "6,6,6", and a dataNum
        /// of 1 or less gives just "6". A null custom throws when the mirror flag is on.
        /// </summary>
        public virtual void OnShowBlockWithCustomForMirror(string block, int dataSourceType, Dictionary<string, string> custom, int dataNum, string bstp = "0")
        {
            if(isMirrorEnable)
            {
                int stype = ParseDataSourceType(dataSourceType);
                StringBuilder sb = new StringBuilder();
                sb.Append(stype.ToString());
                // The loop starts at 1 because the first value is appended before it without a
                // leading comma.
                for(int i=1; i<dataNum; ++i)
                {
                    sb.Append(string.Format(",{0}", stype));
                }
                // The key is overwritten when present, because Dictionary.Add would throw
                // ArgumentException on a duplicate key.
                if(custom.ContainsKey("c_rtype"))
                {
                    custom["c_rtype"] = sb.ToString();
                }
                else
                {
                    custom.Add("c_rtype", sb.ToString());
                }

                VRServiceManager.GetStatisticService().OnActionShowBlockWithCustom(block, RPAGE.Current_RPAGE, stype, custom, bstp);
            }
        }

        /// <summary>
        /// Babel only. The caller's dictionary is passed unchanged, together with the converted
        /// type.
        /// </summary>
        public virtual void OnShowBlockWithCustomForBabel(string block, int dataSourceType, Dictionary<string, string> custom, string position = "", string blctmplt = "")
        {
            if(isBableEnable)
            {
                int newDataSourceType = ParseDataSourceType(dataSourceType);
                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(RPAGE.Current_RPAGE, block, position, newDataSourceType, blctmplt, custom);
            }
        }

        /// <summary>
        /// Mirror gets bstp as its own argument with stype 0. Babel gets a copy of custom with a
        /// "bstp" key added, so the caller's dictionary is left untouched. If custom already holds
        /// "bstp", the Add into the copy throws.
        /// </summary>
        public virtual void OnShowBlockWithCustomAndBstp(string block, Dictionary<string, string> custom, string bstp = "0", string blctmplt = "")
        {
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowBlockWithCustom(block, RPAGE.Current_RPAGE, 0, custom, bstp);
            }
            if(isBableEnable)
            {
                Dictionary<string, string> customDic = new Dictionary<string, string>();
                foreach(var kv in custom)
                {
                    customDic.Add(kv.Key, kv.Value);
                }
                customDic.Add("bstp", bstp);

                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(RPAGE.Current_RPAGE, block, string.Empty, -1, blctmplt, customDic);
            }
        }

        /// <summary>
        /// Mirror receives the id under "qpid", and babel then receives the same dictionary with
        /// that entry renamed to "r". Because both use the one shared dictionary, the mirror call
        /// must come before the rename.
        /// </summary>
        public virtual void OnShowBlockWithIVG(string block, string aid, string qpid, string sqpid, string iamvid, string hd_type)
        {
            _ivgDict.Clear();
            _ivgDict.Add("aid", aid);
            _ivgDict.Add("qpid", qpid);
            _ivgDict.Add("sqpid", sqpid);
            _ivgDict.Add("iamvid", iamvid);
            _ivgDict.Add("hd_type", hd_type);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowIVGBlock(block, RPAGE.Current_RPAGE, _ivgDict);
            }
            if(isBableEnable)
            {
                // The rename runs only when babel is enabled, so with babel off the dictionary
                // keeps "qpid".
                _ivgDict.Remove("qpid");
                _ivgDict.Add("r", qpid);

                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(RPAGE.Current_RPAGE, block, string.Empty, -1, string.Empty, _ivgDict);
            }
        }

        /// <summary>
        /// Same flow as OnShowBlockWithIVG, but with no qpid, so both channels get an identical
        /// dictionary.
        /// </summary>
        public virtual void OnShowBlockWithBlackCat(string block, string aid, string sqpid, string iamvid, string hd_type)
        {
            _ivgDict.Clear();
            _ivgDict.Add("aid", aid);
            _ivgDict.Add("sqpid", sqpid);
            _ivgDict.Add("iamvid", iamvid);
            _ivgDict.Add("hd_type", hd_type);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnActionShowIVGBlock(block, RPAGE.Current_RPAGE, _ivgDict);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelActionShowBlock(RPAGE.Current_RPAGE, block, string.Empty, -1, string.Empty, _ivgDict);
            }
        }

        /// <summary>
        /// The previous values are stored before sending, so the next OnShowPage reports this click
        /// as its referrer. Here the babel rseat equals the plain rseat.
        /// </summary>
        public virtual void OnRseatClick(string rpage, string block, string rseat, string babelPosition = "")
        {
            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClick(rpage, block, rseat);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, babelPosition);
            }
        }

        /// <summary>
        /// It sends the same events as a click but does not call UpdateStatisticValue, so the
        /// referrer of the next page show stays unchanged.
        /// </summary>
        public virtual void OnRseatOver(string rpage, string block, string rseat)
        {
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClick(rpage, block, rseat);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat);
            }
        }

        /// <summary>
        /// Records referrer state like OnRseatClick, passing s_token as the last argument to mirror
        /// and as the seventh to babel.
        /// </summary>
        public virtual void OnRseatClickWithToken(string rpage, string block, string rseat, string s_token)
        {
            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClick(rpage, block, rseat, _emptyStr, _emptyStr, s_token);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, string.Empty, -1, s_token);
            }
        }

        /// <summary>
        /// Token variant without UpdateStatisticValue, so the referrer is not changed.
        /// </summary>
        public virtual void OnRseatOverWithToken(string rpage, string block, string rseat, string s_token)
        {
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClick(rpage, block, rseat, _emptyStr, _emptyStr, s_token);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, string.Empty, -1, s_token);
            }
        }

        /// <summary>
        /// The qipu id goes in the second-to-last slot for mirror and in the fifth slot for babel.
        /// </summary>
        public virtual void OnRseatClickWithQipuId(string rpage, string block, string rseat, string qpid)
        {
            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClick(rpage, block, rseat, _emptyStr, qpid, _emptyStr);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, qpid);
            }
        }

        /// <summary>
        /// Mirror gets rseat and position separately, while babel gets them concatenated, for
        /// example "ep" + "3" = "ep3". The babel previous rseat stores that concatenation, but the
        /// plain previous rseat stays "ep".
        /// </summary>
        public virtual void OnRseatClickWithPosition(string rpage, string block, string rseat, string position)
        {
            UpdateStatisticValue(rpage, block, rseat, string.Format("{0}{1}", rseat, position));

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatPositionClick(rpage, block, rseat, position);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, string.Format("{0}{1}", rseat, position));
            }
        }

        /// <summary>
        /// blockPostion reaches babel only, and mirror receives the position separately as above.
        /// </summary>
        public virtual void OnRseatClickWithPositionAndQipiId(string rpage, string block, string rseat, string position, string qpid, string blockPostion = "")
        {
            UpdateStatisticValue(rpage, block, rseat, string.Format("{0}{1}", rseat, position));

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatPositionClick(rpage, block, rseat, position, _emptyStr, qpid);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, string.Format("{0}{1}", rseat, position), blockPostion, qpid);
            }
        }

        /// <summary>
        /// The converted data source type is added to both channels, and an unmapped input is sent
        /// as -1.
        /// </summary>
        public virtual void OnRseatClickWithPositionAndQipiIdAndCRType(string rpage, string block, string rseat, string position, string qpid, int dataSourceType, string blockPostion)
        {
            UpdateStatisticValue(rpage, block, rseat, string.Format("{0}{1}", rseat, position));
            int newDataSourceType = ParseDataSourceType(dataSourceType);
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatPositionAndCRTypeClick(rpage, block, rseat, position, _emptyStr, qpid, newDataSourceType);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, string.Format("{0}{1}", rseat, position), blockPostion, qpid, newDataSourceType);
            }
        }

        /// <summary>
        /// Each channel receives its own custom dictionary, and both are passed through as given.
        /// </summary>
        public virtual void OnRseatClickWithPositionAndQipiIdAndCustom(string rpage, string block, string rseat, string position, string qpid, int dataSourceType, string blockPostion, Dictionary<string, string> mirrorCustom, Dictionary<string, string> babelCustom)
        {
            UpdateStatisticValue(rpage, block, rseat, string.Format("{0}{1}", rseat, position));
            int newDataSourceType = ParseDataSourceType(dataSourceType);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatPositionAndCustomClick(rpage, block, rseat, position, _emptyStr, qpid, newDataSourceType, mirrorCustom);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, string.Format("{0}{1}", rseat, position), blockPostion, qpid, newDataSourceType, string.Empty, babelCustom);
            }
        }

        /// <summary>
        /// "aid" is added only when non-empty, while the other keys are always added, even as null.
        /// Babel is sent before "r" is added, so babel gets ivg_r only as an argument and mirror
        /// gets it inside the dictionary. Reordering these blocks would put "r" into babel's
        /// dictionary too.
        /// </summary>
        public virtual void OnIVGRseatClick(string rpage, string block, string rseat, string ivg_aid, string ivg_r, string ivg_sqpid, string ivg_iamvid, string ivg_hd_type)
        {
            _ivgDict.Clear();
            if(!string.IsNullOrEmpty(ivg_aid))
            {
                _ivgDict.Add("aid", ivg_aid);
            }
            _ivgDict.Add("sqpid", ivg_sqpid);
            _ivgDict.Add("iamvid", ivg_iamvid);
            _ivgDict.Add("hd_type", ivg_hd_type);

            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, ivg_r, -1, string.Empty, _ivgDict);
            }
            if(isMirrorEnable)
            {
                // When mirror is disabled, "r" is never added, and the next IVG call clears the
                // dictionary anyway.
                _ivgDict.Add("r", ivg_r);

                VRServiceManager.GetStatisticService().OnRseatIVGClick(rpage, block, rseat, _ivgDict);
            }
        }

        /// <summary>
        /// qipuId goes to babel only as an argument and is never placed in the dictionary, so
        /// mirror gets no id for it.
        /// </summary>
        public virtual void OnIVGVirtualRseatClick(string rpage, string block, string rseat, string ivg_aid, string qipuId, string ivg_sqpid, string ivg_iamvid, string ivg_hd_type)
        {
            _ivgDict.Clear();
            if(!string.IsNullOrEmpty(ivg_aid))
            {
                _ivgDict.Add("aid", ivg_aid);
            }
            _ivgDict.Add("sqpid", ivg_sqpid);
            _ivgDict.Add("iamvid", ivg_iamvid);
            _ivgDict.Add("hd_type", ivg_hd_type);

            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatIVGClick(rpage, block, rseat, _ivgDict);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, qipuId, -1, string.Empty, _ivgDict);
            }
        }

        /// <summary>
        /// Neither channel receives an r value, and both get the same dictionary.
        /// </summary>
        public virtual void OnIVGRseatClickWithoutIVGR(string rpage, string block, string rseat, string ivg_aid, string ivg_sqpid, string ivg_iamvid, string ivg_hd_type)
        {
            _ivgDict.Clear();
            if(!string.IsNullOrEmpty(ivg_aid))
            {
                _ivgDict.Add("aid", ivg_aid);
            }
            _ivgDict.Add("sqpid", ivg_sqpid);
            _ivgDict.Add("iamvid", ivg_iamvid);
            _ivgDict.Add("hd_type", ivg_hd_type);

            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatIVGClick(rpage, block, rseat, _ivgDict);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, string.Empty, -1, string.Empty, _ivgDict);
            }
        }

        /// <summary>
        /// Mirror gets custom and bstp separately, while babel gets a copy with "bstp" added. A
        /// duplicate "bstp" key in custom throws on the Add into the copy.
        /// </summary>
        public virtual void OnRseatClickWithCustomAndBSTP(string rpage, string block, string rseat, Dictionary<string, string> custom, string bstp)
        {
            UpdateStatisticValue(rpage, block, rseat, rseat);
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClickWithBSTP(rpage, block, rseat, custom, bstp);
            }
            if(isBableEnable)
            {
                Dictionary<string, string> customDic = new Dictionary<string, string>();
                foreach(var kv in custom)
                {
                    customDic.Add(kv.Key, kv.Value);
                }
                customDic.Add("bstp", bstp);

                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, string.Empty, -1, string.Empty, customDic);
            }
        }

        /// <summary>
        /// Position reaches mirror only, and unlike the other position variants, the babel previous
        /// rseat is stored without it.
        /// </summary>
        public virtual void OnRseatClickWithPositionAndCustomAndBSTP(string rpage, string block, string rseat, string position, Dictionary<string, string> custom, string bstp)
        {
            UpdateStatisticValue(rpage, block, rseat, rseat);
            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClickWithPositionAndBSTP(rpage, block, rseat, position, custom, bstp);
            }
            if(isBableEnable)
            {
                Dictionary<string, string> customDic = new Dictionary<string, string>();
                foreach(var kv in custom)
                {
                    customDic.Add(kv.Key, kv.Value);
                }
                customDic.Add("bstp", bstp);

                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, string.Empty, -1, string.Empty, customDic);
            }
        }

        /// <summary>
        /// Value a is passed only to babel, as its last argument. Mirror sends a plain click.
        /// </summary>
        public virtual void OnRseatClickWithA(string rpage, string block, string rseat, string a)
        {
            UpdateStatisticValue(rpage, block, rseat, rseat);

            if(isMirrorEnable)
            {
                VRServiceManager.GetStatisticService().OnRseatClick(rpage, block, rseat);
            }
            if(isBableEnable)
            {
                VRServiceManager.GetStatisticService().OnBabelClick(rpage, block, rseat, string.Empty, string.Empty, -1, string.Empty, null, a);
            }
        }

        /// <summary>
        /// Babel only. With the default dataSourceType of -1, ParseDataSourceType finds no match
        /// and also returns -1.
        /// </summary>
        public virtual void OnActionShowContent(string rpage, string block, string rseat, int dataSourceType = -1, string qpid = "", string position = "", Dictionary<string, string> customDic = null)
        {
            if(VRServiceManager.GetStatisticService().isBableEnable)
            {
                int stype = ParseDataSourceType(dataSourceType);
                VRServiceManager.GetStatisticService().OnBabelActionShowContent(rpage, block, rseat, stype, qpid, position, customDic);
            }
        }

        /// <summary>
        /// The fields are static, so the last call from any statistic instance sets the referrer
        /// that every later OnShowPage reports.
        /// </summary>
        protected void UpdateStatisticValue(string rpage, string block, string rseat, string babelRseat)
        {
            RPAGE.Previous_RPAGE = rpage;
            BLOCK.Previous_BLOCK = block;
            RSEAT.Previous_RSEAT = rseat;
            RSEAT.Babel_Previous_RSEAT = babelRseat;
        }

        /// <summary>
        /// Linear search of dataSourceTypeAry. It returns the stypeAry value at the matching index,
        /// or -1 when there is no match. For example, 2 gives 2, 6 gives 13, and 0 gives -1.
        /// </summary>
        protected int ParseDataSourceType( int dataSourceType)
        {
            for(int i=0; i<dataSourceTypeAry.Length; ++i)
            {
                if(dataSourceTypeAry[i] == dataSourceType)
                {
                    return stypeAry[i];
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取当前页面名称
        /// </summary>
        public string GetCurrentRpage => RPAGE.Current_RPAGE;

        /// <summary>
        /// 从上一个页面名称
        /// </summary>
        public string GetFromRpage => RPAGE.Previous_RPAGE;

        /// <summary>
        /// 是否是自动选集/下一集
        /// </summary>
        protected bool IsAutoNext()
        {
            // True when the last click recorded by UpdateStatisticValue is one of four auto-play
            // or next controls. A null Previous_RSEAT throws here.
            return RSEAT.Previous_RSEAT.Equals(YKVideoPlayStatistic.auto_play) ||
                    RSEAT.Previous_RSEAT.Equals(YKVideoPlayStatistic.auto_episodes) ||
                    RSEAT.Previous_RSEAT.Equals(YKVideoPlayStatistic.ConsoleWidgetType.next) ||
                    RSEAT.Previous_RSEAT.Equals(YKVideoPlayStatistic.ConsoleWidgetType.next_focus);

        }

        /// <summary>
        /// 多次点击所需安全的数组
        /// </summary>
        protected List<StringBuilder> sbList {
            // Built on first access with one empty builder per keyAry entry, five in all, and the
            // same list is reused afterwards.
            get {
                if(_sbList == null) {
                    _sbList = new List<StringBuilder>(keyAry.Length);
                    for (int i = 0; i < keyAry.Length; i++)
                    {
                        _sbList.Add(new StringBuilder());
                    }
                }
                return _sbList;
            }
        }

        /// <summary>
        /// Clears the protected _dict shared by this instance's methods.
        /// </summary>
        protected void ClearDict() {
            _dict.Clear();
        }
    }
}
