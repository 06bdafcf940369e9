/*
 * Static helpers that map numeric channel indices to ChannelType through a fixed lookup table and
 * test content ids by their last two characters. They also decode comma-separated bitmask strings
 * into per-episode download permission, choose poster mark flags and build tag labels for each
 * channel. GetTags matches an incoming comma list against the channel's own tag array and falls
 * back to GetDefaultTag when nothing matches. The panorama test and the mark-flag choice both run
 * the "01" suffix check first, so album ids take the PanoType branch before videoType is
 * considered.
 */
using System;
using System.Reflection;

namespace ValleTra
{
    public class TVApiUtil
    {
        /// <summary>
        /// Pairs a numeric channel index with its ChannelType; each row of mChannelTable is one of
        /// these.
        /// </summary>
        private struct ChannelTable {
            public uint index;
            public ChannelType type;
            public ChannelTable(uint chnId, ChannelType chnType) {
                this.index = chnId;
                this.type = chnType;
            }
        }

        /// <summary>
        /// Index values run 0 to 20 and equal each row's array position, but every lookup searches
        /// by the index field rather than indexing the array, so reordering rows keeps results the
        /// same; with duplicate indices or types the first matching row would win.
        /// </summary>
        private static ChannelTable[] mChannelTable = new ChannelTable[] {
            new ChannelTable(0, ChannelType.FirstPage),
            new ChannelTable(1, ChannelType.Movie),
            new ChannelTable(2, ChannelType.TvSeries),
            new ChannelTable(3, ChannelType.ThreeDimension),
            new ChannelTable(4, ChannelType.Cartoon),
            new ChannelTable(5, ChannelType.Panorama),
            new ChannelTable(6, ChannelType.Variety),
            new ChannelTable(7, ChannelType.NetMovie),
            new ChannelTable(8, ChannelType.Game),
            new ChannelTable(9, ChannelType.Tech),
            new ChannelTable(10, ChannelType.Documentary),
            new ChannelTable(11, ChannelType.Auto),
            new ChannelTable(12, ChannelType.Music),
            new ChannelTable(13, ChannelType.Fashion),
            new ChannelTable(14, ChannelType.Finance),
            new ChannelTable(15, ChannelType.Travel),
            new ChannelTable(16, ChannelType.Comedy),
            new ChannelTable(17, ChannelType.Sport),
            new ChannelTable(18, ChannelType.Origin),
            new ChannelTable(19, ChannelType.Lanlario),
            new ChannelTable(20, ChannelType.GameRecommend)
        };

        public static int MaxChannelNum = 5;

        // 频道的tag中文名
        private static string[] mTagMovie  = new string[] { "喜剧", "悲剧", "爱情", "动作", "枪战", "犯罪", "惊悚", "恐怖", "悬疑", "动画", "家庭", "奇幻", "魔幻", "科幻", "战争", "青春"}; 
        private static string[] mTagTV = new string[] { "言情剧", "历史剧", "武侠剧", "古装剧", "年代剧", "农村剧", "偶像剧", "悬疑剧", "科幻剧", "喜剧", "宫廷剧", "商战剧", "神话剧", "穿越剧", "罪案剧", "谍战剧", "粤语电视剧", "超清1080P", "青春剧", "家庭剧", "军旅剧", "剧情", "都市", "网络剧"};
        private static string[] mTagCartoon = new string[] {"动作", "热血", "机战", "战争", "古代", "未来", "侦探", "冒险", "竞技", "体育", "搞笑", "言情", "校园", "都市", "魔幻", "科幻", "剧情", "悬疑", "宠物", "LOLI", "ACG", "Cosplay", "励志", "益智", "童话", "真人", "神话", "青春", "亲子", "原创", "传媒大学作品", "电影学院作品", "动画电影", "教育", "怀旧", "同人", "短片" };
        private static string[] mTagChildren = new string[] {};
        private static string[] mTagVariety = new string[] {"播报", "访谈", "搞笑", "游戏", "选秀", "时尚", "情感", "盛会", "曲艺", "粤语", "美食", "少儿", "脱口秀", "职场", "相亲", "歌舞", "伦理", "真人秀", "其它"};
        private static string[] mTagEntertaiment = new string[] {};
        /// <summary>
        /// Empty arrays mean GetTags never finds a match for Panorama or ThreeDimension and always
        /// returns their default label.
        /// </summary>
        private static string[] mTagPanorama = new string[] {};
        private static string[] mTag3D = new string[] {};

