/*
 * Play data for an on-demand video that belongs to an album. It holds one meta for the album, one
 * for the clicked episode, and mRealVideoQpId, the id actually being played. Most getters compare
 * the album meta's QipuId with that id, reading the album meta on a match and the episode meta
 * otherwise. AlbumMeta, VideoMeta and GetCurrentAlbumQpId always return a fixed side.
 * mAlbumIvrMeta must be set before nearly any getter is read, and mEpisodeIvrMeta must be set
 * whenever the two ids differ.
 */
using System;
using UnityEngine;
using brariVio.Tools;
using brariVio;

namespace ValleTra.VideoModule
{
    /*
    *VIP视频播放数据
    */
    public class VodPlayData : VideoPlayBaseData
    {
        public VideoPlayStatisticParam mStatistic;
        public PsIvrMeta mAlbumIvrMeta;//这个专辑的Ivr信息
        public PsIvrMeta mEpisodeIvrMeta;//点击的是剧集对应的IvrInfo
        /// <summary>
        /// Selects the meta for playback. For example, with album QipuId 100, a real id of 100
        /// returns the album meta and a real id of 205 returns the episode meta. mAlbumIvrMeta must
        /// be non-null here.
        /// </summary>
        public PsIvrMeta VideoRealIvrMeta //真实播控用这个
        {
            get
            {
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) return mEpisodeIvrMeta;
                return mAlbumIvrMeta;
            }
        }
        /// <summary>
        /// Compared with the album QipuId throughout to choose the meta, and returned directly as
        /// GetCurrentVideoQpId.
        /// </summary>
        public long mRealVideoQpId;//真实播放的视频qpid

        public override DordatorPlayType GetDordatorPlayType
        {
            get
            {
                return DordatorPlayType.Vod;
            }
        }

        public override bool IsSport
        {
            get
            {
                // Sport is decided only by whether the selected meta's channel id equals 17.
                return VideoRealIvrMeta.ChnId() == 17;
            }
        }

