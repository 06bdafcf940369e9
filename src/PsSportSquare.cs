/*
 * Presents one SportItem through SquareInterface. Only the qipu id and the name come from the
 * item. Everything else is fixed: the sport channel and kind, the video type, the episode album
 * source, a NONE_MARK pay mark, and zero or empty values elsewhere. The id comes from the episode
 * once the match has ended and from the live stream otherwise.
 */
using System;

using static ValleTra.DordatorVideo;
using ValleTra;

/// <summary>
/// Description: 体育主推荵item
/// </summary>
public class PsSportSquare : SquareInterface
{
	/// <summary>
	/// Public and may be null; only QipuId and Name check for that.
	/// </summary>
	public ValleTra.DordatorVideo.SportItem Data; 

	public PsSportSquare(SportItem item)
	{
		Data = item;
	}

    public long QipuId()
	{
		if (Data == null)
		{
			return 0;	
		}

		// The state string is compared with SportState.END. An ended match uses the episode's id
		// and any other state uses the live's; a missing episode or live gives 0.
		return SportState.END.Equals(Data.state) ? 
			   (Data.episode != null ? Data.episode.qipuId : 0) 
			   : (Data.live != null ? Data.live.qipuId : 0);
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
		// Uses the league title, or an empty string when there is no item.
		return Data != null ? Data.leagueTitle : string.Empty;
	}    

    public string PayMark()
	{
		// The same fixed mark string for every sport item.
		return "NONE_MARK";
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
		return 0;
	}    

    public int TypeOf3D()
	{
		return 0;
	}    

    public SquareType Type()
	{		
		return SquareType.VIDEO;
	}    

    public int VideoType()
	{
		return 0;	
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
		return 0;
	}    

    public int IsDordatorPro()
	{
		return 0;
	}    

    public string VerticalPic()
	{
		return string.Empty;
	}    

    public string TvPic()
	{
		return string.Empty;
	}    

    public string Pic()
	{
		return string.Empty;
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
		return ChannelType.Sport;
	}    

    public int ChnId()
	{		
		// Derived from ChnType, so it is always the Sport channel's value.
		return (int)ChnType();
	}    

    public AlbumSourceType AlbumSourceType()
	{
		return ValleTra.AlbumSourceType.ALBUM_SOURCE_TYPE_EPISODE;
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
		return string.Empty;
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

	public PsSquareType squareType
	{
		get { return PsSquareType.Sport; }
	}	    

    public uint Len()
	{
		return 0;
	}    

    public uint Order()
	{
		return 0;
	}    

    public string Time()
	{
		return string.Empty;
	}    

    public string SubordinateTitle()
	{
		return string.Empty;
	}    

    public string VerticalPicBig()
	{
		return string.Empty;
	}    

    public object RealContentItem()
	{
		return Data;
	}    

    public int IsDolby()
	{
		return 0;
	}    

    public string MaxResolution()
	{
		return string.Empty;
	}    

    public PsPingback Pingback {
		get {
			return null;
		}
	}    

    public int InteractionType()
	{
		// Returns -1 here, where the other fixed members return 0.
		return -1;
	}    

    public int IsEnabledInteraction()
	{
		return 0;
	}	

	public int IsInteractive()
	{
		return 0;
	}
}
