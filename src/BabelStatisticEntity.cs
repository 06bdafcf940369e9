/*
 * Builds the property set for each tracked event on the Babel pingback stream. Each nested class
 * extends StatisticEntity, and its constructor stores a fixed "t" code, the caller's values
 * through AddProperties, and shared values from BabelUtils through AddBabelProperties.
 * CommonStatisticService creates these objects and queues them on its BabelStp worker (startup and
 * quit) or its BabelAct worker (page, hold, block, content and click). An optional input is
 * skipped when it is empty, when an int is -1, or when a dictionary is null or empty, so the key
 * is left out rather than sent blank. The five action classes also add three WSC_ values in their
 * InitEntity override; the two event classes leave it empty.
 */
using System.Collections.Generic;

/// <summary>
/// A container only: it has no members of its own, and each record type is a public nested class
/// reached from outside as BabelStatisticEntity.Name.
/// </summary>
public class BabelStatisticEntity
{
    /// <summary>
    /// 表示应用启动的数据模型
    /// </summary>
    public class BabelEventStartupStatisticEntity : StatisticEntity
    {

        /// <summary>
        /// Builds the startup record. startType feeds two keys: "sttype" gets its integer value and
        /// "inittype" gets the mapped InitType. The BabelUtils values after these keys need no
        /// input from the caller.
        /// </summary>
        public BabelEventStartupStatisticEntity(StartType startType)
        {
            AddProperties("t", "3");
            AddProperties("sttype", ((int)startType).ToString());
            // Only StartType.coolStart maps to InitType.Normal; every other start type maps to
            // InitType.Resume, and the enum is sent as its integer string.
            // CommonStatisticService.OnBabelEventStartup applies the same mapping to _initType, so
            // changing one without the other makes GetBabelInitType disagree with what is sent
            // here.
            AddProperties("inittype", (((startType == StartType.coolStart) ? (int)InitType.Normal : (int)InitType.Resume)).ToString());
            AddBabelProperties(BabelUtils.RN());
            AddBabelProperties(BabelUtils.TM());
            AddBabelProperties(BabelUtils.RID());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.BIQID());
            AddBabelProperties(BabelUtils.WifiMac());
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.HU());
            AddBabelProperties(BabelUtils.OS());
            AddBabelProperties(BabelUtils.RE());
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.PBV());
            AddBabelProperties(BabelUtils.SID());
            AddBabelProperties(BabelUtils.NTWK());
            AddBabelProperties(BabelUtils.TERM());
            AddBabelProperties(BabelUtils.MODEL());
            AddBabelProperties(BabelUtils.STIME());
            AddBabelProperties(BabelUtils.UNICO());
        }

        /// <summary>
        /// Empty override: startup records get no WSC_ values, unlike the action records below.
        /// </summary>
        protected override void InitEntity()
        {

        }
    }

    /// <summary>
    /// 表示应用退出的数据模型
    /// </summary>
    public class BabelEventQuitStatisticEntity : StatisticEntity
    {
        /// <summary>
        /// Builds the quit record with "t" = "14". duration is the only value that comes from the
        /// caller.
        /// </summary>
        public BabelEventQuitStatisticEntity(long duration)
        {
            AddProperties("t", "14");
            AddBabelProperties(BabelUtils.RN());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.BIQID());
            AddBabelProperties(BabelUtils.WifiMac());
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.OS());
            // The duration is sent as its decimal string, so 4500 becomes "4500". No unit
            // conversion happens here; it carries whatever unit the caller measured in.
            AddProperties("tm", duration.ToString());
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.PBV());
            AddBabelProperties(BabelUtils.SID());
            AddBabelProperties(BabelUtils.NTWK());
            AddBabelProperties(BabelUtils.MODEL());
            AddBabelProperties(BabelUtils.STIME());
            AddBabelProperties(BabelUtils.UTYPE());
        }

        /// <summary>
        /// Empty override, as for the startup record.
        /// </summary>
        protected override void InitEntity()
        {

        }
    }

    /// <summary>
    /// 显示页面
    /// </summary>
    public class BabelActionShowStatisticEntity : StatisticEntity
    {
        /// <summary>
        /// Builds the page view record. s2, s3 and s4 are stored under those keys as given.
        /// CommonStatisticService passes the source page, block and rseat in that order, and rpage
        /// is the page being shown. tmplt defaults to an empty string, which writes no "tmplt" key.
        /// </summary>
        public BabelActionShowStatisticEntity(string s2, string s3, string s4, string rpage, string tmplt = "")
        {
            AddProperties("t", "22");
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.CE());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.HU());
            // r
            AddBabelProperties(BabelUtils.RN());
            AddProperties("s2", s2);
            AddProperties("s3", s3);
            AddProperties("s4", s4);
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.MOD());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.SID());
            // A null or empty tmplt adds nothing, so callers without a template leave the key out
            // entirely.
            if (!string.IsNullOrEmpty(tmplt))
            {
                AddProperties("tmplt", tmplt);
            }
            AddBabelProperties(BabelUtils.IMEI());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.NTWK());
            AddBabelProperties(BabelUtils.BIQID());
            AddBabelProperties(BabelUtils.MODEL());
            AddProperties("rpage", rpage);
            AddBabelProperties(BabelUtils.STIME());
            AddBabelProperties(BabelUtils.WifiMac());
            AddBabelProperties(BabelUtils.Rswitch());
            AddBabelProperties(BabelUtils.AndroidId());
            AddBabelProperties(BabelUtils.MacAddress());

        }

        /// <summary>
        /// Adds the three WSC_ values; the same three appear in every action record's override.
        /// </summary>
        protected override void InitEntity()
        {
            AddBabelProperties(BabelUtils.WSC_SM());
            AddBabelProperties(BabelUtils.WSC_IIP());
            AddBabelProperties(BabelUtils.WSC_OSL());
        }
    }

    /// <summary>
    /// 停留时间
    /// </summary>
    public class BabelActionHoldStatisticEntity : StatisticEntity
    {
        /// <summary>
        /// Builds the page hold record with "t" = "30". Unlike the other constructors, the
        /// BabelUtils values are added before "t" is set. holdTime is stored as given under "tm",
        /// the same key the quit record uses for its duration.
        /// </summary>
        public BabelActionHoldStatisticEntity(string rpage, string holdTime, string tmplt)
        {

            AddBabelProperties(BabelUtils.MOD());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.IMEI());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.BIQID());
            AddBabelProperties(BabelUtils.MODEL());
            AddBabelProperties(BabelUtils.WifiMac());
            AddBabelProperties(BabelUtils.Rswitch());
            AddBabelProperties(BabelUtils.AndroidId());
            AddBabelProperties(BabelUtils.MacAddress());
            AddProperties("t", "30");
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.U());
            AddBabelProperties(BabelUtils.CE());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.HU());
            AddBabelProperties(BabelUtils.RN());
            AddProperties("tm", holdTime);
            // Same rule as the page view: tmplt is written only when it is non-empty. Here it has
            // no default, so callers pass null or "" to omit it.
            if (!string.IsNullOrEmpty(tmplt))
            {
                AddProperties("tmplt", tmplt);
            }
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.SID());
            AddBabelProperties(BabelUtils.NTWK());

            AddProperties("rpage", rpage);
            AddBabelProperties(BabelUtils.STIME());

        }

        protected override void InitEntity()
        {
            AddBabelProperties(BabelUtils.WSC_SM());
            AddBabelProperties(BabelUtils.WSC_IIP());
            AddBabelProperties(BabelUtils.WSC_OSL());
        }
    }

    /// <summary>
    /// forward 板块
    /// </summary>
    public class BableActionShowBlockStatisticEntity : StatisticEntity
    {
        /// <summary>
        /// Builds a block exposure record, in which block and rpage are always written. position,
        /// blctmplt, stype and customDict are optional. OnBabelActionShowBlock's defaults ("", -1,
        /// "" and null) leave each of them out.
        /// </summary>
        public BableActionShowBlockStatisticEntity(string rpage, string block, string position, int stype, string blctmplt, Dictionary<string, string> customDict = null)
        {
            AddProperties("t", "21");
            AddProperties("block", block);
            AddProperties("rpage", rpage);
            if (!string.IsNullOrEmpty(position))
                AddProperties("position", position);
            if (!string.IsNullOrEmpty(blctmplt))
            {
                AddProperties("blctmplt", blctmplt);
            }
            AddBabelProperties(BabelUtils.U());
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.CE());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.HU());
            // r 添加在下面
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.MOD());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.SID());
            AddBabelProperties(BabelUtils.IMEI());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.NTWK());
            AddBabelProperties(BabelUtils.BIQID());
            AddBabelProperties(BabelUtils.MODEL());
            AddBabelProperties(BabelUtils.STIME());
            AddBabelProperties(BabelUtils.WifiMac());
            AddBabelProperties(BabelUtils.Rswitch());
            AddBabelProperties(BabelUtils.AndroidId());
            AddBabelProperties(BabelUtils.MacAddress());
            AddBabelProperties(BabelUtils.RN());

            // -1 marks stype as not given. Any other value, including 0, is written as its integer
            // string, so 2 becomes "2".
            if (stype != -1)
            {
                AddProperties("stype", stype.ToString());
            }

            // Custom pairs are written last, after every fixed key. If a pair repeats a fixed key
            // such as "rpage", AddProperties decides which value is kept; this constructor does
            // not check.
            if (customDict != null && customDict.Count > 0)
            {
                foreach (var kvp in customDict)
                {
                    AddProperties(kvp.Key, kvp.Value);
                }
            }

        }

        /// <summary>
        /// The same WSC_ values as the other action records, called in a different order.
        /// </summary>
        protected override void InitEntity()
        {
            AddBabelProperties(BabelUtils.WSC_IIP());
            AddBabelProperties(BabelUtils.WSC_OSL());
            AddBabelProperties(BabelUtils.WSC_SM());
        }
    }

    /// <summary>
    /// 内容曝光
    /// </summary>
    public class BabelActionShowContentStatisticEntity : StatisticEntity
    {
        /// <summary>
        /// Builds a content exposure record with "t" = "36". qpid is written first, under "r",
        /// before any other key. position, stype and customDict follow the same skip rules as the
        /// block record, and customDict may be null.
        /// </summary>
        public BabelActionShowContentStatisticEntity(string rpage, string block, string rseat, int stype, string qpid, string position, Dictionary<string, string> customDict)
        {
            AddProperties("r", qpid);
            AddProperties("t", "36");
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.CE());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.HU());
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.MOD());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.PBV());
            AddBabelProperties(BabelUtils.SID());
            AddBabelProperties(BabelUtils.IMEI());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.NTWK());
            AddBabelProperties(BabelUtils.BIQID());
            AddProperties("block", block);
            AddBabelProperties(BabelUtils.MODEL());
            AddProperties("rpage", rpage);
            AddProperties("rseat", rseat);
            AddBabelProperties(BabelUtils.STIME());
            AddBabelProperties(BabelUtils.WifiMac());
            if (!string.IsNullOrEmpty(position))
                AddProperties("position", position);
            AddBabelProperties(BabelUtils.Rswitch());
            AddBabelProperties(BabelUtils.AndroidId());
            AddBabelProperties(BabelUtils.MacAddress());
            AddBabelProperties(BabelUtils.RN());

            // An stype of -1 is left out; any other value, 0 included, is sent.
            if (stype != -1)
            {
                AddProperties("stype", stype.ToString());
            }

            if (customDict != null && customDict.Count > 0)
            {
                foreach (var kvp in customDict)
                {
                    AddProperties(kvp.Key, kvp.Value);
                }
            }

        }

        /// <summary>
        /// The same WSC_ values as the other action records.
        /// </summary>
        protected override void InitEntity()
        {
            AddBabelProperties(BabelUtils.WSC_SM());
            AddBabelProperties(BabelUtils.WSC_IIP());
            AddBabelProperties(BabelUtils.WSC_OSL());
        }
    }

    /// <summary>
    /// 点击
    /// </summary>
    public class BabelActionClickStatisticEntity : StatisticEntity
    {
        /// <summary>
        /// Builds a click record with "t" = "20". This constructor writes the "r" key from
        /// customDict or from babelR, never from both. s_token, stype, position and a are written
        /// only when given.
        /// </summary>
        public BabelActionClickStatisticEntity(string rpage, string block, string rseat, string position, string babelR, string s_token, int stype, Dictionary<string, string> customDict = null, string a = "")
        {
            AddProperties("t", "20");
            AddBabelProperties(BabelUtils.V());
            AddBabelProperties(BabelUtils.CE());
            AddBabelProperties(BabelUtils.DE());
            AddBabelProperties(BabelUtils.HU());
            //如果CTP没传r参数，那么SDK统一添加
            //如果CTP传了r参数， 那么SDK不统一添加。                       
            AddBabelProperties(BabelUtils.DFP());
            AddBabelProperties(BabelUtils.MOD());
            AddBabelProperties(BabelUtils.OSV());
            AddBabelProperties(BabelUtils.SID());
            AddBabelProperties(BabelUtils.IMEI());
            AddBabelProperties(BabelUtils.IQID());
            AddBabelProperties(BabelUtils.MKEY());
            AddBabelProperties(BabelUtils.NTWK());
            AddBabelProperties(BabelUtils.BIQID());
            AddProperties("block", block);
            AddBabelProperties(BabelUtils.MODEL());
            AddProperties("rpage", rpage);
            AddProperties("rseat", rseat);
            AddBabelProperties(BabelUtils.STIME());
            AddBabelProperties(BabelUtils.WifiMac());
            if (!string.IsNullOrEmpty(position))
                AddProperties("position", position);
            AddBabelProperties(BabelUtils.Rswitch());
            AddBabelProperties(BabelUtils.AndroidId());
            AddBabelProperties(BabelUtils.MacAddress());
            AddBabelProperties(BabelUtils.RN());

            if (!string.IsNullOrEmpty(s_token))
            {
                AddProperties("s_token", s_token);
            }

            if (stype != -1)
            {
                AddProperties("stype", stype.ToString());
            }

            // Set when any custom key equals "r". string.Equals here is an ordinal, case-sensitive
            // match, so a key of "R" does not count.
            bool hasCustomR = false;
            if (customDict != null && customDict.Count > 0)
            {
                foreach (var kvp in customDict)
                {
                    AddProperties(kvp.Key, kvp.Value);
                    if (kvp.Key.Equals("r"))
                    {
                        hasCustomR = true;
                    }
                }
            }

            // Fallback for "r". With customDict = {"r": "77"}, babelR is skipped and "77" is the
            // value. With a null dictionary, or one without an "r" key, babelR goes to
            // AddProperties with no emptiness check.
            if (!hasCustomR)
            {
                AddProperties("r", babelR);
            }

            // a defaults to "". Only a non-empty value adds the "a" key, and it is written after
            // "r".
            if (!string.IsNullOrEmpty(a))
            {
                AddProperties("a", a);
            }

        }

        /// <summary>
        /// The same WSC_ values as the other action records.
        /// </summary>
        protected override void InitEntity()
        {
            AddBabelProperties(BabelUtils.WSC_SM());
            AddBabelProperties(BabelUtils.WSC_IIP());
            AddBabelProperties(BabelUtils.WSC_OSL());
        }
    }

}
