/*
 * Presents one EpisodeItem through SquareInterface. Most members are read straight from the item.
 * Members an episode does not carry return fixed values: empty strings, zeros, the default album
 * source or a null Pingback. The kind is always JuJi. SetData, also called by the data
 * constructor, replaces the item and restamps the cache time, so CachedTime tells when the item
 * was last set. PsEpisode builds one square per episode item it receives and uses QipuId and Order
 * for its lookups.
 */
using System;

using ValleTra;
using static ValleTra.DordatorVideo;

/// <summary>
/// Description:剧集视频项
/// </summary>
public class PsEpisodeSquare : SquareInterface
{	
	/// <summary>
	/// Stays null after the parameterless constructor until SetData runs; the accessors read it
	/// without a null check.
	/// </summary>
	private EpisodeItem _data;
	private DateTime _cachedTime;

	public PsEpisodeSquare() {}

	public PsEpisodeSquare(EpisodeItem data) 
	{
		SetData(data);
	}	

    public void SetData(EpisodeItem data)
	{		
		_data = data;
		_cachedTime = DateTime.Now;
	}

	public EpisodeItem GetData()
	{
		return _data;
	}	

	public DateTime CachedTime()
	{		
		return _cachedTime;
	}

	public PsSquareType squareType
	{        
		get { return PsSquareType.JuJi; }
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
		return _data.name;
    }

    public string PayMark()
    {		
		// A missing vrVip gives an empty mark instead of null.
		return _data.vrVip == null ? string.Empty : _data.vrVip.payMark;
    }

    public int IsInteract()
    {		
		return _data.isInteract;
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
		// The item's int type is cast directly, so values outside SquareType's members still pass
		// through.
		return (SquareType)_data.type;
    }

    public int VideoType()
    {		
		return _data.videoType;
    }

    public int PanoType()
    {        
		return 0;
    }

    public string PanoPic()
    {        
		return string.Empty;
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
		return _data.verticalPic;
    }

    public string TvPic()
    {        
		return string.Empty;
    }

    public string Pic()
    {		
		return _data.pic;
    }

    public int TvCount()
    {        
		return 0;
    }

    public int TvSets()
    {        
		return 0;
    }

    public ChannelType ChnType()
    {		
		// Derived from ChnId by a plain cast.
		return (ChannelType)ChnId();
    }

    public int ChnId()
    {		
		return _data.chnId;
    }

    public AlbumSourceType AlbumSourceType()
    {        
		return ValleTra.AlbumSourceType.ALBUM_SOURCE_TYPE_DEFAULT;
    }

    public string LatestTime()
    {        
		return string.Empty;
    }

    public int EpisodesNum()
    {        
		return 0;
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
		return _data;
    }

    public uint Len()
    {		
		// The int length is cast to uint, so a negative value wraps; for example, -1 becomes
		// 4294967295.
		return (uint)_data.len;
    }

    public uint Order()
    {		
		// Same uint cast; PsEpisode's order range search compares these values.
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
		return _data.verticalPicBig;
    }

    public int IsDolby()
    {		
		return _data.isDolby;
    }

    public string MaxResolution()
    {		
		// A null maximum resolution becomes an empty string.
		return _data.maxResolution != null ? _data.maxResolution : string.Empty;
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
