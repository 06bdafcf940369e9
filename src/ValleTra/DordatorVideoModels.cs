using System;
using System.Collections.Generic;

namespace ValleTra
{
    /// <summary>
    /// Reply models of the content requests in DordatorVideoProtocol.cs: public fields named as
    /// the server's JSON keys, so LitJson fills them.
    /// </summary>
    public partial class DordatorVideo
    {
        [Serializable]
        public class NavList
        {
            public string code;
            public NavListData data;
        }

        [Serializable]
        public class NavListData
        {
            public List<PageIndexItem> yk;
        }

        [Serializable]
        public class PageIndex
        {
            public string code;
            public PageIndexItem data;
        }

        [Serializable]
        public class PageIndexItem
        {
            public int pageID;
            public string name;
            public string pic;
            public int type;
            public string rpage;
            public string modelId;
            public string customData;
            public List<CardItem> cards;
        }

        [Serializable]
        public class CardItem
        {
            public int cardID;
            public string name;
            public int module;
            public string block;
            public int dataLayout;
            public int dataSourceType;
            public string pic;
            public int type;
            public CardBgInfo background;
        }

        [Serializable]
        public class CardBgInfo
        {
            public string bgColor;
            public string bgColorSystem;
            public string bgPic;
            public string url;
        }

        [Serializable]
        public class Contents
        {
            public string code;
            public List<ContentsItem> data;
        }

        [Serializable]
        public class ContentsItem
        {
            public int cardID;
            public string pCardId;
            public string name;
            public string icon;
            public string pic;
            public string sportTag;
            public int cardType;
            public int dataLayout;
            public int dataSourceType;
            public int total;
            public int moreVideoCount;
            public string bucket;
            public string area;
            public string eventId;
            public List<ContentsCardItem> data;
            public List<ContentsCardItem> dataparsed;
        }

        /// <summary>One entry of a card: the union of the fields of the item kinds it is copied into.</summary>
        [Serializable]
        public class ContentsCardItem
        {
            public long qipuId;
            public string name;
            public string shortName;
            public string pic;
            public string tvPic;
            public string verticalPic;
            public string verticalPicBig;
            public string videoClip;
            public string recommendDesc;
            public string score;
            public string time;
            public string latesttime;
            public string maxResolution;
            public int rank;
            public string sourcePingBack;
            public int chnId;
            public int isVipOnly;
            public int _3dtype;
            public int is3D;
            public int isDolby;
            public int isDordatorPro;
            public int isExcl;
            public int isInteract;
            public int isInteractive;
            public int interactionType;
            public int albumSourceType;
            public int episodesNum;
            public int len;
            public int panoType;
            public int tvCount;
            public int tvsets;
            public int videoType;
            public long entityID;
            public LiveInfo liveInfo;
            public VrVipBriefInfo vrVip;
            public SportEpisodeInfo episode;
            public string flv;
            public string matchId;
            public string subordinateTitle;
            public int isEnabledInteraction;
            public int order;
            public int type;
        }

        [Serializable]
        public class EpisodeItem
        {
            public long qipuId;
            public string name;
            public string pic;
            public string verticalPic;
            public string verticalPicBig;
            public string videoClip;
            public string recommendDesc;
            public string subordinateTitle;
            public string score;
            public string time;
            public string maxResolution;
            public string drmType;
            public int order;
            public int type;
            public int len;
            public int chnId;
            public int _3dtype;
            public int is3D;
            public int isDolby;
            public int isDordatorPro;
            public int isExcl;
            public int isInteract;
            public int isInteractive;
            public int isEnabledInteraction;
            public int interactionType;
            public int isDown;
            public int isMemberOnlyDown;
            public int videoType;
            public float viewAngleX;
            public float viewAngleY;
            public VrVipBriefInfo vrVip;
        }

        [Serializable]
        public class AlbumItem
        {
            public long qipuId;
            public string name;
            public string pic;
            public string tvPic;
            public string verticalPic;
            public string verticalPicBig;
            public string videoClip;
            public string recommendDesc;
            public string score;
            public string time;
            public string latesttime;
            public string maxResolution;
            public int _3dtype;
            public int albumSourceType;
            public int chnId;
            public int episodesNum;
            public int interactionType;
            public int is3D;
            public int isDolby;
            public int isDordatorPro;
            public int isExcl;
            public int isInteract;
            public int isInteractive;
            public int len;
            public int panoType;
            public int tvCount;
            public int tvsets;
            public int videoType;
            public VrVipBriefInfo vrVip;
        }

