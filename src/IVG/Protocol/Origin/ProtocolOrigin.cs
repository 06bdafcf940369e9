/*
 * Plain data classes hold three JSON shapes: a picture-talk play document rooted at
 * CatPlayContent, an index document rooted at IVGIndexFileData, and an interact document rooted at
 * IVGProtocolInteractFileData. Each root links down through nested objects to arrays and lists of
 * blocks, buttons, controls and conditions, and IndexShowConditionList is reused by both interact
 * blocks and buttons. There are no methods, so all parsing and checking falls to the code that
 * reads them. Most index and interact values are strings, including times, numbers and flags, and
 * callers must convert them before use.
 */
using System.Collections.Generic;

namespace IVG.Protocol.Origin
{
    #region CAT JSON

    /// <summary>
    /// 看图说话的JSON内容
    /// </summary>
    [System.Serializable]
    public class CatPlayContent
    {
        public string type;
        public string ivrAnswerSheetFile;
        public string ivrMapResId;
        /// <summary>
        /// Unlike the index classes, Cat times are held as long numbers, so no text parsing is
        /// needed; their unit is not fixed by this class.
        /// </summary>
        public long ivrStoryStartTime;
        public CatTriggers ivrTrigger;
        /// <summary>
        /// Starts as a zero-length array so a hand-built object, or a document that leaves this key
        /// out, yields zero blocks instead of null.
        /// </summary>
        public CatPlayBlockData[] ivrPlayblockData = new CatPlayBlockData[0];
    }
    [System.Serializable]
    public class CatPlayBlockData
    {
        /// <summary>
        /// string.Empty defaults keep these fields non-null until something assigns null to them on
        /// purpose.
        /// </summary>
        public string blockid = string.Empty;
        public string filename = string.Empty;
        public string des = string.Empty;
        public string type = string.Empty;
        /// <summary>
        /// Each entry is one start/end pair; nothing here checks that startTime is not after
        /// endTime or that ranges do not overlap.
        /// </summary>
        public CatBlockSugTimeRangeItem[] sugTimeRange = new CatBlockSugTimeRangeItem[0];
    }
    [System.Serializable]
    public class CatTriggers
    {
        public long triggerTime;
        public string triggerDes = string.Empty;
    }
    [System.Serializable]
    public class CatBlockSugTimeRangeItem
    {
        public long startTime;
        public long endTime;
    }

    #endregion


    #region INDEX JSON

    /// <summary>
    /// 总的索引文件内容(原始数据)
    /// </summary>
    [System.Serializable]
    public class IVGIndexFileData
    {
        /// <summary>
        /// The @ prefix lets the C# keyword base be used as the field name, so the member is named
        /// base, like the key it holds.
        /// </summary>
        public IndexBaseInfo @base;//基本数据
        public IndexGlobleX globle;//全局X
        /// <summary>
        /// These index arrays have no initializer, unlike the Cat arrays, so they stay null when
        /// absent and readers must null-check before iterating.
        /// </summary>
        public IndexInteractBlock[] interactBlockList;//交互区块表
        public IndexPlayBlock[] playBlockList;//播放区块表
        public IndexOther others;//其他参数集
    }

    /// <summary>
    /// 基本数据
    /// </summary>
    [System.Serializable]
    public class IndexBaseInfo
    {
        public string interactid;//交互包id
        public string filename;//交互包名字
        public string fileVersion;//交互包版本
        public string protocolVersion;//协议版本
        /// <summary>
        /// Modes are compared as text, so "1" matches but a numeric 1 or " 1" does not.
        /// </summary>
        public string interactMode;//交互包模式 【 "1", "2", "3", "4"】
        // 1：包含区块跳转的交互（默认）
        // 2：简单的独立交互选项列表，用从一个基础视频或者基础音频开始。最后一个交互有回到基础视频链接，注意交互链里面重复包含基础视频 （旧版）
        // 3：进入交互链接前跳到基础视频开始
        // 4：无基础视频和基础音频
        public string playerType;//播放类型【"0", "1", "2", "3", "4","5","6"】：
        // 0：空 
        // 1：视频 
        // 2：音频 
        // 3：图片
        // 4：H5（直接通过web播放h5数组）
        // 5：文本（直接通过web播放文本）
        // 6：APP（app直接播放文字等）
        public string storylineType;//剧情线模式："0", "1"
        public string privateCustom;//私有JSON文件，放交互运行的时候需要的一些空间
    }
    /// <summary>
    /// 全局X
    /// </summary>
    [System.Serializable]
    public class IndexGlobleX
    {
        public IndexGlobeXData[] varList;
    }
    /// <summary>
    /// 全局X变量
    /// </summary>
    [System.Serializable]
    public class IndexGlobeXData
    {
        public string name;//变量名
        public string initValue;//变量默认值
    }

