/*
 * Presents one detail-page IvrMetaInfo through SquareInterface. SetData stores the info and stamps
 * the cache time. It then derives the square kind from the qipu id and builds a PsVipInfo from the
 * info's vrVip and vipType. Until SetData is called, the info is null and the kind is the enum
 * default. Most accessors read the info directly; a few return fixed empty or zero values, and
 * Name prefers the short name. PlayStatus and LiveRecordNum expose two further fields of the info.
 */
using System;
using ValleTra;
using static ValleTra.DordatorVideo;

/// <summary>
/// Description: 详情页数据
/// </summary>
public class PsIvrMeta : SquareInterface
{
	private DateTime _cachedTime;
	private IvrMetaInfo _data;
	/// <summary>
	/// Rebuilt on each SetData from the info's VIP data.
	/// </summary>
	public PsVipInfo VipInfo;

	/// <summary>
	/// Set only by parseQpId; an id whose suffix matches no case keeps the previous value.
	/// </summary>
	private PsSquareType _squareType;

	public PsIvrMeta() {}

   	public void SetData(IvrMetaInfo data)
		{
			_data = data;
			_cachedTime = DateTime.Now;
			// Must follow the assignment of _data, because QipuId reads it.
			parseQpId(QipuId());
			VipInfo = new PsVipInfo(data.vrVip,data.vipType);						
		}

    public IvrMetaInfo GetData()
		{
			return _data;
		}

	public DateTime CachedTime()
	{		
		return _cachedTime;
	}

	private void parseQpId(long qpId)
	{
		// The last two decimal digits pick the kind: 0 or 7 give JuJi, 1 or 8 ZhuanJi, 23
		// ZhiBoJuJi, and 2 BoDan. Example: 12345601 % 100 is 1, so ZhuanJi. A negative id gives a
		// negative remainder and matches none.
		long type = qpId % 100;		
		if(type == 0 || type == 7) { _squareType = PsSquareType.JuJi; }
		else if(type == 1 || type == 8) { _squareType = PsSquareType.ZhuanJi; }
		else if(type == 23) { _squareType = PsSquareType.ZhiBoJuJi; }
		else if(type == 2) { _squareType = PsSquareType.BoDan; }
	}

	public PsSquareType squareType
	{
		get { return _squareType; }
	}


    public long QipuId()
    {        
		return _data.qipuId;
    }

    public string UserId()
    {        
		return string.Empty;
    }

    public string RoomId()
    {        
		return string.Empty;
    }

    public int EntranceId()
    {        
		return 0;
    }

    public string Name()
    {
		// Falls back to the full name when StringUtil.IsValid rejects the short name.
		return StringUtil.IsValid(_data.shortName) ? _data.shortName : _data.name;
    }

    public string PayMark()
    {
		// No vrVip gives an empty mark.
		if (_data.vrVip == null)
		{
			return string.Empty;
		}

		return _data.vrVip.payMark;
    }

    public int IsInteract()
    {        
		return 0;
    }

    public string Live_platform()
    {        
		return string.Empty;
    }

    public int Is3D()
    {		
		return _data.is3D;
    }

    public int TypeOf3D()
    {		
		return _data._3dtype;
    }

    public SquareType Type()
    {		
		return (SquareType)_data.type;
    }

    public int VideoType()
    {		
		return _data.videoType;
    }

    public int PanoType()
    {		
		return _data.panoType;
    }

    public string PanoPic()
    {		
		return _data.panoPic;
    }

    public int IsExcl()
    {		
		return _data.isExcl;
    }

    public int IsDordatorPro()
    {		
		return _data.isDordatorPro;
    }

    public string VerticalPic()
    {        
		return string.Empty;
    }

    public string TvPic()
    {		
		return _data.tvPic;
    }

    public string Pic()
    {		
		return _data.pic;
    }

    public int TvCount()
    {		
		return _data.tvCount;
    }

    public int TvSets()
    {
		return _data.tvsets;
    }

    public ChannelType ChnType()
    {		
		return (ChannelType)ChnId();
    }

    public int ChnId()
    {		
		return _data.chnId;
    }

    public AlbumSourceType AlbumSourceType()
    {		
		// The int source type is cast straight to the enum.
		return (AlbumSourceType)_data.albumSourceType;
    }

    public string LatestTime()
    {		
		return _data.latesttime;
    }

    public int EpisodesNum()
    {		
		return _data.episodesNum;
    }

    public string Score()
    {		
		return _data.score;
    }

    public string LanlaRioFlv()
    {        
		return string.Empty;
    }

    public long LiveStartPlayTime()
    {        
		return 0;
    }

    public long LiveStopPlayTime()
    {        
		return 0;
    }

    public object RealContentItem()
    {		
		return GetData();
    }    

    public uint Len()
    {		
		// Negative lengths or orders wrap when cast to uint.
		return (uint)_data.len;
    }

    public uint Order()
    {		
		return (uint)_data.order;
    }

    public string Time()
    {		
		return _data.time;
    }

    public string SubordinateTitle()
    {		
		return _data.subordinateTitle;
    }

    public string VerticalPicBig()
    {
		return string.Empty;
    }

    public int IsDolby()
    {		
		return _data.isDolby;
    }

    public string MaxResolution()
    {		
		// Passed through as is, with no empty-string substitution for null.
		return _data.maxResolution;
    }	

	public int PlayStatus()
	{		
		return _data.playStatus;
	}

	public string LiveRecordNum()
	{
		return _data.liveRecordNum;
	}

    public PsPingback Pingback {
        get {            
            return null;
        }
    }

	public int InteractionType()
    {		
		return _data.interactionType;
    }

	/// <summary>
	/// 视频是否可进行互动.默认 0 不可以，1可以
	/// </summary>
	public int IsEnabledInteraction()
	{
		return _data.isEnabledInteraction;
	}

	/// <summary>
	/// 点击详情页互动按钮后，是否进行互动
	/// </summary>
	public int IsInteractive()
	{
		return _data.isInteractive;
	}
}