        [Serializable]
        public class LiveEpisodeItem
        {
            public long qipuId;
            public string name;
            public string pic;
            public string verticalPic;
            public string verticalPicBig;
            public string videoClip;
            public string recommendDesc;
            public int _3dtype;
            public int is3D;
            public int isInteract;
            public int videoType;
            public int liveType;
            public int playStatus;
            public LiveInfo liveInfo;
            public VrVipBriefInfo vrVip;
        }

        [Serializable]
        public class PlaylistItem
        {
            public long qipuId;
            public string shortName;
            public string pic;
            public string verticalPic;
            public string verticalPicBig;
            public string videoClip;
            public string recommendDesc;
            public int isInteract;
            public int tvCount;
        }

        [Serializable]
        public class EntranceGroupItem
        {
            public long entityID;
            public string name;
            public string pic;
        }

        [Serializable]
        public class VrVipBriefInfo
        {
            public string payMark;
            public int isPkg;
            public int isVod;
            public int isVip;
            public int isCoupon;
        }

        [Serializable]
        public class LiveInfo
        {
            public long channelId;
            public string chatRoom;
            public string dynamicHallId;
            public string movieHallId;
            public float liveFOV;
            public long startPlayTime;
            public long stopPlayTime;
            public int maxPlayBackPeriod;
        }

        [Serializable]
        public class IvrMeta
        {
            public string code;
            public IvrMetaInfo data;
        }

        [Serializable]
        public class IvrMetaInfo
        {
            public long qipuId;
            public string albumId;
            public string vid;
            public string name;
            public string shortName;
            public string subordinateTitle;
            public string desc;
            public string pic;
            public string tvPic;
            public string panoPic;
            public string score;
            public string time;
            public string latesttime;
            public string maxResolution;
            public string drmType;
            public string strategy;
            public string vrTags;
            public string vipType;
            public string contentByMonth;
            public string isDownItems;
            public string liveRecordNum;
            public string interactionScriptUrl;
            public int type;
            public int order;
            public int len;
            public int chnId;
            public int _3dtype;
            public int is3D;
            public int isDolby;
            public int isDordatorPro;
            public int isExcl;
            public int isInteractive;
            public int isEnabledInteraction;
            public int interactionType;
            public int isDown;
            public int isMemberOnlyDown;
            public int isSeries;
            public int isFinished;
            public int isBulletscreenStart;
            public int upDownStatus;
            public int albumSourceType;
            public int episodesNum;
            public int prevueNum;
            public int tvCount;
            public int tvsets;
            public int panoType;
            public int playStatus;
            public int liveType;
            public int videoType;
            public int hotDisplay;
            public long hot;
            public long playCount;
            public float viewAngleX;
            public float viewAngleY;
            public IvrMetaCast cast;
            public LiveInfo liveInfo;
            public List<MultiInfo> multiInfo;
            public List<string> fatherCollection;
            public VrSuperIdCategory vrSuperIdCategory;
            public VrVipBriefInfo vrVip;
        }

        [Serializable]
        public class IvrMetaCast
        {
            public List<IvrMetaPersonInfo> directors;
            public List<IvrMetaPersonInfo> mainActors;
            public List<IvrMetaPersonInfo> actors;
            public List<IvrMetaPersonInfo> dubbers;
            public List<IvrMetaPersonInfo> hosts;
            public List<IvrMetaPersonInfo> guests;
        }

        [Serializable]
        public class IvrMetaPersonInfo
        {
            public string id;
            public string name;
            public string role;
        }

        [Serializable]
        public class MultiInfo
        {
            public long qipuId;
            public string narration;
            public string payMark;
        }

        [Serializable]
        public class VrSuperIdCategory
        {
            public List<string> diffSeason;
            public List<string> diffDub;
        }

        [Serializable]
        public class Search
        {
            public string code;
            public int total;
            public List<SearchItem> data;
        }

        [Serializable]
        public class HotWords
        {
            public string code;
            public List<HotWordsItem> data;
        }

        [Serializable]
        public class HotWordsItem
        {
            public string content;
            public int state;
        }

        [Serializable]
        public class Episodes
        {
            public string code;
            public int total;
            public List<EpisodeItem> data;
        }

        [Serializable]
        public class People
        {
            public string code;
            public PeopleInfo data;
        }

        [Serializable]
        public class PeopleInfo
        {
            public string name;
            public string pic;
        }

        [Serializable]
        public class PlayList
        {
            public string code;
            public int total;
            public List<PlaylistBriefInfo> data;
        }

        [Serializable]
        public class PlaylistBriefInfo
        {
            public long qipuId;
            public string name;
            public string pic;
            public string score;
            public string latesttime;
            public string maxResolution;
            public int type;
            public int order;
            public int len;
            public int chnId;
            public int albumSourceType;
            public int episodesNum;
            public int interactionType;
            public int is3D;
            public int isDolby;
            public int isDordatorPro;
            public int isEnabledInteraction;
            public int isExcl;
            public int isInteractive;
            public int panoType;
            public int tvsets;
            public int videoType;
            public VrVipBriefInfo vrVip;
        }

