/*
 * Builds one feed card from a ContentsItem and its ContentsCardItem and exposes its values through
 * uniform accessors. Create picks a variant from dataLayout, and for layout 0 from the last two
 * digits of qipuId. It fills the single matching item field by copying same-named public fields
 * through reflection, then stamps the time. Most accessors switch on that variant and read the
 * populated field, returning a fixed default such as 0, -1 or an empty string for variants that
 * lack the value. When no branch matches, squareType keeps its default and no item field is set,
 * so the accessors depend on the tag and the field staying paired.
 */
using System;
using System.Reflection;
using ValleTra;
using static ValleTra.DordatorVideo;
using UnityEngine;

/// <summary>
/// 广场
/// </summary>
public class PsSquare : SquareInterface
{
    /// <summary>
    /// 剧集
    /// </summary>
    public EpisodeItem juJi;

    /// <summary>
    /// 专辑
    /// </summary>
    public AlbumItem zhuanJi;

    /// <summary>
    /// 直播剧集
    /// </summary>
    public LiveEpisodeItem zhiBoJuJi;

    /// <summary>
    /// 播单
    /// </summary>
    public PlaylistItem boDan;

    /// <summary>
    /// 奇秀综合
    /// </summary>
    public LanlarioComboItem lanlaRioZongHe;

    /// <summary>
    /// 奇秀列表综合
    /// </summary>
    public LanlarioListItem lanlaRioLieBiaoZongHe;

    /// <summary>
    /// 快速入口
    /// </summary>
    public ValleTra.DordatorVideo.EntranceGroupItem kuaiSuRuKou;

    /// <summary>
    /// 直播中心vr
    /// </summary>
    public ValleTra.DordatorVideo.LiveCenterVRItem zhiBoZhongXinVR;

    /// <summary>
    /// Filled only for dataLayout 9. QipuId, Name, Time and RealContentItem read it, while ChnId
    /// returns a fixed channel for this variant without reading it.
    /// </summary>
    public SportItem sport;

    /// <summary>
    /// Maps the layout as follows. Layout 0 is split by qipuId % 100: 0 or 7 gives EpisodeItem, 1
    /// or 8 AlbumItem, 23 LiveEpisodeItem and 2 PlaylistItem. Layout 1 gives LanlarioComboItem, 4
    /// EntranceGroupItem, 5 or 6 LanlarioListItem, 8 LiveCenterVRItem and 9 SportItem. Any other
    /// layout or remainder leaves every item field null.
    /// </summary>
    public static PsSquare Create(ContentsItem ci, ContentsCardItem cci)
    {
        // Every item field starts null, and at most one branch below fills one.
        PsSquare pss = new PsSquare();

        pss.cardId = ci.cardID;

        // The raw int is cast straight to the enum, so a layout number with no matching member is
        // still stored as is.
        pss.dataLayout = (dataLayoutType)ci.dataLayout;

        if (ci.dataLayout == 0)
        {
            // For example, qipuId 123456707 gives 7 and takes the episode branch, while 123456723
            // gives 23 and the live-episode branch. A negative id with a nonzero remainder yields
            // a negative value that matches no branch.
            long pidLast2 = cci.qipuId % 100;

            if (pidLast2 == 0 || pidLast2 == 7)
            {
                // Each branch sets the variant tag and its item field together, and the accessors
                // rely on both agreeing.
                pss._squareType = PsSquareType.JuJi;
                pss.juJi = new EpisodeItem();
                CopyValue(pss.juJi, cci);
            }
            else if (pidLast2 == 1 || pidLast2 == 8)
            {
                pss._squareType = PsSquareType.ZhuanJi;
                pss.zhuanJi = new AlbumItem();
                CopyValue(pss.zhuanJi, cci);
            }
            else if (pidLast2 == 23)
            {
                pss._squareType = PsSquareType.ZhiBoJuJi;
                pss.zhiBoJuJi = new LiveEpisodeItem();
                CopyValue(pss.zhiBoJuJi, cci);
            }
            else if (pidLast2 == 2)
            {
                pss._squareType = PsSquareType.BoDan;
                pss.boDan = new PlaylistItem();
                CopyValue(pss.boDan, cci);
            }
            // Pingback is built for every layout-0 card whose dataSourceType is 2, even when no
            // remainder branch matched. Every other card keeps a null Pingback.
            if (ci.dataSourceType == 2)
            {
                pss.Pingback = ParsePingback(ci, cci);
            }
        }
        else if (ci.dataLayout == 1)
        {
            // Layout 1 maps to the combo variant.
            pss._squareType = PsSquareType.LanlaRioZongHe;
            pss.lanlaRioZongHe = new LanlarioComboItem();
            CopyValue(pss.lanlaRioZongHe, cci);
        }
        else if (ci.dataLayout == 4)
        {
            // Layout 4 maps to the entrance-group variant, the only one EntranceId reads.
            pss._squareType = PsSquareType.KuaiSuRuKou;
            pss.kuaiSuRuKou = new EntranceGroupItem();
            CopyValue(pss.kuaiSuRuKou, cci);
        }
        else if (ci.dataLayout == 5 || ci.dataLayout == 6)
        {
            // Layouts 5 and 6 both map to the list-combo variant.
            pss._squareType = PsSquareType.LanlaRioLieBiaoZongHe;
            pss.lanlaRioLieBiaoZongHe = new LanlarioListItem();
            CopyValue(pss.lanlaRioLieBiaoZongHe, cci);
        }
        else if (ci.dataLayout == 8)
        {
            // Layout 8 maps to the VR variant, whose id lives in qpId rather than qipuId.
            pss._squareType = PsSquareType.ZhiBoZhongXinVR;
            pss.zhiBoZhongXinVR = new LiveCenterVRItem();
            CopyValue(pss.zhiBoZhongXinVR, cci);
        }
        else if (ci.dataLayout == 9)
        {
            // Layout 9 maps to the sport variant.
            pss._squareType = PsSquareType.Sport;
            pss.sport = new SportItem();
            CopyValue(pss.sport, cci);
        }

        // Stamped whichever branch ran, including none.
        pss.CachedTime = DateTime.Now;

        return pss;
    }

