/*
 * Play data for a live broadcast, where every answer is read from one PsIvrMeta held in mIvrMeta
 * or passed with it to DORDATORDataUtil. The same QipuId serves as program id, video id and album
 * id. The manager type takes any forced type from the base first, and otherwise chooses Panorama
 * or Normal from the meta's video type. Callers fill or replace mIvrMeta before reading; most
 * getters dereference it directly, so it must not be set to null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using brariVio.Tools;
using brariVio;
 
namespace ValleTra.VideoModule
{
    /*
    *直播视频
    */
    public class LiveVideoData : VideoPlayBaseData
    {
        /// <summary>
        /// Created empty so the getters have an object to read before a caller assigns the real
        /// meta. The field is public and may be replaced wholesale.
        /// </summary>
        public PsIvrMeta mIvrMeta = new PsIvrMeta();
         
        public LiveVideoData()
        {
             
        }
        public override string GetPosterURL
        {
            get
            {
                return mIvrMeta.Pic();
            }
        }

        public override bool IsSport
        {
            get
            {
                return DORDATORDataUtil.IsSportLive(mIvrMeta);
            }
        }
        public override bool DolbyEnabled
        {
            get
            {
                // IsDolby returns an int flag; only exactly 1 counts as enabled, and any other
                // value, including 0, means no Dolby.
                return mIvrMeta.IsDolby() == 1;
            }
        }
        public override bool Is8K
        {
            get
            {
                var curMeta = mIvrMeta;
                if (curMeta == null) return false;
                // A null or empty resolution returns false before Contains is reached. The test is
                // a substring match, so "8K" anywhere in MaxResolution qualifies.
                if (string.IsNullOrEmpty(curMeta.MaxResolution())) return false;
                return curMeta.MaxResolution().Contains("8K");
            }
        }

        public override bool Is6K
        {
            get
            {
                var curMeta = mIvrMeta;
                if (curMeta == null) return false;
                if (string.IsNullOrEmpty(curMeta.MaxResolution())) return false;
                return curMeta.MaxResolution().Contains("6K");
            }
        }
        /*
        *类型
        */
        public override DordatorPlayType GetDordatorPlayType
        {
            get
            {
                return DordatorPlayType.Live;
            }
        }
        public override SubVideoManagerType VideoManagerType
        {
            get
            {
                // A forced type from mEnterVideoPlayParam wins. Only when the base getter returns
                // Invalid is the type derived from the meta.
                if (base.VideoManagerType != SubVideoManagerType.Invalid) return base.VideoManagerType;
                var videoType = mIvrMeta.VideoType();
                // The raw int video type is cast to VideoRenderType, and IsPanorama decides
                // between the two managers: any type it accepts gives Panorama, and every other
                // type gives Normal.
                bool isP = VideoPlayTools.IsPanorama((VideoRenderType)(mIvrMeta.VideoType()));
                return isP ? SubVideoManagerType.Panorama : SubVideoManagerType.Normal;
            }
        }

        public override PsIvrMeta AlbumMeta
        {
            get
            {
                return mIvrMeta;
            }
        }
        public override bool Is3D
        {
            get
            {
                return mIvrMeta.Is3D() == 1;
            }
        }
        public override SquareInterface VideoMeta
        {
            get
            {
                return mIvrMeta;
            }
        }
        //频道id
        public ulong LiveChannelId
        {
            get
            {
                // Reads the channel id from the raw data's liveInfo and casts it to ulong;
                // liveInfo must be present on the data, or this getter throws.
                return (ulong)mIvrMeta.GetData().liveInfo.channelId;
            }
        }
        //直播节目单id
        public long ProgramId
        {
            get
            {
                // For live content the program id, GetCurrentVideoQpId and GetCurrentAlbumQpId all
                // return this same QipuId.
                return mIvrMeta.QipuId();
            }
        }
        public override int typeOf3D
        {
            get
            {
                var type = mIvrMeta.TypeOf3D();
                return type;
            }
        }
        public override int PanoramaType
        {
            get
            {
                return mIvrMeta.VideoType();
            }
        }
        public override long GetCurrentVideoQpId
        {
            get
            {
                return mIvrMeta.QipuId();
            }
        }
        public override long GetCurrentAlbumQpId
        {
            get
            {
                return mIvrMeta.QipuId();
            }
        }
        public override AuthVideoVipType GetAuthVideoVipType
        {
            get
            {
                // Entitlement is decided entirely by DORDATORDataUtil from the meta, so
                // IsNeedCheckAuthVideo follows whatever it returns.
                return DORDATORDataUtil.GetAuthVideoVipType(mIvrMeta);
            }
        }
        public override bool IsVodOrPkg
        {
            get
            {
                // Guarded against a null meta, unlike the getters above. Returns true when VipInfo
                // reports either IsVod or IsPkg, and false otherwise or when there is no meta.
                if (mIvrMeta != null)
                {
                    if (mIvrMeta.VipInfo.IsVod() || mIvrMeta.VipInfo.IsPkg())
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public override bool IsVod
        {
            get
            {
                if (mIvrMeta != null && mIvrMeta.VipInfo.IsVod())
                {
                    return true;
                }
                return false;
            }
        }
        public override bool IsVip
        {
            get
            {
                if (mIvrMeta != null && mIvrMeta.VipInfo.IsVip())
                {
                    return true;
                }
                return false;
            }
        }
        public override bool IsPkg
        {
            get
            {
                if (mIvrMeta != null && mIvrMeta.VipInfo.IsPkg())
                {
                    return true;
                }
                return false;
            }
        }
        public override bool IsCoupon
        {
            get
            {
                if (mIvrMeta != null && mIvrMeta.VipInfo.IsCoupon())
                {
                    return true;
                }
                return false;
            }
        }
        public float[] GetWideAngles
        {
            get
            {
                // A new two-element array is built on every call, with index 0 holding viewAngleX
                // and index 1 holding viewAngleY. Callers may keep or change it without touching
                // the meta.
                var wideAngle = new float[2];
                wideAngle[0] = mIvrMeta.GetData().viewAngleX;
                wideAngle[1] = mIvrMeta.GetData().viewAngleY;
                return wideAngle;
            }
        }
        public override VideoRenderType GetPanoramaType
        {
            get
            {
                // Returns the same raw int as PanoramaType, cast to VideoRenderType.
                return (VideoRenderType)mIvrMeta.VideoType();
            }
        }

    }
}
