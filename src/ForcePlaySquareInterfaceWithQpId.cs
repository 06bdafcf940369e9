/// <summary>
/// Implements SquareInterface as a video entry that carries only a qipu id, a square type and two
/// play times, while nearly every other accessor returns a fixed empty string, zero or null.
/// GenerateForceInterfaceWithQpId builds instances: it stores the id and picks the square type and
/// play times from the id's last two decimal digits. The public fields can still be changed after
/// creation, and the matching accessors read them directly.
/// </summary>
public class ForcePlaySquareInterfaceWithQpId : SquareInterface
{
   /// <summary>
   /// Returned by QipuId; the factory always sets it to a positive id.
   /// </summary>
   public long QPID;
    /// <summary>
    /// Returned by LiveStartPlayTime and stays 0 unless the factory sees an id ending in 23.
    /// </summary>
    public long startPlayTime;
    /// <summary>
    /// Returned by LiveStopPlayTime, with the same default and rule as startPlayTime.
    /// </summary>
    public long endPlayTime;

    /// <summary>
    /// Kept when the id ends in none of 23, 00 or 01, so 4567 stays ZhuanJi.
    /// </summary>
    public PsSquareType retSquareType = PsSquareType.ZhuanJi;


	public ForcePlaySquareInterfaceWithQpId()
	{

	
	}










    public SquareType Type()
    {
        return SquareType.VIDEO;
    }

    public long QipuId()
    {
        return QPID;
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
        return string.Empty;
    }

    public string PayMark()
    {
        return string.Empty;
    }

    public int IsInteract()
    {
        return 0;
    }

    public string Live_platform()
{
        return "0";
}

public int Is3D()
{
	return 0;
}

public int TypeOf3D()
{
        return 0;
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

public ValleTra.ChannelType ChnType()
        {
	return ValleTra.ChannelType.Lanlario;
}

public int ChnId()
{
	return 0;
}

public ValleTra.AlbumSourceType AlbumSourceType()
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
	return string.Empty;
}

public string LanlaRioFlv()
{
	return string.Empty;
}

public long LiveStartPlayTime()
{
	return startPlayTime;
}

public long LiveStopPlayTime()
{
	return endPlayTime;
}

public PsSquareType squareType
        {
            get
            {
			return retSquareType;
            }
        }

public System.UInt32 Len()
{
	return 0;
}

public System.UInt32 Order()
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
	return null;
}

public int IsDolby()
{
	return 0;
}

public string MaxResolution()
{
	return string.Empty;
}

public PsPingback Pingback
{
	get
	{
		return null;
	}
}

/// <summary>
/// Returns -1 where the other integer accessors here return 0.
/// </summary>
public int InteractionType()
{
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

public static ForcePlaySquareInterfaceWithQpId GenerateForceInterfaceWithQpId(long qpId)
	{
		// Zero and negative ids give null instead of an instance, so callers must check the
		// result.
		if (qpId <= 0)
			return null;

		var returnInterface = new ForcePlaySquareInterfaceWithQpId();
		returnInterface.QPID = qpId;
		// The suffix tests read decimal digits, so 1023 gives ZhiBoJuJi with both times set to 10,
		// while 500 and 701 give JuJi.
		var qpidStr = qpId.ToString();
		if (qpidStr.EndsWith("23"))
		{
			returnInterface.retSquareType = PsSquareType.ZhiBoJuJi;
			returnInterface.endPlayTime = 10;
			returnInterface.startPlayTime = 10;

		}
        else if (qpidStr.EndsWith("00"))
		{
            returnInterface.retSquareType = PsSquareType.JuJi;
        }
        else if (qpidStr.EndsWith("01"))
		{
            returnInterface.retSquareType = PsSquareType.JuJi;
		}

		return returnInterface;
}
}