    /// <summary>
    /// 交互区块
    /// </summary>
    [System.Serializable]
    public class IndexInteractBlock
    {
        public string blockid;//区块ID
        public string inPlayBlockid;//播放区块ID
        /// <summary>
        /// startTime and duration are strings; a reader must parse them before adding, for example
        /// a startTime of "12" and a duration of "3" only become an end point of 15 after
        /// conversion.
        /// </summary>
        public string startTime;//区块在播放区块的出现时间
        public string duration;//区块出现时长
        /// <summary>
        /// Holds the literal text "true" or "false" and is not a bool, so a string comparison
        /// decides whether the animation runs.
        /// </summary>
        public string exeShowAnimation;//是否执行交互块自带的入场动画 "true"：执行 ，"false"：不执行
        public string imageUrl;//区块图标文件路径
        public string des;//描述
        public string lanDes;//本地化文本标志符
        public IndexShowConditionList[] showConditionList;//区块在交互区块展示页面出现的条件
        /// <summary>
        /// Keys and values are both strings, so any typed state must be decoded by whoever reads
        /// the map.
        /// </summary>
        public Dictionary<string,string> state;//交互启动状态【state控制解释插不过来】
        public IndexPreloadList[] preLoadList;//预加载区块列表
        public IndexInteractUIInfo UIInfo;//UI文件信息
        public IndexInteractLuaInfo luaInfo;//LUA文件信息
        public string isRelaxControl;//是否休闲交互"true", "false"
        public string interactSubType;//交互子类型
        /// <summary>
        /// The field itself starts null, so the default of 0 must be supplied by the reader when
        /// the key is missing.
        /// </summary>
        public string startTimeOffset;//区块在播放区块的出现时间偏移量，默认0
        public string activeType;//交互类型 client server rtc

        public Dictionary<string, string> activeInfo;// { id: xxx }

        public string minVersion;
        public string maxVersion;

        /// <summary>
        /// This flag uses "0"/"1" while isRelaxControl uses "true"/"false", so each flag must be
        /// checked in its own form.
        /// </summary>
        public string isSideBranch;// 是否旁枝 "0" "1" 默认"0"
    }
    [System.Serializable]
    public class IndexShowConditionList
    {
        /// <summary>
        /// The same condition type serves interact blocks here and buttons in
        /// InteractBtn.showConditionList, so a change to it affects both.
        /// </summary>
        public string expressType;
        public string express;//出现条件的表达式
        public string expressPara;//扩展参数
    }
    [System.Serializable]
    public class IndexInteractUIInfo
    {
        public string UIid;//UI信息ID，说明文件文件，保存XUI当中
        public string UIFile;//文件的位置
        public string paraFile;//保存背景信息，自动保存的地方（运行时的参数）
    }
    [System.Serializable]
    public class IndexInteractLuaInfo
    {
        public string luaid;//lua信息ID，说明文件文件，保存XLua当中
        public string luaFile;//交互块的lua文件
        public string paraFile;//保存背景信息，自动保存的地方（运行时的参数）
    }
    [System.Serializable]
    public class IndexPreloadList
    {
        public string playerBlockid;//播放区块ID
        public string preLoadTime;//预加载时间
        public string preLoadAudioLink;//播放区块的音频地址（可能会变化）
    }

    /// <summary>
    /// 播放区块
    /// </summary>
    [System.Serializable]
    public class IndexPlayBlock
    {
        public string blockid;//播放区块ID
        public string filename;//路由地址或文件名
        public string imageUrl;//区块图标
        public string des;//区块描述
        public string lanDes;
        public string property;//组合属性【 "--", "M", "L", "-V", "MV", "LV"】
        // M:头部视频或者头部动画 
        // L:尾部视频或者尾部动画
        // V_：唇动脚本 
        // M V_：头部含唇动脚本
        // L V_：尾部含唇动脚本
        // M ； L （头部视频+尾部视频或动画）
        // M；L V_（头部视频+尾部含唇动脚本视频或动画）
        public string vipType;//权限类型 "Free", "Member"
        /// <summary>
        /// One end action per play block; its switchConditionList can send playback to a different
        /// block than nextPlayBlockid.
        /// </summary>
        public IndexBlockPlayEndAction endAction;//区块结束或者点击【ROra】界面顶部返回按钮的时候执行此方法
        public Dictionary<string,string> others;//这个参数配置了  以前的变量名xGateBlockMapAfterEnd，
    }
    [System.Serializable]
    public class IndexBlockPlayEndAction
    {
        public string actionName;//结束行为"Pause","OpenPage","Jump"
        public string nextPlayBlockid;//跳转区块ID
        public string nextPlayTime;//跳转区块的时间（拟人玩法）
        /// <summary>
        /// A List rather than an array like the rest of the index data; it is null when absent.
        /// </summary>
        public List<IndexBlockPlayEndActionCondition> switchConditionList;//跳转条件列表
    }
    [System.Serializable]
    public class IndexBlockPlayEndActionCondition
    {
        public string expressType;
        public string express; //   可以是字符串，也可以是表达式
        public string expressPara;  //扩展参数
        /// <summary>
        /// Each condition carries its own target block and time, separate from the fallback pair on
        /// the enclosing end action.
        /// </summary>
        public string nextPlayBlockid;//跳转区块ID  
        public string nextPlayTime;//跳转区块的时间（拟人玩法）
    }
    /// <summary>
    /// 其他参数集
    /// </summary>
    [System.Serializable]
    public class IndexOther
    {
        public string cutAniPathForInsert;//插播动画路径信息
        public IndexOtherResPreloadList[] resPreLoadList;//资源预加载列表
        /// <summary>
        /// Free-form string pairs; no key is required by these classes.
        /// </summary>
        public Dictionary<string, string> privateCustomPara;
    }
    [System.Serializable]
    public class IndexOtherResPreloadList
    {
        public string paraFile;//资源预加载文件的地方（存参数信息）
        public string resUrl; //资源播放的地址
    }
    #endregion

