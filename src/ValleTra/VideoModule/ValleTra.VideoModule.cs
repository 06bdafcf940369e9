/*
 * These are plain data carriers for describing a video playback request and the parameters
 * reported about it. Request types derive from BaseVideoRequestParam, carry a VideoRequestType
 * tag, and are built through static factory methods rather than field by field.
 * OffLineVideoRequest copies every factory argument for a file-based video. CommonVideoRequest
 * records a square, a subject, an optional album id, and a VodExtraData holding the entry source
 * and auto-play kind. GetRequestString turns a request into a one-line text summary, and
 * GetRequestResult carries a status, a payload and a completion callback that Reset clears for
 * reuse.
 */
using brariVio;
using System;
using System.Text;
using UnityEngine;

namespace ValleTra.VideoModule
{
    /// <summary>
    /// 视频播放上报结构体类.
    /// </summary>
    public class VideoPlayStatisticParam
    {
        /// <summary>
        /// The string fields below default to empty or to fixed text, so a caller only overwrites
        /// the values it has.
        /// </summary>
        public StatisticDict.VideoSourceL2 sourceL2;

        public string from_category_id = string.Empty;
        public string fromuptype = string.Empty;
        public string fromtype = string.Empty;
        public string fromsubtype = string.Empty;
        public string statisticStype = string.Empty;
        public string fromrseat = string.Empty;
        public string fromBabelRseat = string.Empty;
        public string fromposition = string.Empty; // 2D 3D 画质.
        public string ps2 = string.Empty; // 机顶盒 信道.
        public string ps3 = string.Empty;
        public string ps4 = string.Empty;
        public string roomid = string.Empty;
        public string anchor_id = string.Empty;
        public string fatherid = string.Empty; // 频道类型 如 影视 映漫游 等.
        public string playmode = "5";
        public string play_t = "0"; // 是否continue 播放.
        public string rr = string.Empty; // 相关入口 VipCashierDataCollector.TransferRseat 上报.
        public int chnId;
    }

    /// <summary>
    /// A fresh instance has status 0, null data and no callback, which is the same state Reset
    /// restores.
    /// </summary>
    public class GetRequestResult
    {
        public int status;
        public object data;

        public Action<bool> callBack;

        /// <summary>
        /// Passes suc straight to the callback when one is set; with no callback the call does
        /// nothing.
        /// </summary>
        public void DoCallCallBack(bool suc)
        {
            if (callBack != null)
            {
                callBack(suc);
            }
        }

        /// <summary>
        /// Clearing callBack here means a reused instance cannot call back into a previous caller.
        /// </summary>
        public void Reset()
        {
            status = 0;
            data = null;
            callBack = null;
        }
    }

    public abstract class BaseVideoRequestParam
    {
        public VideoRequestType mRequestType;

        /// <summary>
        /// The base returns an empty string; each subclass decides whether to override it with a
        /// real summary.
        /// </summary>
        public virtual string GetRequestString()
        {
            return string.Empty;
        }
    }

    public class OffLineExtraData : BaseExtraData
    {

        public bool needCheckAlbumHistory;
        public string subjectName = string.Empty;
        public long subjectQpId;

        /// <summary>
        /// The labels differ from the field names: needCheckAlbumHistory prints as fromAlbum and
        /// mSourceType prints as enterSource. For example, true, 12 and "A" give
        /// "fromAlbum=True,subjectQpId=12,subjectName=A,enterSource=" followed by the source enum's
        /// name.
        /// </summary>
        public override string ToString()
        {

            StringBuilder r = new StringBuilder();
            r.AppendFormat("OffLineExtraData: fromAlbum={0},subjectQpId={1},subjectName={2},enterSource={3}"
                , needCheckAlbumHistory
                , subjectQpId
                , subjectName
                , mSourceType.ToString()
            );

            return r.ToString();
        }

    }

    public class BaseExtraData
    {
        public VideoWhereSourceType mSourceType;
        /// <summary>
        /// mAutoPlayType starts at None, while mSourceType starts at its enum's default value.
        /// </summary>
        public AutoPlayType mAutoPlayType = AutoPlayType.None;

    }

    /// <summary>
    /// VodExtraData adds no members; CommonVideoRequest keeps one in mVodExtraData.
    /// </summary>
    public class VodExtraData : BaseExtraData
    {

    }
    public class OffLineVideoRequest : BaseVideoRequestParam
    {
        public OffLineExtraData mExtraData;
        public string mFilePath;
        public long mAlbumId;
        public long mTvId;
        public int mSdkVideoType;
        public int mVideo3Dtype;
        public int mPanoramaType; // 全景 非全景类型
        public float viewAngleX; // X轴可见视角(角度)
        public float viewAngleY; // Y轴可见视角(角度)
        public string movieHallId = string.Empty; // 组队影院房间ID
        public string mVipType = string.Empty;
        public uint mChnId;
        public PosterMarkFlag posterMarkFlag;
        public PosterMarkFlag _3dInfo;
        public string mRenderType = string.Empty;
        public VideoStream.CodecType mCodecType;
        public VideoStream.AudioType mAuidoType;
        public VideoStream.CtrlType mCtrlType = VideoStream.CtrlType.NONE;
        public int mStreamDefinition;
        public bool mIsVod = false;
        public bool mIsVip = false;
        public bool mIsPkg = false;
        public bool mIsCoupon = false;