        public override bool VrEnableBarrage
        {
            get
            {
                //如果是互动视频则禁用吐槽
                {
                    // Checked first, so interaction type 901 returns false even when
                    // isBulletscreenStart is 1.
                    if (VideoRealIvrMeta.InteractionType() == 901) return false;
                }
                return VideoRealIvrMeta.GetData().isBulletscreenStart == 1;
            }

        }
        public override bool Is8K
        {
            get
            {
                // The global switch is tested before the meta, so when it is off the
                // empty-resolution warning is never logged.
                if (!PosterTextAndSizeUtils.displayEightStr) return false;
                var curMeta = VideoRealIvrMeta;
                if (curMeta == null) return false;
                if (string.IsNullOrEmpty(curMeta.MaxResolution()))
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoModelData, "[Warning] Is8K_MaxResolution is empty!!!");
                    return false;
                }
                DordatorLog.LogDebug("Is8K_MaxResolution is"+ curMeta.MaxResolution());
                return curMeta.MaxResolution().Contains("8K");
            }
        }

        public override bool Is6K
        {
            get
            {
                var curMeta = VideoRealIvrMeta;
                if (curMeta == null) return false;
                if (string.IsNullOrEmpty(curMeta.MaxResolution())) return false;
                return curMeta.MaxResolution().Contains("6K");
            }
        }
        public override bool DolbyEnabled
        {
            get
            {
                return VideoRealIvrMeta.IsDolby() == 1;
            }
        }

        public override AuthVideoVipType GetAuthVideoVipType
        {
            get
            {
                // Repeats the VideoRealIvrMeta choice inline: on a matching id the album meta goes
                // to DORDATORDataUtil, otherwise the episode meta does.
                PsIvrMeta meta = null;
                if (mAlbumIvrMeta.QipuId() == mRealVideoQpId)
                {
                    meta = mAlbumIvrMeta;
                }
                else
                {
                    meta = mEpisodeIvrMeta;
                }
                return DORDATORDataUtil.GetAuthVideoVipType(meta);
            }
        }
        public override bool IsVodOrPkg
        {
            get
            {
                var meta = VideoRealIvrMeta;
                if (meta != null)
                {
                    if (meta.VipInfo.IsVod() || meta.VipInfo.IsPkg())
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
                var meta = VideoRealIvrMeta;
                if (meta != null &&  meta.VipInfo.IsVod())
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
                var meta = VideoRealIvrMeta;
                if (meta != null && meta.VipInfo.IsVip())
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
                var meta = VideoRealIvrMeta;
                if (meta != null && meta.VipInfo.IsPkg())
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
                var meta = VideoRealIvrMeta;
                if (meta != null && meta.VipInfo.IsCoupon())
                {
                    return true;
                }
                return false;
            }
        }
        public override string GetPosterURL
        {
            get
            {
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) return mEpisodeIvrMeta.Pic();
                return mAlbumIvrMeta.Pic();
            }
        }
        public override SubVideoManagerType VideoManagerType
        {
            get
            {
                // Any forced type from the base is honoured first. Then both metas are checked,
                // and if either is null the getter logs an error and returns Invalid instead of
                // throwing.
                if (base.VideoManagerType != SubVideoManagerType.Invalid) return base.VideoManagerType;
                if (mAlbumIvrMeta == null)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoModelData, "VideoManagerType Fatal Error mAlbumIvrMeta = null ", false);
                    return SubVideoManagerType.Invalid;
                }
                if (mEpisodeIvrMeta == null)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_videoModelData, "VideoManagerType Fatal Error mEpisodeIvrMeta = null ", false);
                    return SubVideoManagerType.Invalid;
                }
                var videoType = mAlbumIvrMeta.VideoType();
                // For example, album QipuId 100 and real id 205 use the episode's video type. The
                // int is then cast to VideoRenderType to choose Panorama or Normal.
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) videoType = mEpisodeIvrMeta.VideoType();
                bool isP = VideoPlayTools.IsPanorama((VideoRenderType)(videoType));
                return isP ? SubVideoManagerType.Panorama : SubVideoManagerType.Normal;
            }
        }
        public override long GetCurrentVideoQpId
        {
            get
            {
                return mRealVideoQpId;
            }
        }
        public override long GetCurrentAlbumQpId
        {
            get
            {
                return mAlbumIvrMeta.QipuId();
            }
        }
        public override PsIvrMeta AlbumMeta
        {
            get
            {
                return mAlbumIvrMeta;
            }
        }
        public override SquareInterface VideoMeta
        {
            get
            {
                // Always the episode meta, even when the album itself is what is playing.
                return mEpisodeIvrMeta;
            }
        }

        public string VideoVid
        {
            get
            {
                // Only a series album (isSeries == 1) yields the episode's vid; any other album
                // returns an empty string whatever the real id is.
                if (mAlbumIvrMeta.GetData().isSeries == 1)
                {
                    return mEpisodeIvrMeta.GetData().vid;
                }
                return string.Empty;
            }
        }
        public override bool Is3D
        {
            get
            {
                var is3d = mAlbumIvrMeta.Is3D() == 1;
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) is3d = mEpisodeIvrMeta.Is3D() == 1;
                return is3d;
            }
        }
        public override int typeOf3D
        {
            get
            {
                var type = mAlbumIvrMeta.TypeOf3D();
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) type = mEpisodeIvrMeta.TypeOf3D();
                return type;
            }
        }
        public override int PanoramaType
        {
            get
            {
                var videoType = mAlbumIvrMeta.VideoType();
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) videoType = mEpisodeIvrMeta.VideoType();
                return videoType;
            }
        }
        public float[] GetWideAngles
        {
            get
            {
                // A fresh two-element array per call, X angle first, filled from whichever meta
                // the id comparison selects.
                var wideAngle = new float[2];
                if (mAlbumIvrMeta.QipuId() == mRealVideoQpId)
                {
                    wideAngle[0] = mAlbumIvrMeta.GetData().viewAngleX;
                    wideAngle[1] = mAlbumIvrMeta.GetData().viewAngleY;
                }
                else
                {
                    wideAngle[0] = mEpisodeIvrMeta.GetData().viewAngleX;
                    wideAngle[1] = mEpisodeIvrMeta.GetData().viewAngleY;
                }
                return wideAngle;
            }
        }
        public override VideoRenderType GetPanoramaType
        {
            get
            {
                if (mAlbumIvrMeta.QipuId() != mRealVideoQpId) return (VideoRenderType)mEpisodeIvrMeta.VideoType();
                return (VideoRenderType)mAlbumIvrMeta.VideoType();
            }
        }

        public override bool NeedTryInteractMode
        {
            get
            {
                // Both conditions are needed: the enabled flag must equal 1 and the script URL
                // must be non-empty. A flag of 1 with an empty URL returns false.
                return VideoRealIvrMeta.GetData().isEnabledInteraction == 1 && !string.IsNullOrEmpty(VideoRealIvrMeta.GetData().interactionScriptUrl);
            }

        }

        public override int InteractType
        {
            get
            {
                // Returns the selected meta's raw interactionType in place of the base default of
                // -1.
                return VideoRealIvrMeta.GetData().interactionType;
            }
        }
    }
}
