/*
 * Shapes of the replies to content, search, history, account verification, purchase,
 * interactive-video and settings requests. Many are an envelope with a code string and a data
 * field whose type is another class here, so readers walk envelope to data to list, e.g.
 * NavList.data.yk[i].cards[j]. Shared parts recur: VrVipBriefInfo on most video items, LiveInfo on
 * live items and IvrMetaInfo, EnvCheckData in both EnvCheck and ChPhoneData. Some classes only
 * subclass another, giving a distinct type with the same fields.
 */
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
        /// <summary>
        /// The navigation reply: its pages sit in data.yk, each a PageIndexItem whose cards list
        /// that page's cards.
        /// </summary>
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

        /// <summary>
        /// The single-page reply carries one PageIndexItem in data, the same type NavListData.yk
        /// holds, so code reading a page serves both replies.
        /// </summary>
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

        /// <summary>
        /// A card as a page lists it; cardID, dataLayout and dataSourceType also appear on
        /// ContentsItem, the card with its entries.
        /// </summary>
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
            /// <summary>
            /// Colours and a picture for the card's backdrop, all strings as sent.
            /// </summary>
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

        /// <summary>
        /// A contents reply: one ContentsItem per card in data.
        /// </summary>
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
            /// <summary>
            /// These three strings are the card-level values PsPingback carries as Bucket, Area and
            /// EventId; FeedBriefProto and Recommend hold the same three.
            /// </summary>
            public string bucket;
            public string area;
            public string eventId;
            /// <summary>
            /// data and dataparsed share the element type, so entries move between them without
            /// conversion.
            /// </summary>
            public List<ContentsCardItem> data;
            public List<ContentsCardItem> dataparsed;
        }

        /// <summary>One entry of a card: the union of the fields of the item kinds it is copied into.</summary>
        [Serializable]
        public class ContentsCardItem
        {
            /// <summary>
            /// Item IDs are 64-bit here and in every item class; narrowing to int would lose IDs
            /// above 2,147,483,647.
            /// </summary>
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
            /// <summary>
            /// PsPingback keeps rank, source, channel and vip as strings, so these ints are
            /// converted when copied there: rank 3 becomes "3".
            /// </summary>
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
            /// <summary>
            /// A string here and in AlbumItem but an int in IvrMetaInfo and PlaylistBriefInfo, so
            /// moving it between them needs parsing.
            /// </summary>
            public string episodesNum;
            public int len;
            public int panoType;
            public int tvCount;
            public int tvsets;
            public int videoType;
            public int entityID;
            public string liveType;
            public int playStatus;
            /// <summary>
            /// Nested objects shared with other item kinds, so they copy across by reference
            /// without conversion.
            /// </summary>
            public LiveInfo liveInfo;
            public VrVipBriefInfo vrVip;
            public SportEpisodeInfo episode;
            /// <summary>
            /// These live fields carry the same names and types as LanlarioComboItem and
            /// LanlarioListItem, which are filled field by field from them.
            /// </summary>
            public string flv;
            public string userId;
            /// <summary>
            /// roomId is a string here but an int in ChatRoom.
            /// </summary>
            public string roomId;
            public string nickName;
            public string live_platform;
            public string livePlatform;
            public string liveImage11;
            public string recImage11Small;
            public string liveImageBig;
            /// <summary>
            /// Same name and type as SportItem.matchId.
            /// </summary>
            public string matchId;
            public string subordinateTitle;
            public int isEnabledInteraction;
            public int order;
            public int type;
        }

        /// <summary>
        /// An episode in an Episodes reply; unlike the other item kinds it holds drmType, download
        /// flags and view angles that ContentsCardItem lacks.
        /// </summary>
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
            /// <summary>
            /// Floats, as in IvrMetaInfo.
            /// </summary>
            public float viewAngleX;
            public float viewAngleY;
            public VrVipBriefInfo vrVip;
        }

        /// <summary>
        /// Every field here exists with the same name and type in ContentsCardItem, so an album
        /// item can be filled from a card entry field by field.
        /// </summary>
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
            public string episodesNum;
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

        /// <summary>
        /// Every field is also on ContentsCardItem with the same type, liveInfo and vrVip included.
        /// </summary>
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
            public string liveType;
            public int playStatus;
            public LiveInfo liveInfo;
            public VrVipBriefInfo vrVip;
        }

        /// <summary>
        /// A playlist entry names itself by shortName, not name; its fields all exist on
        /// ContentsCardItem.
        /// </summary>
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

        /// <summary>
        /// entityID, name and pic match ContentsCardItem, from which it can be filled.
        /// </summary>
        [Serializable]
        public class EntranceGroupItem
        {
            public int entityID;
            public string name;
            public string pic;
        }

        /// <summary>
        /// A video's VIP marks: payMark as a string and four int flags; VrVipInfo and MultiInfo
        /// carry only payMark.
        /// </summary>
        [Serializable]
        public class VrVipBriefInfo
        {
            public string payMark;
            public int isPkg;
            public int isVod;
            public int isVip;
            public int isCoupon;
        }

        /// <summary>
        /// Live details of a live item or a detail reply; channelId and the two play times are
        /// 64-bit.
        /// </summary>
        [Serializable]
        public class LiveInfo
        {
            public long channelId;
            public ChatRoom chatRoom;
            public string dynamicHallId;
            public string movieHallId;
            public string liveFOV;
            public long startPlayTime;
            public long stopPlayTime;
            public int maxPlayBackPeriod;
        }

        [Serializable]
        public class ChatRoom
        {
            public int roomId;
            public int isEnable;
            public int shouldDisplay;
            public string chatRights;
        }

        /// <summary>
        /// The detail reply of one video: its meta in data.
        /// </summary>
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
            /// <summary>
            /// A string, while isDown and isMemberOnlyDown are ints.
            /// </summary>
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
            /// <summary>
            /// An int here, unlike the string episodesNum of card entries.
            /// </summary>
            public int episodesNum;
            public int prevueNum;
            public int tvCount;
            public int tvsets;
            public int panoType;
            public int playStatus;
            public string liveType;
            public int videoType;
            public int hotDisplay;
            /// <summary>
            /// hot and playCount are 64-bit; hotDisplay is a separate int.
            /// </summary>
            public long hot;
            public long playCount;
            public float viewAngleX;
            public float viewAngleY;
            /// <summary>
            /// People grouped by role, each list of IvrMetaPersonInfo with an id, name and role,
            /// all strings.
            /// </summary>
            public IvrMetaCast cast;
            public LiveInfo liveInfo;
            /// <summary>
            /// Each entry pairs another video ID with its narration and payMark.
            /// </summary>
            public List<MultiInfo> multiInfo;
            public List<string> fatherCollection;
            /// <summary>
            /// Two lists of 64-bit video IDs, one per kind of relation.
            /// </summary>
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
            public List<long> diffSeason;
            public List<long> diffDub;
        }

        /// <summary>
        /// A search reply: total beside the list of SearchItem; SearchParams gives the start and
        /// count asked for.
        /// </summary>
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

        /// <summary>
        /// A hot word: content is the text, state an int.
        /// </summary>
        [Serializable]
        public class HotWordsItem
        {
            public string content;
            public int state;
        }

        /// <summary>
        /// Episodes, PlayList, FeedBriefProto and Search all pair a total with a data list.
        /// </summary>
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

        /// <summary>
        /// Has every PlaylistBriefInfo field and adds mainQpId, rank, sourcePingBack, tvCount and
        /// tvPic.
        /// </summary>
        [Serializable]
        public class RecommendBriefInfo : PlaylistBriefInfo
        {
            public long mainQpId;
            public int rank;
            public string sourcePingBack;
            public int tvCount;
            public string tvPic;
        }

        /// <summary>
        /// A feed reply: card-level bucket, area and eventId at the top, entries as
        /// ContentsCardItem like a ContentsItem's data.
        /// </summary>
        [Serializable]
        public class FeedBriefProto
        {
            public string code;
            public int total;
            public string bucket;
            public string area;
            public string eventId;
            public List<ContentsCardItem> data;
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

            /// <summary>
            /// The parameterised constructor removes the implicit one, so this empty one keeps new
            /// SportTagInfo() available.
            /// </summary>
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

        /// <summary>
        /// A match; its IDs, times, team names and scores are all strings, so numeric use needs
        /// parsing.
        /// </summary>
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
            /// <summary>
            /// episode and live share SportEpisodeInfo: an ID, picture, int status and VIP marks.
            /// </summary>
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

        /// <summary>
        /// Watch history is reached as data.record[i].v, each a HistoryRecordVideo.
        /// </summary>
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
            /// <summary>
            /// id and albumId are 64-bit, as is addtime; videoPlayTime is an int.
            /// </summary>
            public long id;
            public string videoName;
            public long albumId;
            public string videoImageUrl;
            public int videoPlayTime;
            public long addtime;
        }

        [Serializable]
        public class UpLoadHistoryRecord
        {
            public string code;
        }

        /// <summary>
        /// Upload and delete items key a record by the 64-bit rid.
        /// </summary>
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
            /// <summary>
            /// The other part of this partial class is marked Serializable, and the attribute
            /// applies to the whole combined class.
            /// </summary>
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

        /// <summary>
        /// code, msg and data; EnvReCheck adds nothing, giving the same shape a separate type.
        /// </summary>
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

        /// <summary>
        /// A phone-check reply nests the same EnvCheckData as EnvCheck, beside a session_id.
        /// </summary>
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

        /// <summary>
        /// Base for the mail, SMS and token replies, which all carry only code and msg.
        /// </summary>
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
        [Serializable]
        public class HeadAdaptData
        {
        }

        [Serializable]
        public class HDSelfCheck
        {
            public string code;
            public HDSelfCheckInfo data;
        }

        [Serializable]
        public class HDSelfCheckInfo
        {
        }

        [Serializable]
        public class VrVipInfo
        {
            public string payMark;
        }
        [Serializable]
        public class InteractiveInfoProto
        {
            public string code;
        }

        /// <summary>
        /// pathData gives a tvId, block and string-to-string global values; paths lists
        /// InteractiveParamPath entries.
        /// </summary>
        [Serializable]
        public class InteractiveLastPointInfoProto
        {
            public string code;
            public InteractivePathData pathData;
            public List<InteractiveParamPath> paths;
        }

        [Serializable]
        public class InteractivePathData
        {
            public long tvId;
            public string blockId;
            public Dictionary<string, string> globalValues;
        }

        [Serializable]
        public class InteractiveLinearStoryInfoProto
        {
            public string code;
            public InteractiveStoryGraph graph;
        }

        /// <summary>
        /// Only nodes are held; each node names a block and a 64-bit tvid.
        /// </summary>
        [Serializable]
        public class InteractiveStoryGraph
        {
            public List<InteractiveStoryGraphNodes> nodes;
        }

        [Serializable]
        public class InteractiveStoryGraphNodes
        {
            public string id;
            public string type;
            public string desc;
            public int mark;
            public string playBlockId;
            public long tvid;
        }

        /// <summary>
        /// An activated int with a list of x, y float points.
        /// </summary>
        [Serializable]
        public class InteractiveStoryGraphLines
        {
            public int activated;
            public List<InteractiveStoryGraphNodesPos> points;
        }

        [Serializable]
        public class InteractiveStoryGraphNodesPos
        {
            public float x;
            public float y;
        }

        [Serializable]
        public class InteractiveFullPointsInfoProto
        {
            public string code;
        }

        [Serializable]
        public class InteractiveStoryLineProto
        {
            public string code;
        }

        [Serializable]
        public class InteractiveStoryPointsInfoProto
        {
            public string code;
        }

        /// <summary>
        /// tvid is a string here but a long in InteractiveStoryGraphNodes and InteractivePathData.
        /// </summary>
        [Serializable]
        public class InteractiveInteractInfoProto
        {
            public string code;
            public string tvid;
            public InteractInfo interactInfo;
        }

        [Serializable]
        public class InteractInfo
        {
            /// <summary>
            /// The script URL sits at interactInfo.operationVideoInfo.scriptUrl; IvrMetaInfo has
            /// its own interactionScriptUrl.
            /// </summary>
            public InteractOperationVideoInfo operationVideoInfo;
        }

        [Serializable]
        public class InteractOperationVideoInfo
        {
            public string scriptUrl;
            public int interactionType;
            public int isEnabledInteraction;
        }

        [Serializable]
        public class InteractiveNodeInfoProto
        {
            public string code;
        }

        [Serializable]
        public class InteractiveverifyProto
        {
            public string code;
        }
        [Serializable]
        public class SupportAreaCode
        {
            public string code;
            public string msg;
            public SupportAreaCodeData data;
        }

        /// <summary>
        /// areas groups areas under a letter key; hotareas is a flat list of the same AreaCodeItem.
        /// </summary>
        [Serializable]
        public class SupportAreaCodeData
        {
            public List<AreaCodeKVItem> areas;
            public List<AreaCodeItem> hotareas;
        }

        /// <summary>The areas under one initial letter (key).</summary>
        [Serializable]
        public class AreaCodeKVItem
        {
            public string key;
            public List<AreaCodeItem> value;
        }

        [Serializable]
        public class AreaCodeItem
        {
            public string name;
            /// <summary>
            /// The dialling code is an int, so any leading zero is not kept.
            /// </summary>
            public int acode;
        }

        [Serializable]
        public class ResponsePhoneNumUsedOrNotProto
        {
            public string code;
            public string msg;
            /// <summary>
            /// A bool, unlike the int flags elsewhere.
            /// </summary>
            public bool used;
        }

        [Serializable]
        public class SecureSendCellphoneAuthcode
        {
            public string code;
            public string msg;
        }

        [Serializable]
        public class CellphoneAuthcodeLogin
        {
            public string code;
            public string msg;
            public CellphoneAuthcodeLoginData data;
        }

        [Serializable]
        public class CellphoneAuthcodeLoginData
        {
            public string authcookie;
        }

        /// <summary>
        /// Prices are ints; period and periodUnit combine, so period 7 with periodUnit 1 means
        /// seven days.
        /// </summary>
        [Serializable]
        public class VideoPurchaseProto
        {
            public string code;
            public int price;
            public int vipPrice;
            public int userPrice;
            public string productCode;
            public int period;
            /// <summary>1 day, 2 month, 3 hour.</summary>
            public int periodUnit;
        }

        [Serializable]
        public class GrantSportVip
        {
            public string code;
            public int data;
        }

        [Serializable]
        public class UseVodCoupon
        {
            public string code;
            public string msg;
        }

        [Serializable]
        public class DynamicqAgreement
        {
            public string code;
            public DynamicqAgreementData data;
        }

        [Serializable]
        public class DynamicqAgreementData
        {
            public string content;
        }

        [Serializable]
        public class DynamicqVeriKey
        {
            public string code;
            public DynamicqVeriKeyData data;
        }

        [Serializable]
        public class DynamicqVeriKeyData
        {
            public string key;
        }

        [Serializable]
        public class VerifyInitSBox
        {
            public string code;
            public string msg;
            public VerifyInitSBoxData data;
        }

        [Serializable]
        public class VerifyInitSBoxData
        {
            public string sign;
            public string sid;
            public string sr;
        }

        /// <summary>
        /// data is a single string here; BulletScreens carries a list of strings instead.
        /// </summary>
        [Serializable]
        public class DanmuResp
        {
            public string code;
            public string data;
        }

        [Serializable]
        public class HuDongYingXiaoWeiList
        {
            public string code;
            public List<HuDongYingXiaoWeiProto> data;

            /// <summary>
            /// True only when one slot matches all three codes exactly; a null data list gives
            /// false, and ("a","b","c") does not match a slot with ("a","b","d").
            /// </summary>
            public bool Contains(string interfaceCode, string strategyCode, string coverCode)
            {
                return data != null && data.Exists(p => p.interfaceCode == interfaceCode && p.strategyCode == strategyCode && p.coverCode == coverCode);
            }
        }

        [Serializable]
        public class HuDongYingXiaoWeiProto
        {
            /// <summary>Where a slot leads when chosen.</summary>
            public enum JumpTo
            {
                /// <summary>
                /// None is 0, the default of an enum field.
                /// </summary>
                None = 0,
                VrVip = 1,
                DiamVip = 2,
            }

            public string interfaceCode;
            public string strategyCode;
            public string coverCode;
            public string uid;
            /// <summary>
            /// expire is 64-bit; alpha and seconds are floats.
            /// </summary>
            public long expire;
            public string fc;
            public JumpTo jump;
            public float alpha;
            public float seconds;
            public bool brightForever;
            public bool lightOnOff;
            public List<string> imgUrlList;
            public List<string> imgUniqueNameList;

            /// <summary>
            /// Hands this slot's interfaceCode to RequestHuDongYingXiaoWei.GetInterfaceCodeName and
            /// returns its result.
            /// </summary>
            public string GetInterfaceCodeName()
            {
                return RequestHuDongYingXiaoWei.GetInterfaceCodeName(interfaceCode);
            }
        }

        [Serializable]
        public class SendSportVip
        {
            public string code;
            public SendSportVipData data;
        }

        /// <summary>
        /// enable is an int here and in OnDiamondVipData.
        /// </summary>
        [Serializable]
        public class SendSportVipData
        {
            public int enable;
        }

        [Serializable]
        public class OnDiamondVip
        {
            public string code;
            public OnDiamondVipData data;
        }

        [Serializable]
        public class OnDiamondVipData
        {
            public int enable;
            public string showname;
        }

        /// <summary>
        /// Its data is the outer CashierConfig, not PsDynamic.CashierConfig, which shares the name.
        /// </summary>
        [Serializable]
        public class CashierConfigProto
        {
            public string code;
            public CashierConfig data;
        }

        [Serializable]
        public class CashierConfig
        {
            public string pic;
            public int jump;
            public string mainCopy;
            public string secondCopy;
            /// <summary>
            /// A float here, while contentBuyItem keeps its prices as strings.
            /// </summary>
            public float discountPrice;
            public string unit;
        }

        /// <summary>
        /// A list of halls, each an ID, URL and two colour strings.
        /// </summary>
        [Serializable]
        public class ResponseMovieHallListProto
        {
            public string code;
            public List<ResponseMovieHallProto> data;
        }

        [Serializable]
        public class ResponseMovieHallProto
        {
            public string id;
            public string url;
            public string openMainColor;
            public string closeMainColor;
        }

        /// <summary>
        /// Has the fields of PanoramaFilterData and adds code.
        /// </summary>
        [Serializable]
        public class ResponsePanoramaFilterProto : PanoramaFilterData
        {
            public string code;
        }

        [Serializable]
        public class BulletScreens
        {
            public string code;
            public List<string> data;
        }

        /// <summary>
        /// A purchase-options reply: serverTime as a string and one contentBuyItem per option.
        /// </summary>
        [Serializable]
        public class ContentBuy
        {
            public string code;
            public string serverTime;
            public List<contentBuyItem> data;
        }

        [Serializable]
        public class contentBuyItem
        {
            public string type;
            public string code;
            public string period;
            public string periodUnit;
            public string price;
            public string halfPrice;
            public string originPrice;
            public string discountPrice;
            /// <summary>
            /// The one int among this item's otherwise string prices.
            /// </summary>
            public int vipPrice;
        }

        [Serializable]
        public class UpDownAud
        {
            public string code;
        }

        [Serializable]
        public class VRDownLoadHistoryRecordProto
        {
            public string code;
            public VRHistoryRecord data;
        }

        [Serializable]
        public class VRUpLoadHistoryRecordProto
        {
            public string code;
        }

        /// <summary>
        /// A 64-bit subId with an int progress.
        /// </summary>
        [Serializable]
        public class VRHistoryRecord
        {
            public long subId;
            public int progress;
        }

        /// <summary>
        /// Messages are reached as data.latest_msg[i], each with nk, ct and msgEx.supervisor.
        /// </summary>
        [Serializable]
        public class RequestLiveChatLatestMsgInfoProto
        {
            public string code;
            public string msg;
            public LiveChatLatestMsgInfo data;
        }

        [Serializable]
        public class LiveChatLatestMsgInfo
        {
            public List<LatestMsg> latest_msg;
        }

        [Serializable]
        public class LatestMsg
        {
            public string nk;
            public string ct;
            public LatestMsgEx msgEx;
        }

        [Serializable]
        public class LatestMsgEx
        {
            public string supervisor;
        }

        /// <summary>The dynamic settings read by key (RequestDynamicq).</summary>
        public class PsDynamic
        {
            /// <summary>
            /// forceUpgrade is an int beside the version and content strings.
            /// </summary>
            [Serializable]
            public class AppVersionInfo
            {
                public string version;
                public int forceUpgrade;
                public string content;
            }

            /// <summary>
            /// Inside PsDynamic this name means the nested class, which shadows the outer
            /// DordatorVideo.CashierConfig.
            /// </summary>
            [Serializable]
            public class CashierConfig
            {
                public SportPayConfigItem sportPay;
                /// <summary>
                /// sportVIP and vrVIP are typed object, so any shape may arrive.
                /// </summary>
                public object sportVIP;
                public object vrVIP;
            }

            [Serializable]
            public class SportPayConfigItem
            {
                public string liveContent;
                public string normalContent;
                /// <summary>
                /// Both prices are ints, each beside a content string.
                /// </summary>
                public int livePrice;
                public int normalPrice;
            }
        }
    }
}