        [Serializable]
        public class RequestCustomRecommendInfoProto
        {
            public string code;
            public RequestBaseCustomRecommendInfo recommend;
            public RequestBaseCustomRecommendInfo relatives;
            public RequestBaseCustomRecommendInfo playList;
            public RequestBaseCustomRecommendInfo superCategory;
            public Dictionary<int, RequestBaseCustomRecommendInfo> dict;
        }

        [Serializable]
        public class RequestBaseCustomRecommendInfo
        {
            public string name;
            public string area;
            public string bkt;
            public string eventId;
            public int Index;
            public NextSquareType SquareType;
            public PsPingback Pingback;
            public List<RecommendBriefInfo> data;
        }

        [Serializable]
        public class RecommendBriefInfo : PlaylistBriefInfo
        {
            public long mainQpId;
            public int rank;
            public string sourcePingBack;
            public int tvCount;
            public string tvPic;
        }

        [Serializable]
        public class FeedBriefProto
        {
            public string code;
            public int total;
            public string bucket;
            public string area;
            public string eventId;
            public List<RecommendBriefInfo> data;
        }

        [Serializable]
        public class SportTags
        {
            public string code;
            public List<SportTagInfo> data;
        }

        [Serializable]
        public class SportTagInfo
        {
            public string id;
            public string name;
            public string pic;

            public SportTagInfo()
            {
            }

            public SportTagInfo(string id, string name, string pic)
            {
                this.id = id;
                this.name = name;
                this.pic = pic;
            }
        }

        [Serializable]
        public class Sports
        {
            public string code;
            public List<SportItem> data;
        }

        [Serializable]
        public class SportItem
        {
            public string matchId;
            public string state;
            public string delay;
            public string isGuess;
            public string displayModel;
            public string playtime;
            public string matchStartTimeV2;
            public string desc;
            public string pic;
            public string leagueType;
            public string leagueTitle;
            public string roundChName;
            public string homeTeamId;
            public string homeTeamName;
            public string homePicUrl;
            public string homeClubScore;
            public string guestTeamId;
            public string guestTeamName;
            public string guestPicUrl;
            public string guestClubScore;
            public string liveQipuId;
            public string optaQipuId;
            public SportEpisodeInfo episode;
            public SportEpisodeInfo live;
        }

        [Serializable]
        public class SportEpisodeInfo
        {
            public long qipuId;
            public string pic;
            public int status;
            public VrVipBriefInfo vrVip;
        }

        [Serializable]
        public class BiFeedback
        {
            public string code;
            public string msg;
        }

        [Serializable]
        public class DownLoadHistoryRecord
        {
            public string code;
            public DownLoadHistoryRecordData data;
        }

        [Serializable]
        public class DownLoadHistoryRecordData
        {
            public List<HistoryRecord> record;
        }

        [Serializable]
        public class HistoryRecord
        {
            public HistoryRecordVideo v;
        }

        [Serializable]
        public class HistoryRecordVideo
        {
            public long id;
            public string videoName;
        }

        [Serializable]
        public class UpLoadHistoryRecord
        {
            public string code;
        }

        [Serializable]
        public class HistoryUploadItem
        {
            public long rid;
            public int videoPlayTime;
            public long addtime;
        }

        [Serializable]
        public class HistoryDeleteItem
        {
            public long rid;
        }
        public partial class DynamicqVipRights
        {
            public List<Rights> vrvip;
            public List<Rights> sportvip;
            public List<Rights> diamondvip;
        }

        [Serializable]
        public class Rights
        {
            public string type;
            public string pic;
            public string desc;
            public string corner;
        }

        [Serializable]
        public class EnvCheck
        {
            public string code;
            public string msg;
            public EnvCheckData data;
        }

        [Serializable]
        public class EnvReCheck : EnvCheck
        {
        }

        [Serializable]
        public class EnvCheckData
        {
            public string token;
            public int auth_type;
            public string e;
        }

        [Serializable]
        public class ChPhone
        {
            public string code;
            public string msg;
            public ChPhoneData data;
        }

        [Serializable]
        public class ChPhoneData
        {
            public string session_id;
            public EnvCheckData data;
        }

        [Serializable]
        public class VerifyInitPage
        {
            public string code;
            public string msg;
        }

        [Serializable]
        public class VerifySendMail : VerifyInitPage
        {
        }

        [Serializable]
        public class VerifySendSms : VerifyInitPage
        {
        }

        [Serializable]
        public class VerifyToken : VerifyInitPage
        {
        }
    }
}
