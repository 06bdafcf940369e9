/*
 * Static helpers that turn video metadata into entitlement and sport-content decisions. The meta
 * overloads read the VipInfo flags and data fields from a PsIvrMeta and hand them to the bool or
 * string overloads, which hold the actual rules. A null meta yields Free or false.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ValleTra
{
    using static ValleTra.DordatorVideo;

    public static class DORDATORDataUtil
    {
        public static AuthVideoVipType GetAuthVideoVipType(PsIvrMeta meta)
        {
            if(null == meta)
            {
                DordatorLog.LogError("UNITY", "GetAuthVideoVipType() meta is Null");
                // Logs and falls back to Free instead of throwing.
                return AuthVideoVipType.Free;
            }
            bool isVip = false; bool isVod = false; bool isCoupon = false;bool isPkg=false;
            PsIvrMeta psIvrMeta = meta;
            isVip = psIvrMeta.VipInfo.IsVip();
            isVod = psIvrMeta.VipInfo.IsVod();
            isCoupon = psIvrMeta.VipInfo.IsCoupon();
            isPkg=psIvrMeta.VipInfo.IsPkg();
            return GetAuthVideoVipType(isVip,isVod,isCoupon,isPkg);
        }
        public static AuthVideoVipType GetAuthVideoDownloadVipType(PsIvrMeta meta)
        {
            if (null == meta)
            {
                DordatorLog.LogError("UNITY", "GetAuthVideoVipType() meta is Null");
                return AuthVideoVipType.Free;
            }
            bool isVip = false; bool isVod = false; bool isCoupon = false; bool isPkg = false;
            PsIvrMeta psIvrMeta = meta;
            isVip = psIvrMeta.VipInfo.IsVip();
            isVod = psIvrMeta.VipInfo.IsVod();
            isCoupon = psIvrMeta.VipInfo.IsCoupon();
            isPkg = psIvrMeta.VipInfo.IsPkg();
            // Only an isMemberOnlyDown value of 1 counts as member-only download; any other value
            // is passed as false.
            return GetAuthVideoDownloadVipType(isVip, isVod,isCoupon,isPkg,meta.GetData().isMemberOnlyDown==1);
        }

        /// <summary>
        /// Precedence is Vip, then Coupon, then Buy for either on-demand or package, otherwise
        /// Free. With isVip false, isCoupon true and isVod true, the result is Coupon, not Buy.
        /// </summary>
        public static AuthVideoVipType GetAuthVideoVipType(bool isVip,bool isVod,bool isCoupon,bool isPkg)
        {
            AuthVideoVipType curVideoVIPType = AuthVideoVipType.Free;

            if (isVip)
            {
                curVideoVIPType = AuthVideoVipType.Vip;
            }
            else if (isCoupon)
            {
                curVideoVIPType = AuthVideoVipType.Coupon;
            }
            else if (isVod||isPkg)
            {
                curVideoVIPType = AuthVideoVipType.Buy;
            }

            return curVideoVIPType;
        }
        public static AuthVideoVipType GetAuthVideoDownloadVipType(bool isVip, bool isVod, bool isCoupon, bool isPkg,bool isMemOnlyDown)
        {
            AuthVideoVipType curVideoVIPType = AuthVideoVipType.Free;

            // Member-only download raises the result to Vip even for free content, ahead of the
            // coupon and purchase checks.
            if (isVip || isMemOnlyDown)
            {
                curVideoVIPType = AuthVideoVipType.Vip;
            }
            else if (isCoupon)
            {
                curVideoVIPType = AuthVideoVipType.Coupon;
            }
            else if (isVod || isPkg)
            {
                curVideoVIPType = AuthVideoVipType.Buy;
            }

            return curVideoVIPType;
        }

        public static bool IsSportVod(PsIvrMeta meta)
        {
            if (meta != null)
            {
                return IsSportContent(meta.ChnId(), meta.GetData().vipType);
            }

            return false;
        }

        /// <summary>
        /// Matches channel 17 with a vipType containing the character 1 or 6 anywhere. Contains
        /// tests substrings, so "0,6" and "16" both pass, while "2" or an empty string fail.
        /// </summary>
        public static bool IsSportContent(int chnId, string vipType)
        {
            if (chnId == 17 && !string.IsNullOrEmpty(vipType))
            {
                if (vipType.Contains("1") || vipType.Contains("6"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both strings must be non-empty. liveType must contain 7 and vipType must contain 1 or 6,
        /// again as substrings, so liveType "17" with vipType "6" returns true.
        /// </summary>
        public static bool IsSportContent(string liveType, string vipType)
        {
            if (string.IsNullOrEmpty(liveType) || string.IsNullOrEmpty(vipType))
            {
                return false;
            }

            if (liveType.Contains("7") && (vipType.Contains("1") || vipType.Contains("6")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Live content is judged by liveType, whereas IsSportVod uses the channel id.
        /// </summary>
        public static bool IsSportLive(PsIvrMeta meta)
        {
            if (meta != null)
            {
                return IsSportContent(meta.GetData().liveType, meta.GetData().vipType);
            }

            return false;
        }
    }
}