        // 根据频道文本，返回其在频道表中的位置
        public static int GetChannelId(ChannelType chnType) 
        {
            // -1 is returned for any type with no row, such as ChannelType.Unknown.
            int id = -1;

            for (int i = 0; i < mChannelTable.Length; i++) {
                if (mChannelTable[i].type == chnType) {
                    id = (int)(mChannelTable[i].index);
                    break;
                }
            }

            return id;
        }
        
        public static ChannelType GetChannelType(uint chnIndex) 
        {
            // Any index above 20 matches no row and yields Unknown.
            ChannelType type = ChannelType.Unknown;
            
            for (int i = 0; i < mChannelTable.Length; i++) {
                if (mChannelTable[i].index == chnIndex) {
                    type = mChannelTable[i].type;
                    break;
                }
            }

            return type;
        }
        
        //集数对齐，统一从0开始
        public static int AlignEpisodeOrder(uint order)
        {
            //tv返回的一般是从1开始
            return order == 0 ? 0 : (int)order-1;
        }
        
        /// <summary>
        /// True exactly for indices 0 through 20.
        /// </summary>
        public static bool IsChannelIndexValid(uint chnIndex)
        {
            for (int i = 0; i < TVApiUtil.mChannelTable.Length; i++)
            {
                if (TVApiUtil.mChannelTable[i].index == chnIndex)
                {
                    return true;
                }
            }
            
            return false;
        }
        
        public static bool IsMovie(uint chnIndex)
        {
            for (int i = 0; i < TVApiUtil.mChannelTable.Length; i++)
            {
                if (TVApiUtil.mChannelTable[i].index == chnIndex)
                {
                    // Stops at the first row with a matching index, so index 1 gives true and
                    // index 2 gives false.
                    return (TVApiUtil.mChannelTable[i].type == ChannelType.Movie) ?  true : false;
                }
            }
            
            return false;
        }

