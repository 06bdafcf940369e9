/*
 * Play data for a downloaded video. Its answers come from public fields that the caller fills from
 * the saved record, not from a live meta. Stored flags such as mIsVod, mIsVip, mPanoramaType,
 * mRenderType and the two poster mark flags drive the entitlement, 3D, resolution and manager-type
 * answers directly. The optional metas mAlbumMeta and mEpisodeData are only passed through, and
 * the episode is preferred when present.
 */
using System;
using UnityEngine;
using brariVio.Tools;
using brariVio;

namespace ValleTra.VideoModule
{
    /*
    *离线数据播放数据
    */
    public class OffLineVideoData : VideoPlayBaseData
    {
        public string mFilePath;
        /// <summary>
        /// An empty VIP type switches IsSport to a channel-only test; it starts empty rather than
        /// null, although IsNullOrEmpty treats both the same.
        /// </summary>
        public string mVipType = string.Empty;
        public long mAlbumId;//专辑id
        public long mTvId;//视频id
        public int mSdkVideoType;//视频3d或平面
        public int mCalculateVideo3Dtype;//视频3d类型
        public int mPanoramaType;//视频类型 360 平面等
        /// <summary>
        /// Is8K and Is6K compare this with exact, case-sensitive equality, so the "None" default
        /// makes both false.
        /// </summary>
        public string mRenderType = "None";
        public int mStreamDefinition;
        public uint mChnId;
        public bool mIsVod;
        public bool mIsVip;
        public bool mIsPkg;
        public bool mIsCoupon;
        public VideoStream.CodecType mStreamCodecType;//8K 6K
        public VideoStream.AudioType mAudioType;//杜比
        public string movieHallId;//fid
        public VideoStream.CtrlType mCtrlType = VideoStream.CtrlType.NONE;//反畸变
        public PosterMarkFlag videoMarkFlag;//角标
        public PosterMarkFlag _3dInfo;//3d标
        
        public float viewAngleX;
        public float viewAngleY;
        public PsIvrMeta mAlbumMeta;
        public PsEpisodeSquare mEpisodeData;

        public float[] GetWideAngles
        {
            get
            {
                // A fresh array is built on each call, with X at index 0 and Y at index 1, so
                // changes made by the caller do not reach the fields.
                var wideAngle = new float[2] { viewAngleX, viewAngleY };
                return wideAngle;
            }
        }

        public override DordatorPlayType GetDordatorPlayType
        {
            get
            {
                return DordatorPlayType.Offline;
            }
        }
        public override SubVideoManagerType VideoManagerType
        {
            get
            {
                if (base.VideoManagerType != SubVideoManagerType.Invalid) return base.VideoManagerType;
                // Only a stored value of 0 maps to Normal; any other value, for example 2, selects
                // Panorama. A forced type from the base is still checked first.
                if (mPanoramaType == 0) return SubVideoManagerType.Normal;
                return SubVideoManagerType.Panorama;
            }
        }
        public override VideoRenderType GetPanoramaType
        {
            get
            {
                return (VideoRenderType)mPanoramaType;
            }
        }


        public override bool IsSport
        {
            get
            {
                // With no VIP type stored, sport is decided by the channel id alone (17).
                // Otherwise both the channel and the VIP type go to
                // DORDATORDataUtil.IsSportContent.
                if (string.IsNullOrEmpty(mVipType))
                {
                    return mChnId == 17u;

                }
                return DORDATORDataUtil.IsSportContent((int)mChnId, mVipType);
            }
        }
        
        public override bool Is3D
        {
            get
            {
                // True for either of the two 3D poster marks; any other mark, including the enum
                // default, means not 3D.
                return _3dInfo == PosterMarkFlag.ThreeD || _3dInfo == PosterMarkFlag.ThreeDPanorama;
            }
        }
        public override int typeOf3D
        {
            get
            {
                return mCalculateVideo3Dtype;
            }
        }

        public override AuthVideoVipType GetAuthVideoVipType
        {
            get
            {
                // The poster mark takes priority: Charge gives Buy, Coupon gives Coupon, and Vip
                // or FunVip gives Vip. Only for other marks are the four stored booleans combined
                // by DORDATORDataUtil. For example, a Coupon mark with mIsVip true still returns
                // Coupon.
                if (videoMarkFlag == PosterMarkFlag.Charge) return AuthVideoVipType.Buy;
                if (videoMarkFlag == PosterMarkFlag.Coupon) return AuthVideoVipType.Coupon;
                if (videoMarkFlag == PosterMarkFlag.Vip || videoMarkFlag == PosterMarkFlag.FunVip) return AuthVideoVipType.Vip;

                return DORDATORDataUtil.GetAuthVideoVipType(mIsVip, mIsVod, mIsCoupon, mIsPkg);
            }
        }
        public override bool IsVodOrPkg
        {
            get
            {
                return mIsVod || mIsPkg;
            }
        }
        public override bool IsVod
        {
            get
            {
                return mIsVod;
            }
        }
        public override bool IsVip
        {
            get
            {
                return mIsVip;
            }
        }
        public override bool IsPkg
        {
            get
            {
                return mIsPkg;
            }
        }
        public override bool IsCoupon
        {
            get
            {
                return mIsCoupon;
            }
        }
        public override long GetCurrentVideoQpId
        {
            get
            {
                return mTvId;
            }
        }
        public override long GetCurrentAlbumQpId
        {
            get
            {
                return mAlbumId;
            }
        }
        public override bool Is8K
        {
            get
            {
                // 8K also depends on the global PosterTextAndSizeUtils.displayEightStr switch.
                // When it is off, an "8K" render type still reports false; Is6K has no such
                // switch.
                if (!PosterTextAndSizeUtils.displayEightStr) return false;
                if (string.IsNullOrEmpty(mRenderType)) return false;
                return mRenderType.Equals("8K");
            }
        }
        public override bool Is6K
        {
            get
            {
                if (string.IsNullOrEmpty(mRenderType)) return false;
                return mRenderType.Equals("6K");
            }
        }
        public override PsIvrMeta AlbumMeta
        {
            get
            {
                return mAlbumMeta;
            }
        }

        public override SquareInterface VideoMeta
        {
            get
            {
                // The episode data is preferred. When it is null the album meta is returned, and
                // that may itself be null.
                if (mEpisodeData != null) return mEpisodeData;
                return mAlbumMeta;
            }
        }
    }
}