    #region INTERACT JSON
    /// <summary>
    /// 交互内容（原始数据）
    /// </summary>
    public class IVGProtocolInteractFileData
    {
        /// <summary>
        /// The interact classes carry no [System.Serializable] mark except
        /// InteractBtnActionCondition, so code that depends on that attribute treats them
        /// differently from the index classes.
        /// </summary>
        public InteractBaseData @base;
        public InteractMeta[] metas;
        public InteractBtn[] btns;
        public InteractCtrl[] ctrls;
        /// <summary>
        /// At this root, statistics is a loose string map, while InteractBtn.statistics is the
        /// typed InteractStatistics with three fixed fields.
        /// </summary>
        public Dictionary<string, string> statistics;
        public Dictionary<string, string> others;
    }

    public class InteractBaseData
    {
        public string interactid;//交互ID
        public string fileVersion;//文件版本
        public string protocolVersion;//协议版本
    }
    public class InteractMeta
    {
        public string id;//metaID
        public string text;//默认文本
        public string lanText;//文本指定的语言
    }
    public class InteractStatistics
    {
        public string rpage;
        public string block;
        public string rseat;
    }
    public class InteractBtn
    {
        public string id;//按钮ID
        public string text;//默认文本
        public string lanText;//文本指定的语言
        public string des;//描述
        /// <summary>
        /// Only the exact text "true" makes a button the default; "True", "false" or a missing key
        /// all leave it unselected.
        /// </summary>
        public string isDefaultSelect;//是否为默认选项 "true" 只有"true"生效，“false"或者没有这个参数都无效
        public string markType;//默认None，test or debug or online or offline
        public string backImgNormal;//按钮图片
        public IndexShowConditionList[] showConditionList;//出现的条件列表（共有）
        public InteractStatistics statistics;
        /// <summary>
        /// Actions are held in array order; each one pairs an actionName with a single parameter
        /// object.
        /// </summary>
        public InteractAction[] actionList;//动作
        public InteractOthers others;

    }
    public class InteractAction
    {
        public string actionName;
        public InteractActionParam actionPara;
    }
    public class InteractActionParam
    {
        public string insertToTime;
        public string switchOffset;
        public string nextPlayBlockid;
        public string nextPlayTime;//拟人视频需要增加的
        public string switchTimeBeNextPlayTime;//区块时间默认为对应的开始时间，该字段可以控制跳转区块具体时间点
        /// <summary>
        /// Each condition repeats the action's own jump fields (insertToTime, nextPlayBlockid,
        /// nextPlayTime, switchOffset, switchTimeBeNextPlayTime), so one action can carry several
        /// alternative jumps next to its default one.
        /// </summary>
        public List<InteractBtnActionCondition> switchConditionList;
        public List<string> algorithmList;
    }

    [System.Serializable]
    public class InteractBtnActionCondition
    {
        public string express;
        public string expressType;
        public string expressPara;
        public string insertToTime;
        public string nextPlayBlockid;
        public string nextPlayTime;//拟人视频需要增加的
        public string switchOffset;
        public string switchTimeBeNextPlayTime;
    }

    public class InteractOthers
    {
        /// <summary>
        /// These fields keep the exact JSON key names, so renaming them would stop them matching
        /// the keys they hold.
        /// </summary>
        public string IPARTMENT5_COUNTDOWNTIME;
        public string IPARTMENT5_ANILIST;
    }
    public class InteractCtrl
    {
        public string id;//控件ID
        public string controlType;//控件类型
        public string controlBackColor;//背景颜色
        public string totalTime;//播放时间
        public string playerUrl;//播放链接
        public string playUrl;//图片链接
        public string markType;//默认None，test or debug or online or offline
        /// <summary>
        /// Like the root statistics, this is an untyped string map, unlike the typed statistics
        /// object on buttons.
        /// </summary>
        public Dictionary<string, string> statistics;
        public InteractAction[] actionList;//动作
    }
    #endregion
}
