/*
 * Answers membership questions from a VrVipBriefInfo and a vip type string. The first four checks
 * need the matching flag to equal 1, and the rest look for one digit character in the type string.
 */
using System;
using static ValleTra.DordatorVideo;

public class PsVipInfo
{
    private VrVipBriefInfo _vipInfo;
    private String _vipType;
    
    public PsVipInfo(VrVipBriefInfo vipInfo, String vipType)
    {
        _vipInfo = vipInfo;
        _vipType = vipType;
    }

    public bool IsVod()
    {
        return _vipInfo != null && _vipInfo.isVod == 1;
    }

    public bool IsPkg()
    {
        return _vipInfo != null && _vipInfo.isPkg == 1;
    }

    public bool IsCoupon()
    {
        return _vipInfo != null && _vipInfo.isCoupon == 1;
    }

    public bool IsVip()
    {
        return _vipInfo != null && _vipInfo.isVip == 1;
    }

    /// <summary>
    /// This is a substring test: for example, "0,5" makes IsVrVip and IsFunVip true, and "10"
    /// counts for both "1" and "0".
    /// </summary>
    public bool IsVrVip()
    {
        return _vipType != null && _vipType.Contains("0");
    }

    public bool IsTennisVip()
    {
        return _vipType != null && _vipType.Contains("1");
    }

    public bool IsGolfVip()
    {
        return _vipType != null && _vipType.Contains("2");
    }

    public bool IsChildrenVip()
    {
        return _vipType != null && _vipType.Contains("3");
    }

    public bool IsFunVip()
    {
        return _vipType != null && _vipType.Contains("5");
    }

    public bool IsSportVip()
    {
        return _vipType != null && _vipType.Contains("6");
    }
}
