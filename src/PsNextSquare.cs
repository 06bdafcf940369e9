/*
 * Wraps another square as the next item to play, together with an album id, album name and next
 * type, and exposes it through SquareInterface by forwarding most calls to the wrapped square.
 * ToJson and FromJson give it a text form for the offline store. They use LitJson for the outer
 * object and JsonUtility for the wrapped square, which is kept as a JSON string inside it. The
 * wrapped square's concrete type is not stored; FromJson picks it from NextType, building an
 * episode square for ALBUM and a recommend square otherwise.
 */
using System;
using UnityEngine;
using ValleTra;
using static ValleTra.DordatorVideo;
using LitJson;

/// <summary>
/// Class PsNextSquare
/// </summary>
[Serializable]
public class PsNextSquare : SquareInterface
{
    /// <summary>
    /// Every forwarding method below calls into this field, so each of them throws
    /// NullReferenceException while it is null.
    /// </summary>
    public SquareInterface _square;
    /// <summary>
    /// Never reassigned, so squareType reports PlayerListSquare whatever is wrapped.
    /// </summary>
    private PsSquareType _squareType = PsSquareType.PlayerListSquare;
    
    public PsNextSquare()
    {
        
    }
    
    public PsNextSquare(SquareInterface square)
    {
        _square = square;
    }
    
    /// <summary>
    /// 专辑ID。
    /// </summary>
    public long AlbumId { get; set; }
    
    /// <summary>
    /// 专辑名称。
    /// </summary>
    public string AlbumName { get; set; }
    
    /// <summary>
    /// 下一部的类型。
    /// </summary>
    public NextSquareType NextType { get; set; }
    
    /// <summary>
    /// Returns null when the wrapped square is none of the three handled types, null included, or
    /// when serialization throws, in which case the exception is logged. An episode square is
    /// serialized through its inner data, the other two as themselves.
    /// </summary>
    public string ToJson()
    {
        try
        {
            JsonData con = new JsonData();

            con["AlbumId"]     = AlbumId;
            con["AlbumName"]   =  AlbumName;
            con["NextType"]    =  (int) NextType;
            string square = null;
            if (_square is PsEpisodeSquare)
            {
                square = JsonUtility.ToJson(((PsEpisodeSquare) _square).GetData());
            }   
            else if (_square is PsPlayListSquare)
            {
                square = JsonUtility.ToJson((PsPlayListSquare)_square);
            }   
            else if (_square is PsRecommendSquare)
            {
                square = JsonUtility.ToJson((PsRecommendSquare)_square);
            }
            
            if (square == null){
                return null;
            }
            // Stored as a string value, so the result holds escaped JSON inside JSON; FromJson
            // reads it back with ToString and parses it again.
            con["square"] = square;
            return con.ToJson();
        }
        catch (Exception e)
        {
            DordatorLog.LogError(e.ToString());
        }
        return null;
    }
    
    /// <summary>
    /// fromjson
    /// </summary>
    public static PsNextSquare FromJson(string json)
    {
        // Text that JsonUtil.IsValid refuses returns null before parsing. Inside the try, a
        // missing key or a value of the wrong kind ends in a logged exception and null.
        if (!JsonUtil.IsValid(json)){
            return null;
        }
        
        try
        {
            JsonData objRoot = JsonMapper.ToObject<JsonData>(json);
            PsNextSquare info = new PsNextSquare();

            info.AlbumId = long.Parse(objRoot["AlbumId"].ToString());
            info.AlbumName = objRoot["AlbumName"].ToString();
            // NextType was written as an int, so it is read as an int and cast back; a number with
            // no matching member still casts to NextSquareType.
            info.NextType = (NextSquareType) ((int) objRoot["NextType"]);
            string square = objRoot["square"].ToString();
            
            SquareInterface inter = null;
            // Only ALBUM restores an episode square. Every other type, including one written from
            // a PsPlayListSquare, comes back as a PsRecommendSquare.
            if (info.NextType == NextSquareType.ALBUM)
            {
                EpisodeItem item = JsonUtility.FromJson<EpisodeItem>(square);
                inter = new PsEpisodeSquare(item);
            }
            else
            {
                inter = JsonUtility.FromJson<PsRecommendSquare>(square);
            }
            
            info._square = inter;
            return info;
        }
        catch (Exception e)
        {
            DordatorLog.LogError(e.ToString());
        }
        return null;
    }
    
    public long QipuId()
    {
        return _square.QipuId();
    }

    public string UserId()
    {
        return _square.UserId();
    }

    public string RoomId()
    {
        return _square.RoomId();
    }

    public int EntranceId()
    {
        return _square.EntranceId();
    }

    public string Name()
    {
        return _square.Name();
    }

    public string PayMark()
    {
        return _square.PayMark();
    }

    public int IsInteract()
    {
        return _square.IsInteract();
    }

    public string Live_platform()
    {
        return _square.Live_platform();
    }

    public int Is3D()
    {
        return _square.Is3D();
    }

    public int TypeOf3D()
    {
        return _square.TypeOf3D();
    }

    public int VideoType()
    {
        return _square.VideoType();
    }

    public int PanoType()
    {
        return _square.PanoType();
    }

    /// <summary>
    /// PanoPic and VerticalPicBig do not forward and always return empty, and Pingback,
    /// InteractionType and IsInteractive also return fixed values.
    /// </summary>
    public string PanoPic()
    {
        return String.Empty;
    }

    public int IsExcl()
    {
        return _square.IsExcl();
    }

    public int IsDordatorPro()
    {
        return _square.IsDordatorPro();
    }

    public string VerticalPic()
    {
        return _square.VerticalPic();
    }

    public string TvPic()
    {
        return _square.TvPic();
    }

    public string Pic()
    {
        return _square.Pic();
    } 

    public int TvCount()
    {
        return _square.TvCount();
    }

    public int TvSets()
    {
        return _square.TvSets();
    }

    public ChannelType ChnType()
    {
        return _square.ChnType();
    }

    public int ChnId()
    {
        return _square.ChnId();
    }

    public AlbumSourceType AlbumSourceType()
    {
        return _square.AlbumSourceType();
    }

    public string LatestTime()
    {
        return _square.LatestTime();
    }

    public int EpisodesNum()
    {
        return _square.EpisodesNum();
    }

    public string Score()
    {
        return _square.Score();
    }

    /// <summary>
    /// Returns the wrapped square itself, not that square's inner data.
    /// </summary>
    public object RealContentItem()
    {
        return _square;
    }

    public PsSquareType squareType
    {
        get { return _squareType; }
    }

    public string LanlaRioFlv()
    {
        return _square.LanlaRioFlv();
    }

    public long LiveStartPlayTime()
    {
        return _square.LiveStartPlayTime();
    }

    public long LiveStopPlayTime()
    {
        return _square.LiveStopPlayTime();
    }

    public uint Len()
    {
        return _square.Len();
    }

    public uint Order()
    {
        return _square.Order();
    }

    public string Time()
    {
        return _square.Time();
    }

    public string SubordinateTitle()
    {
        return _square.SubordinateTitle();
    }

    public SquareType Type()
    {
        return _square.Type();
    }

    public string VerticalPicBig()
    {
        return String.Empty;
    }

    public int IsDolby()
    {
        return _square.IsDolby();
    }

    public string MaxResolution()
    {
        return _square.MaxResolution();
    }

    public PsPingback Pingback
    {
        get{ return null;}
    }

    public int InteractionType()
    {
        return -1;
    }

    public int IsEnabledInteraction()
    {
        return _square.IsEnabledInteraction();
    }

    public int IsInteractive()
    {
        return 0;
    }
}
