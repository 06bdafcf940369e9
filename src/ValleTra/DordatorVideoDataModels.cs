using System;
using System.Collections.Generic;

namespace ValleTra
{
    /// <summary>
    /// Reply models the data layer (ProxyServer, Ps*) reads, beside those of DordatorVideoModels.cs.
    /// </summary>
    public partial class DordatorVideo
    {
        /// <summary>The "recommend" dynamic setting: recommend groups with their pingback values.</summary>
        [Serializable]
        public class RecommendWrapper
        {
            public List<Recommend> recommend;
        }

        [Serializable]
        public class Recommend
        {
            public string bkt;
            public string area;
            public string eventId;
        }

        /// <summary>The VIP rights reply parses through JsonUtility, which needs this mark.</summary>
        [Serializable]
        public partial class DynamicqVipRights
        {
        }

        [Serializable]
        public class UpDownQudbItem
        {
            public int up;
            public int down;
        }

        [Serializable]
        public class PrivacyProtectionData
        {
        }

        /// <summary>A live-show card (layout 1), filled field by field from the card item.</summary>
        [Serializable]
        public class LanlarioComboItem
        {
            public string userId;
            public string roomId;
            public string nickName;
            public string live_platform;
            public string livePlatform;
            public string flv;
            public string recImage11Small;
            public string liveImage11;
        }

        /// <summary>A live-show list card (layouts 5 and 6).</summary>
        [Serializable]
        public class LanlarioListItem
        {
            public string userId;
            public string roomId;
            public string live_platform;
            public string flv;
            public string liveImageBig;
        }

        /// <summary>A live-center card (layout 8).</summary>
        [Serializable]
        public class LiveCenterVRItem
        {
            public long qpId;
            public string nickname;
        }
    }
}