        public static bool IsTvSeries(uint chnIndex)
        {
            for (int i = 0; i < TVApiUtil.mChannelTable.Length; i++)
            {
                if (TVApiUtil.mChannelTable[i].index == chnIndex)
                {
                    return (TVApiUtil.mChannelTable[i].type == ChannelType.TvSeries) ? true : false;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// downItems is a comma-separated list of unsigned 64-bit decimal masks; episode order maps
        /// to bit order%64 of entry order/64, so order 70 reads bit 6 of the second entry. An empty
        /// string allows every episode, while an order past the last listed mask is denied.
        /// </summary>
        public static bool CanDownload(string downItems, int order)
        {
            if (downItems.Equals(string.Empty))
                return true;
            
            bool canDownload = false;
            
            string[] arr = downItems.Split(',');
            // 8*8 is 64, the bit width of each mask entry.
            int index = order/(8*8);
            int offset = order%(8*8);
            if (index <= arr.Length - 1) 
            {
                // Parsing as ulong accepts masks with the top bit set, and the unchecked cast to
                // long keeps the bit pattern so bit 63 can be tested; a non-numeric entry makes
                // ulong.Parse throw.
                canDownload = (0 == ((long)ulong.Parse(arr[index]) & (0x1L << offset))) ? false : true;
            }
            
            return canDownload;
        }
        
        /// <summary>
        /// Same bit decoding as CanDownload; the only difference is that an empty string denies
        /// download here.
        /// </summary>
        public static bool CanDownloadVIPDownloadCheck(string downItems, int order)
        {
            if (downItems.Equals(string.Empty))
                return false;

            bool canDownload = false;

            string[] arr = downItems.Split(',');
            int index = order/(8*8);
            int offset = order%(8*8);
            if (index <= arr.Length - 1)
            {
                canDownload = (0 == (((long)ulong.Parse(arr[index]) & (0x1L << offset)))) ? false: true;
            }

            return canDownload;
        }

        // 全景体验判断，全景还需要考虑3D，暂无延伸框类型
        public static bool IsPanorama(VideoType videoType)
        {
            // Depends on enum order: every VideoType declared after Normal counts as
            // panorama.
            return (videoType > VideoType.Normal);
        }
        
        /// <summary>
        /// Checks run in a fixed order: an id ending in "01" is decided by panoType alone, where
        /// only AllPanorama gives true, an id ending in "02" is never panorama, and any other id
        /// falls through to videoType, where every value except Normal counts.
        /// </summary>
        public static bool IsPanorama(string qpid, uint videoType, uint panoType)
        {
            // 专辑
            if (TVApiUtil.CheckIfZhuanjiAlbum(qpid)) {
                PanoType type = (PanoType)panoType;
                if (type == PanoType.AllPanorama)
                {
                    return true;
                }
                return false;    
            }
            // 专题
            if (TVApiUtil.CheckIfTopicAlbum(qpid))
            {
                return false;
            }
            
            // 节目单
            VideoType videoType_ = (VideoType)videoType;
            if (videoType_ != VideoType.Normal)
            {
                return true;
            }
            else if (videoType_ == VideoType.Normal)
            {
                return false;
            }
            
            return false;
        }
        
        /// <summary>
        /// Casts without a range check, so an int with no declared member still converts.
        /// </summary>
        public static VideoType GetPanoramaType(int videoType)
        {   
            return (VideoType)videoType;
        }
        
        //是否是专题节目类型
        public static bool CheckIfTopicAlbum(string qpid)
        {
            // Only the last two characters are checked, so "12302" counts; null or empty ids
            // return false instead of throwing.
            if (qpid != null && qpid.Length > 0 && qpid.EndsWith("02"))
            {
                return true;
            }
            return false;
        }
        
        //是否是节目类型
        public static bool CheckIfJiemuAlbum(string qpid)
        {
            if (qpid != null && qpid.Length > 0 && qpid.EndsWith("00"))
            {
                return true;
            }
            return false;
        }

        //是否是专辑类型
        public static bool CheckIfZhuanjiAlbum(string qpid)
        {
            if (qpid != null && qpid.Length > 0 && qpid.EndsWith("01"))
            {
                return true;
            }
            return false;
        }

        //是否是直播表类型
        public static bool CheckIfLiveAlbum(string qpid)
        {
            if (qpid != null && qpid.Length > 0 && qpid.EndsWith("23"))
            { 
                return true;
            }
            return false; 
        }
        
        //扫码角标
        public static PosterMarkFlag GetPayMarkFlag(string payMark)
        {
            // Null, empty and "NONE_MARK" all give None; any other unrecognized string also gives
            // None but logs an error first.
            string type = payMark;
            PosterMarkFlag flag = PosterMarkFlag.None;
            if (type != null && !type.Equals(string.Empty)) {
                if (type.Equals("VIP_MARK")) {
                    flag = PosterMarkFlag.Vip;
                } else if (type.Equals("PAY_ON_DEMAND_MARK")) {
                    flag = PosterMarkFlag.Charge;
                } else if (type.Equals("COUPONS_ON_DEMAND_MARK")) {
                    flag = PosterMarkFlag.Coupon;
                } else if (type.Equals("NONE_MARK")) {
                    flag = PosterMarkFlag.None;
                } else {
                    DordatorLog.LogError("UNITY", "TVApiUtil.GetPayMarkFlag: error!");
                }
            }
            
            return flag;
        }
        
        /// <summary>
        /// The videoType pass runs for every qpid after the album pass and overwrites its flag
        /// whenever it assigns one: a non-Normal videoType always decides, and Normal with is3D
        /// forces ThreeD. For example, qpid "501" with AllPanorama, Normal and is3D false gives
        /// Panorama, while the same input with is3D true gives ThreeD.
        /// </summary>
        public static PosterMarkFlag GetPanoramaMarkFlag(string qpid, bool is3D, uint videoType, uint panoType)
        {
            PosterMarkFlag flag = PosterMarkFlag.None;

            // 专辑
            if (TVApiUtil.CheckIfZhuanjiAlbum(qpid)) {
                PanoType type = (PanoType)panoType;
                if (type == PanoType.AllPanorama ||
                    type == PanoType.PartialParanorama) {
                    if (is3D) {
                        flag = PosterMarkFlag.ThreeDPanorama;
                    } else {
                        flag = PosterMarkFlag.Panorama;
                    }
                } else if (type != PanoType.AllPanorama && is3D) {
                    flag = PosterMarkFlag.ThreeD;
                }
            }
            
            VideoType videoType_ = (VideoType)videoType;
            if (videoType_ != VideoType.Normal) {
                if (is3D) {
                    flag = PosterMarkFlag.ThreeDPanorama;
                } else {
                    flag = PosterMarkFlag.Panorama;
                }
            } else if (videoType_ == VideoType.Normal && is3D) {
                flag = PosterMarkFlag.ThreeD;
            }
            
            return flag;
        }
    
        /// <summary>
        /// Uses reflection to log every public property and field of the object at error level; a
        /// property that needs index parameters or whose getter throws makes GetValue throw.
        /// </summary>
        public static void PrintProperties(object myObj) 
        {
            PropertyInfo[] arrayPropertyInfos = myObj.GetType().GetProperties();
            foreach (PropertyInfo p in arrayPropertyInfos) {
                DordatorLog.LogError("UNITY", "=================prop " + p.Name + ": " + p.GetValue(myObj, null));      
            }

            FieldInfo [] arrayFieldInfos = myObj.GetType().GetFields();
            foreach (FieldInfo f in arrayFieldInfos) {
                DordatorLog.LogError("UNITY", "=================field " + f.Name + ": " + f.GetValue(myObj));      
            }
        }    

        //获取不同频道下标签
        
        public static string GetTags(ChannelType chnType, string tagPtr, int maxCount = 4, string separator="|")
        {
            // An empty tagPtr goes straight to the channel's default label; a null one throws on
            // Length.
            if (tagPtr.Length == 0)
            {
                return GetDefaultTag(chnType);
            }

            string[] tags = tagPtr.Split(',');
            string[] tagsAlbum = GetTagArray(chnType);
            
            string retVal = string.Empty;
            int count = 0;
            // The outer loop walks the channel's own array, so output follows that array's order
            // and drops input tags not in it. The inner break stops a tag repeated in the input
            // from being added twice. For example, Movie with "悬疑,喜剧" yields "喜剧 | 悬疑".
            for (int i = 0; i < tagsAlbum.Length; i ++)
            {
                for (int j = 0; j < tags.Length; j ++)
                {
                    if (tagsAlbum[i].Equals(tags[j]))
                    {
                        if (count == 0)
                        {
                            retVal += tagsAlbum[i];
                        }
                        else
                        {
                            retVal += " " + separator + " " + tagsAlbum[i];
                        }
                        // Returns once maxCount tags are joined; a maxCount of one or less returns
                        // right after the first match, because count is already 1.
                        if (++count >= maxCount)
                        {
                            return retVal;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            
            // Covers input where none of the tags matched, including channels whose tag array is
            // empty.
            if (retVal.Length == 0)
            {
                return GetDefaultTag(chnType);
            }
            
            return retVal;
        }
        
        private static string[] GetTagArray(ChannelType chnType)
        {
            switch (chnType)
            {
                case ChannelType.Movie:
                    return mTagMovie;
                case ChannelType.TvSeries:
                    return mTagTV;
                case ChannelType.Cartoon:
                    return mTagCartoon;
                case ChannelType.Variety:
                    return mTagVariety;
                case ChannelType.Panorama:
                    return mTagPanorama;
                case ChannelType.ThreeDimension:
                    return mTag3D;
                default:
                    // Channels without a tag array get an empty one, so GetTags returns their
                    // default label.
                    return new string[] {};
            }
        }
        
        private static string GetDefaultTag(ChannelType chnType)
        {
            switch (chnType)
            {
                case ChannelType.Movie:
                    return "电影";
                case ChannelType.TvSeries:
                    return "电视剧";
                case ChannelType.Cartoon:
                    return "动漫";
                case ChannelType.Variety:
                    return "综艺";
                case ChannelType.Panorama:
                    return "全景";
                case ChannelType.ThreeDimension:
                    return "3D";
                default:
                    // Channels not listed have no default label, so GetTags returns an empty
                    // string for them.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Relies only on albumSourceType and the "01" suffix, ignoring chnId.
        /// </summary>
        public static bool IsVarietyChannel(UiAlbumAbstract album)
        {
            // 海外站卡通剧素材中albumSourceType为0
            return album.albumSourceType == 1 && TVApiUtil.CheckIfZhuanjiAlbum(album.qpId.ToString());
        }

        public static bool IsCartoon(UiAlbumAbstract album)
        {
            // chnId 4 is the Cartoon row in mChannelTable, compared here as a literal rather than
            // through GetChannelType.
            return album.albumSourceType == 0 && album.chnId == 4u && TVApiUtil.CheckIfZhuanjiAlbum(album.qpId.ToString());
        }

        public static bool IsTvSets(UiAlbumAbstract album)
        {
            // Excludes channels 4 and 0, the Cartoon and FirstPage rows, so for source type 0 this
            // and IsCartoon never both return true.
            return album.albumSourceType == 0 && album.chnId != 4u && album.chnId != 0u && TVApiUtil.CheckIfZhuanjiAlbum(album.qpId.ToString());
        }
    }
}