    /// <summary>
    /// Despite the parameter names, s is the target and d the source. Each public field of s is
    /// looked up by name on d, read there and written into s when not null. Fields missing on d, or
    /// null there, keep s's current value, and the filled s is returned.
    /// </summary>
    static private object CopyValue(object s, object d)
    {

        foreach (FieldInfo fi in s.GetType().GetFields())
        {
            // GetField by name finds only public fields, so a non-public field on d with a
            // matching name is not copied.
            FieldInfo df = d.GetType().GetField(fi.Name);

            if (df != null)
            {
                object v = df.GetValue(d);
                // Skipping nulls keeps whatever s already held instead of overwriting it with
                // null. Value-type fields arrive boxed and are never null, so they are written
                // whenever the name matches.
                if (v != null)
                {
                    // SetField through InvokeMember writes the public field of s with that name,
                    // passing the read value as the single argument.
                    s.GetType().InvokeMember(fi.Name, BindingFlags.SetField, null, s, new object[] { v });
                }
            }
        }
        return s;
    }

    /// <summary>
    /// Gathers tracking values: bucket, area, event id and the parent card id as theme from the
    /// ContentsItem, and the id, rank, source, channel and VIP flag from the card item. Non-string
    /// values are turned into text with ToString.
    /// </summary>
    static private PsPingback ParsePingback(ContentsItem ci, ContentsCardItem cci)
    {
        return new PsPingback
        {
            Bucket = ci.bucket,
            Area = ci.area,
            EventId = ci.eventId,
            ThemeId = ci.pCardId,
            QpId = cci.qipuId.ToString(),
            Rank = cci.rank.ToString(),
            Source = cci.sourcePingBack,
            ChannelId = cci.chnId.ToString(),
            Vip = cci.isVipOnly.ToString()
        };
    }

    /// <summary>
    /// Stays null unless Create took the layout-0, dataSourceType-2 branch.
    /// </summary>
    public PsPingback Pingback { get; private set; }

    /// <summary>
    /// Local time at the end of Create, with no other setter in this class.
    /// </summary>
    public DateTime CachedTime { get; private set; }

