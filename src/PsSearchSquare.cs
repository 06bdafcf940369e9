/*
 * Presents one SearchItem through SquareInterface. The constructor stores the item and then
 * derives the square kind from the last two digits of its qipu id, so the item must be non-null at
 * construction. Accessors read the item directly. Members a search result lacks return empty
 * strings, zeros, the default album source or a null Pingback instead.
 */
using System;
using LitJson;
using ValleTra;
using static ValleTra.DordatorVideo;

/// <summary>
/// Description: 搜索结果item
/// </summary>
public class PsSearchSquare : SquareInterface
{
	private SearchItem _data;
	/// <summary>
	/// Left at the enum default when the id suffix is not one of 0, 1, 2, 7, 8 or 23.
	/// </summary>
	private PsSquareType _squareType;

	public PsSearchSquare(SearchItem data)
	{		
		_data = data;
		ParseQpId(QipuId());
	}

	void ParseQpId(long qpId)
	{
		// Uses the same mapping as the detail page: 0 or 7 give JuJi, 1 or 8 ZhuanJi, 23
		// ZhiBoJuJi, and 2 BoDan. For example, id 9907 leaves 7, so JuJi.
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
		return _data.name;
	}    

    public string PayMark()
	{		
		// A missing vrVip yields an empty mark.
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
		// The int field is cast to uint, so negative values wrap.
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
		return _data.verticalPicBig;
	}    

    public int IsDolby()
	{		
		return _data.isDolby;
	}    

    public string MaxResolution()
	{		
		// Returned as is, possibly null.
		return _data.maxResolution;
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

    public int IsEnabledInteraction()
	{		
		return _data.isEnabledInteraction;
	}	

	public int IsInteractive()
	{
		return _data.isInteractive;
	}
}
