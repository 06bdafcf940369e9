/*
 * Abstract base for every kind of play data. Subclasses must supply the play type, sport flag, VIP
 * type and flags, and 3D type. The other properties default to neutral values (empty poster,
 * Normal render type, 0 ids, null metas, false flags, -1 interaction type) that subclasses
 * override as needed. It also holds caller-set state shared by all subclasses: the entry
 * parameters, subject ids and name, start time, launch source and auto-play type.
 */
using UnityEngine;
using ValleTra.VideoModule;
using brariVio;

namespace ValleTra.VideoModule
{ 
    /*
    *播放数据基类
    */
    public abstract class VideoPlayBaseData
    {
        /// <summary>
        /// Holds the entry options from the caller. Its EnterVideoForceManagerType is what
        /// VideoManagerType returns, and subclasses that consult the base getter treat any
        /// non-Invalid value as an override.
        /// </summary>
        public EnterVideoPlayParam mEnterVideoPlayParam = new EnterVideoPlayParam();//自定义播放器类型参数

        /*
        *类型
        */
        public abstract DordatorPlayType GetDordatorPlayType { get;}
        protected long mSubjectQpId;
        protected long mPeripheralMainQpId;
        protected string mSubjectName;
        public virtual SubVideoManagerType VideoManagerType
        {
            get
            {
                // Logs only when a forced type is set, but returns the field in either case. An
                // unforced entry therefore yields Invalid, which lets subclasses pick their own
                // manager.
                if (mEnterVideoPlayParam.EnterVideoForceManagerType != SubVideoManagerType.Invalid)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_videoModelData, "Use mEnterVideoPlayParam ManagerType=" + mEnterVideoPlayParam.EnterVideoForceManagerType);
                }
                return mEnterVideoPlayParam.EnterVideoForceManagerType;
            }
        }

        /*
        *是否体育
        */
        public abstract bool IsSport { get; }
        /*
        *是否需要鉴权
        */
        public bool IsNeedCheckAuthVideo
        {
            get
            {
                // Only Free skips the check; every other VIP type, for example Buy or Coupon,
                // makes this true.
                return !(GetAuthVideoVipType == AuthVideoVipType.Free);
            }
        }
        /*
        *VIP类型
        */
        public abstract AuthVideoVipType GetAuthVideoVipType { get; }
        /*
        *是否会员视频
        */
        public abstract bool IsVodOrPkg { get; }
        public abstract bool IsVod { get; }
        public abstract bool IsVip { get; }
        public abstract bool IsPkg { get; }
        public abstract bool IsCoupon { get; }
        /*
        *视频url
        */
        public virtual string GetPosterURL
        {
            get
            {
                return string.Empty;
            }
        }
        /*
        *3D类型
        */
        public virtual VideoRenderType GetPanoramaType
        {
            get
            {
                return VideoRenderType.Normal;
            }
        }
        public abstract int typeOf3D { get; }
        /*
        *视频id
        */
        public virtual long GetCurrentVideoQpId
        {
            get
            {
                return 0;
            }
        }
        public virtual long GetCurrentAlbumQpId
        {
            get
            {
                return 0;
            }
        }
        public virtual long SubjectQpId {
            get { return mSubjectQpId; }
            set { mSubjectQpId = value; }
        }

        public virtual long PeripheralMainQpId {
            get { return mPeripheralMainQpId; }
            set { mPeripheralMainQpId = value; }
        }

        public string SubjectName {
            get { return mSubjectName; }
            set { mSubjectName = value; }
        }

        public virtual bool VrEnableBarrage {
            get { return false; }
        }

        /// <summary>
        /// Backed by mVideoStartTime, which defaults to -1, so an unset start time can be told
        /// apart from a start at 0.
        /// </summary>
        public int StartVideoTime {
            get { return mVideoStartTime; }
            set { mVideoStartTime = value; }
        }
       

        public virtual int PanoramaType
        {
            get
            {
                return 0;
            }
        }
        public virtual PsIvrMeta AlbumMeta
        {
            get
            {
                return null;
            }
        }
        public virtual SquareInterface VideoMeta
        {
            get
            {
                return null;
            }
        }
        public virtual bool Is3D
        {
            get
            {
                return false;
            }
        }
        public virtual bool DolbyEnabled
        {
            get
            {
                return false;
            }
        }

        public virtual bool Is8K
        {
            get
            {
                return false;
            }
        }

        public virtual bool Is6K
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Starts as UnKnown until a caller records where the video was launched from.
        /// </summary>
        private VideoWhereSourceType _mVideoWhere = VideoWhereSourceType.UnKnown;
        public VideoWhereSourceType VideoWhereSource
        {
            get
            {
                return _mVideoWhere;
            }
            set
            {
                _mVideoWhere = value;
            }
        }
        private int mVideoStartTime = -1;
        /// <summary>
        /// Defaults to None until a caller sets VideoAutoPlayType.
        /// </summary>
        private AutoPlayType mAutoPlayType = AutoPlayType.None;
        public AutoPlayType VideoAutoPlayType
        {
            get
            {
                return mAutoPlayType;
            }
            set
            {
                mAutoPlayType = value;
            }
        }

        public virtual bool NeedTryInteractMode
        {
            get
            {
                return false;
            }
        }

        public virtual int InteractType
        {
            get
            {
                return -1;
            }
        }
    }
}