    public PsSquareType squareType { get { return _squareType; } }

    /// <summary>
    /// Holds the enum default until Create assigns it, and keeps it when no branch matched.
    /// </summary>
    private PsSquareType _squareType;

    /// <summary>
    /// Copied from the ContentsItem's cardID in Create.
    /// </summary>
    public int cardId;
    /// <summary>
    /// The raw layout number cast to the enum in Create.
    /// </summary>
    public ValleTra.dataLayoutType dataLayout;

    /// <summary>
    /// Returns the id of the populated item, reading qpId for the VR variant. Sport resolves its id
    /// through hall mode or the nested items, and variants without an id return 0.
    /// </summary>
    public long QipuId()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.qipuId;
            case PsSquareType.ZhuanJi:
                return zhuanJi.qipuId;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.qipuId;
            case PsSquareType.BoDan:
                return boDan.qipuId;
            case PsSquareType.ZhiBoZhongXinVR:
                return zhiBoZhongXinVR.qpId;
            case PsSquareType.Sport:
                // In hall mode the id is parsed from a string field. TryParse leaves w at 0 when
                // the text is null or not numeric, so bad input yields 0 instead of throwing.
                if (SportUtils.IsHall)
                {
                    long w;
                    // Calling Equals on the literal means a null state does not throw and falls to
                    // the live-id branch; only the exact text "2" selects the opta id.
                    if ("2".Equals(sport.state))
                        long.TryParse(sport.optaQipuId, out w);
                    else
                        long.TryParse(sport.liveQipuId, out w);
                    return w;
                }
                else
                {
                    // Outside hall mode the id comes from the nested episode when state is "2" and
                    // from the nested live item otherwise, with 0 when that object is absent.
                    if ("2".Equals(sport.state))
                        return sport.episode != null ? sport.episode.qipuId : 0;
                    else
                        return sport.live != null ? sport.live.qipuId : 0;
                }
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only the combo and list-combo variants have a user id; every other variant, including an
    /// unset one, yields an empty string.
    /// </summary>
    public string UserId()
    {
        switch (squareType)
        {
            case PsSquareType.LanlaRioZongHe:
                return lanlaRioZongHe.userId;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return lanlaRioLieBiaoZongHe.userId;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Mirrors UserId: only the two combo variants carry a room id.
    /// </summary>
    public string RoomId()
    {
        switch (squareType)
        {
            case PsSquareType.LanlaRioZongHe:
                return lanlaRioZongHe.roomId;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return lanlaRioLieBiaoZongHe.roomId;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only the entrance-group variant from layout 4 has an id, read from its entityID.
    /// </summary>
    public int EntranceId()
    {
        switch (squareType)
        {
            case PsSquareType.KuaiSuRuKou:
                return kuaiSuRuKou.entityID;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The field read differs by variant: playlists use shortName, VR uses nickname, combo uses
    /// nickName and sport uses leagueTitle. The list-combo variant returns a fixed placeholder
    /// rather than any item data.
    /// </summary>
    public string Name()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.name;
            case PsSquareType.ZhuanJi:
                return zhuanJi.name;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.name;
            case PsSquareType.BoDan:
                return boDan.shortName;
            case PsSquareType.ZhiBoZhongXinVR:
                return zhiBoZhongXinVR.nickname;
            case PsSquareType.LanlaRioZongHe:
                return lanlaRioZongHe.nickName;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return "NoName-奇秀列表综合";
            case PsSquareType.KuaiSuRuKou:
                return kuaiSuRuKou.name;
            case PsSquareType.Sport:
                return sport.leagueTitle;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Reads through the nested vrVip object on episodes, albums and live episodes, so a null vrVip
    /// there throws NullReferenceException instead of falling back to empty.
    /// </summary>
    public string PayMark()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.vrVip.payMark;
            case PsSquareType.ZhuanJi:
                return zhuanJi.vrVip.payMark;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.vrVip.payMark;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Playlists report their own value here, whereas IsInteractive returns 0 for them.
    /// </summary>
    public int IsInteract()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.isInteract;
            case PsSquareType.ZhuanJi:
                return zhuanJi.isInteract;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.isInteract;
            case PsSquareType.BoDan:
                return boDan.isInteract;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads live_platform, a different field from the livePlatform that TvPic checks on the combo
    /// item.
    /// </summary>
    public string Live_platform()
    {
        switch (squareType)
        {
            case PsSquareType.LanlaRioZongHe:
                return lanlaRioZongHe.live_platform;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return lanlaRioLieBiaoZongHe.live_platform;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only episode, album and live-episode items report a value; every other variant, sport
    /// included, gets 0.
    /// </summary>
    public int Is3D()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.is3D;
            case PsSquareType.ZhuanJi:
                return zhuanJi.is3D;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.is3D;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads _3dtype from the same three video item kinds as Is3D; playlists and sport fall to the
    /// default 0.
    /// </summary>
    public int TypeOf3D()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi._3dtype;
            case PsSquareType.ZhuanJi:
                return zhuanJi._3dtype;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi._3dtype;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only episodes carry a type, cast straight from the raw int. Every other variant returns the
    /// enum's zero value.
    /// </summary>
    public SquareType Type()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return (SquareType)juJi.type;
            case PsSquareType.ZhuanJi:
                return 0;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only episode, album and live-episode items have a video type; the rest return 0.
    /// </summary>
    public int VideoType()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.videoType;
            case PsSquareType.ZhuanJi:
                return zhuanJi.videoType;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.videoType;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only albums carry a pano type.
    /// </summary>
    public int PanoType()
    {
        switch (squareType)
        {
            case PsSquareType.ZhuanJi:
                return zhuanJi.panoType;
            case PsSquareType.JuJi:
                return 0;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns an empty string for every variant without looking at the item.
    /// </summary>
    public string PanoPic()
    {
        return string.Empty;
    }

    /// <summary>
    /// Only episodes and albums carry this flag.
    /// </summary>
    public int IsExcl()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.isExcl;
            case PsSquareType.ZhuanJi:
                return zhuanJi.isExcl;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only episodes and albums carry this flag; the rest return 0.
    /// </summary>
    public int IsDordatorPro()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.isDordatorPro;
            case PsSquareType.ZhuanJi:
                return zhuanJi.isDordatorPro;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Besides the four video and playlist items, the list combo supplies liveImageBig and the
    /// entrance group its pic. VR and combo return empty.
    /// </summary>
    public string VerticalPic()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.verticalPic;
            case PsSquareType.ZhuanJi:
                return zhuanJi.verticalPic;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.verticalPic;
            case PsSquareType.BoDan:
                return boDan.verticalPic;
            case PsSquareType.ZhiBoZhongXinVR:
                return string.Empty;
            case PsSquareType.LanlaRioZongHe:
                return string.Empty;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return lanlaRioLieBiaoZongHe.liveImageBig;
            case PsSquareType.KuaiSuRuKou:
                return kuaiSuRuKou.pic;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only albums and combo cards have a value here; every other variant returns empty.
    /// </summary>
    public string TvPic()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return string.Empty;
            case PsSquareType.ZhuanJi:
                return zhuanJi.tvPic;
            case PsSquareType.ZhiBoJuJi:
                return string.Empty;
            case PsSquareType.BoDan:
                return string.Empty;
            case PsSquareType.ZhiBoZhongXinVR:
                return string.Empty;
            case PsSquareType.LanlaRioZongHe:
                // Uses recImage11Small when livePlatform is null, empty or "0", and liveImage11
                // otherwise. For example, livePlatform "3" picks liveImage11.
                return string.IsNullOrEmpty(lanlaRioZongHe.livePlatform) || lanlaRioZongHe.livePlatform.Equals("0") ? lanlaRioZongHe.recImage11Small : lanlaRioZongHe.liveImage11;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return string.Empty;
            case PsSquareType.KuaiSuRuKou:
                return string.Empty;
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// The entrance group returns the same pic that VerticalPic returns for it.
    /// </summary>
    public string Pic()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.pic;
            case PsSquareType.ZhuanJi:
                return zhuanJi.pic;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.pic;
            case PsSquareType.BoDan:
                return boDan.pic;
            case PsSquareType.LanlaRioZongHe:
            case PsSquareType.LanlaRioLieBiaoZongHe:
            case PsSquareType.ZhiBoZhongXinVR:
                return string.Empty;
            case PsSquareType.KuaiSuRuKou:
                return kuaiSuRuKou.pic;
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Only albums and playlists report a count.
    /// </summary>
    public int TvCount()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return 0;
            case PsSquareType.ZhuanJi:
                return zhuanJi.tvCount;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.BoDan:
                return boDan.tvCount;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Only albums report tvsets.
    /// </summary>
    public int TvSets()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return 0;
            case PsSquareType.ZhuanJi:
                return zhuanJi.tvsets;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// ChnId is cast straight to the enum, so -1 for variants without a channel and 17 for sport
    /// become ChannelType values whether or not members with those numbers exist.
    /// </summary>
    public ChannelType ChnType()
    {
        return (ChannelType)ChnId();
    }

    /// <summary>
    /// Albums and episodes give their own chnId and sport always gives 17; every other variant,
    /// including an unset one, returns -1.
    /// </summary>
    public int ChnId()
    {
        switch (squareType)
        {
            case PsSquareType.ZhuanJi:
                return zhuanJi.chnId;
            case PsSquareType.JuJi:
                return juJi.chnId;
            case PsSquareType.ZhiBoJuJi:
                return -1;
            case PsSquareType.BoDan:
                return -1;
            case PsSquareType.LanlaRioZongHe:
                return -1;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return -1;
            case PsSquareType.KuaiSuRuKou:
                return -1;
            case PsSquareType.ZhiBoZhongXinVR:
                return -1;
            case PsSquareType.Sport:
                return 17;
            default:
                return -1; ;
        }
    }

    /// <summary>
    /// The default member is qualified with the namespace because, inside an expression in this
    /// class, the bare name resolves to this method rather than the enum type.
    /// </summary>
    public AlbumSourceType AlbumSourceType()
    {
        switch (squareType)
        {
            case PsSquareType.ZhuanJi:
                return (AlbumSourceType)zhuanJi.albumSourceType;
            default:
                return ValleTra.AlbumSourceType.ALBUM_SOURCE_TYPE_DEFAULT;
        }
    }

    /// <summary>
    /// Only albums have a latest-time string.
    /// </summary>
    public string LatestTime()
    {
        switch (squareType)
        {
            case PsSquareType.ZhuanJi:
                return zhuanJi.latesttime;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Parses the album's text count with int.Parse, so "24" gives 24, but null or non-numeric text
    /// throws instead of returning 0.
    /// </summary>
    public int EpisodesNum()
    {
        switch (squareType)
        {
            case PsSquareType.ZhuanJi:
                return int.Parse(zhuanJi.episodesNum);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only episodes and albums carry a score.
    /// </summary>
    public string Score()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.score;
            case PsSquareType.ZhuanJi:
                return zhuanJi.score;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only the two combo variants carry a stream address.
    /// </summary>
    public string LanlaRioFlv()
    {
        switch (squareType)
        {
            case PsSquareType.LanlaRioZongHe:
                return lanlaRioZongHe.flv;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return lanlaRioLieBiaoZongHe.flv;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Reads through the live episode's nested liveInfo, which must be present; every other variant
    /// returns 0.
    /// </summary>
    public long LiveStartPlayTime()
    {
        switch (squareType)
        {
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.liveInfo.startPlayTime;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Uses the same liveInfo object as the start time, with the same requirement that it be
    /// present.
    /// </summary>
    public long LiveStopPlayTime()
    {
        switch (squareType)
        {
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.liveInfo.stopPlayTime;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Hands back the populated item as object so callers can cast it according to squareType. An
    /// unmatched card yields an empty string rather than null, so a null check will not detect it.
    /// </summary>
    public object RealContentItem()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi;
            case PsSquareType.ZhuanJi:
                return zhuanJi;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi;
            case PsSquareType.BoDan:
                return boDan;
            case PsSquareType.ZhiBoZhongXinVR:
                return zhiBoZhongXinVR;
            case PsSquareType.LanlaRioZongHe:
                return lanlaRioZongHe;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return lanlaRioLieBiaoZongHe;
            case PsSquareType.KuaiSuRuKou:
                return kuaiSuRuKou;
            case PsSquareType.Sport:
                return sport;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only episodes and albums report a length, cast to uint. Under unchecked arithmetic a
    /// negative value wraps to a large number, for example -1 becomes 4294967295.
    /// </summary>
    public uint Len()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return (uint)juJi.len;
            case PsSquareType.ZhuanJi:
                return (uint)zhuanJi.len;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only episodes carry an order, cast to uint the same way as Len.
    /// </summary>
    public uint Order()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return (uint)juJi.order;
            case PsSquareType.ZhuanJi:
                return 0;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            default:
                return 0;
        }

    }
    /// <summary>
    /// Sport returns its match start time, and episodes and albums return their own time string.
    /// </summary>
    public string Time()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.time;
            case PsSquareType.ZhuanJi:
                return zhuanJi.time;
            case PsSquareType.Sport:
                return sport.matchStartTimeV2;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only episodes carry a subordinate title.
    /// </summary>
    public string SubordinateTitle()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.subordinateTitle;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Covers the episode, album, live-episode and playlist items; all others return empty.
    /// </summary>
    public string VerticalPicBig()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.verticalPicBig;
            case PsSquareType.ZhuanJi:
                return zhuanJi.verticalPicBig;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.verticalPicBig;
            case PsSquareType.BoDan:
                return boDan.verticalPicBig;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only episodes and albums carry this flag.
    /// </summary>
    public int IsDolby()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.isDolby;
            case PsSquareType.ZhuanJi:
                return zhuanJi.isDolby;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only episodes and albums carry a resolution string.
    /// </summary>
    public string MaxResolution()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.maxResolution;
            case PsSquareType.ZhuanJi:
                return zhuanJi.maxResolution;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Variants without their own value return -1 here, whereas IsInteract and IsEnabledInteraction
    /// use 0.
    /// </summary>
    public int InteractionType()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.interactionType;
            case PsSquareType.ZhuanJi:
                return zhuanJi.interactionType;
            case PsSquareType.ZhiBoJuJi:
                return -1;
            case PsSquareType.BoDan:
                return -1;
            case PsSquareType.ZhiBoZhongXinVR:
                return -1;
            case PsSquareType.LanlaRioZongHe:
                return -1;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return -1;
            case PsSquareType.KuaiSuRuKou:
                return -1;
            //体育大厅
            case PsSquareType.Sport:
                return -1;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Covers the same four item kinds as VerticalPicBig.
    /// </summary>
    public string VideoClip()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.videoClip;
            case PsSquareType.ZhuanJi:
                return zhuanJi.videoClip;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.videoClip;
            case PsSquareType.BoDan:
                return boDan.videoClip;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Covers the episode, album, live-episode and playlist items; all others return empty.
    /// </summary>
    public string RecommendDesc()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.recommendDesc;
            case PsSquareType.ZhuanJi:
                return zhuanJi.recommendDesc;
            case PsSquareType.ZhiBoJuJi:
                return zhiBoJuJi.recommendDesc;
            case PsSquareType.BoDan:
                return boDan.recommendDesc;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only episodes report this flag; albums return 0 here even though IsInteractive reads theirs.
    /// </summary>
    public int IsEnabledInteraction()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.isEnabledInteraction;
            case PsSquareType.ZhuanJi:
                return 0;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.Sport:
                return 0;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Episodes and albums report their own value, while playlists return 0 even though IsInteract
    /// reads theirs.
    /// </summary>
    public int IsInteractive()
    {
        switch (squareType)
        {
            case PsSquareType.JuJi:
                return juJi.isInteractive;
            case PsSquareType.ZhuanJi:
                return zhuanJi.isInteractive;
            case PsSquareType.ZhiBoJuJi:
                return 0;
            case PsSquareType.BoDan:
                return 0;
            case PsSquareType.ZhiBoZhongXinVR:
                return 0;
            case PsSquareType.LanlaRioZongHe:
                return 0;
            case PsSquareType.LanlaRioLieBiaoZongHe:
                return 0;
            case PsSquareType.KuaiSuRuKou:
                return 0;
            case PsSquareType.Sport:
                return 0;
            default:
                return 0;
        }
    }

}