        /// <summary>
        /// An offline request always yields an empty summary string.
        /// </summary>
        public override string GetRequestString()
        {
            return string.Empty;
        }

        /// <summary>
        /// This factory copies each argument into the field of the same meaning, with videoVipMark
        /// going to posterMarkFlag. It does not assign mRequestType, so that field keeps its enum
        /// default.
        /// </summary>
        public static OffLineVideoRequest CreateOffLineVideoRequest(
            OffLineExtraData extraData, string filePath,
            long albumId, long tvId, int sdkType, int _3dtype, int panoramaType, float viewAngleX, float viewAngleY, string movieHallId,
            PosterMarkFlag videoVipMark, PosterMarkFlag _3dInfo, int streamDefinition, uint chnId, string vipType, string renderType,
            VideoStream.CodecType codecType, VideoStream.AudioType audioType, VideoStream.CtrlType ctrlType, bool isVod, bool isVip, bool isPkg, bool isCoupon)
        {
            var oliv = new OffLineVideoRequest();
            oliv.mChnId = chnId;
            oliv.mVipType = vipType;
            oliv.mExtraData = extraData;
            oliv.mFilePath = filePath;
            oliv.mAlbumId = albumId;
            oliv.mTvId = tvId;
            oliv.mSdkVideoType = sdkType;
            oliv.mVideo3Dtype = _3dtype;
            oliv.mPanoramaType = panoramaType;
            oliv.movieHallId = movieHallId;
            oliv.viewAngleX = viewAngleX;
            oliv.viewAngleY = viewAngleY;
            oliv.posterMarkFlag = videoVipMark;
            oliv.mCodecType = codecType;
            oliv.mAuidoType = audioType;
            oliv.mCtrlType = ctrlType;
            oliv.mStreamDefinition = streamDefinition;
            oliv._3dInfo = _3dInfo;
            oliv.mRenderType = renderType;
            oliv.mIsVod = isVod;
            oliv.mIsVip = isVip;
            oliv.mIsPkg = isPkg;
            oliv.mIsCoupon = isCoupon;

            return oliv;
        }
    }

    public class CommonVideoRequest : BaseVideoRequestParam
    {
        public SquareInterface mSquare;
        public long mSubjectQpId;
        public long mAlbumQpId;
        public string mSubjectName = string.Empty;
        /// <summary>
        /// This field is set inline so every instance has one. GetRequestString reads it without a
        /// null check, and the episode factory's nested initializer fills this same object.
        /// </summary>
        public VodExtraData mVodExtraData = new VodExtraData();

        /// <summary>
        /// The constructors are private, so instances come only from the two static factories
        /// below.
        /// </summary>
        private CommonVideoRequest(SquareInterface sif, long subjectQpId, string subjectName)
        {
            mSquare = sif;
            mSubjectQpId = subjectQpId;
            mSubjectName = subjectName;
        }

        private CommonVideoRequest(SquareInterface sif, long subjectQpId, string subjectName, long albumQpId)
        {
            mSquare = sif;
            mSubjectQpId = subjectQpId;
            mSubjectName = subjectName;
            mAlbumQpId = albumQpId;
        }

        public override string GetRequestString()
        {
            StringBuilder r = new StringBuilder();
            // A null square is reported as 0 instead of throwing.
            long sqpId = mSquare == null ? 0 : mSquare.QipuId();
            // Argument {0} is an empty string, so nothing is printed before the first label. For
            // example, a null square with subject 7, name "X" and the default arguments gives
            // "SquareQpId=0,SubjectQpId=7,SubjectName=X,AlbumQpId=0,EnterSource=UnKnown,Auto=None".
            r.AppendFormat("{0}SquareQpId={1},SubjectQpId={2},SubjectName={3},AlbumQpId={4},EnterSource={5},Auto={6}"
                , string.Empty
                , sqpId
                , mSubjectQpId
                , mSubjectName
                , mAlbumQpId
                , mVodExtraData.mSourceType.ToString()
                , mVodExtraData.mAutoPlayType.ToString()
            );

            return r.ToString();
        }

        public static CommonVideoRequest CreateCommonVideoRequest(SquareInterface sif, long subjectQpId, string subjectName,
            VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown,
            AutoPlayType autotype = AutoPlayType.None)
        {
            // The three-argument constructor leaves mAlbumQpId at 0, which is how a Common request
            // differs from an Episode request in the summary.
            var r = new CommonVideoRequest(sif, subjectQpId, subjectName);
            r.mVodExtraData.mSourceType = sourceType;
            r.mRequestType = VideoRequestType.Common;
            r.mVodExtraData.mAutoPlayType = autotype;

            return r;
        }

        public static CommonVideoRequest CreateEpisodeVideoRequest(SquareInterface sif, long subjectQpId, string subjectName,
            long albumQpId, VideoWhereSourceType sourceType = VideoWhereSourceType.UnKnown, AutoPlayType autotype = AutoPlayType.None)
        {
            // The nested "mVodExtraData = { ... }" form does not create a new object. After the
            // constructor runs, it sets members on the instance already made by the field
            // initializer, and mRequestType is then tagged Episode.
            return new CommonVideoRequest(sif, subjectQpId, subjectName, albumQpId)
            {
                mVodExtraData =
                {
                    mSourceType = sourceType,
                    mAutoPlayType = autotype
                },
                mRequestType = VideoRequestType.Episode
            };
        }
    }
}
