/*
 * Holds the inputs for one download attempt: display names, album and episode metadata, view
 * angles, the chosen video and audio streams, and extra render data. Desc turns these into a
 * single log line. EqualsDownLoadData treats two attempts as the same download by metadata ids
 * alone. GetSDKMediaType picks one of the two metadata objects and turns its 3D and video-type
 * values into the media type the player SDK expects.
 */
using UnityEngine;
using UnityEngine.UI;

using brariVio;
using ValleTra.VideoModule;

namespace ValleTra.YKUI
{
    public class TryDownloadItemInputData
    {
        public string albumSubName = string.Empty;
        public string albumShortName = string.Empty;
        public string videoSubName = string.Empty;
        public string videoShortName = string.Empty;
        public string videoNumInfo = string.Empty;
        public PsIvrMeta mAlbumMeta = new PsIvrMeta();
        public PsIvrMeta mEpisodeMeta = new PsIvrMeta();
        public float viewAngleX;
        public float viewAngleY;
        public VideoStreamData mUserRealDownloadStreamData = new VideoStreamData();
        public AudioStreamData mUserRealDownloadAudioData = new AudioStreamData();
        public bool mDownloadEpisode;

        public DownLoadExtraData mUserRealdDownloadExtraData = new DownLoadExtraData();

        public string Desc()
        {
            // Seven fields are joined with '#' in a fixed order, so the two view angles come last
            // in the log text.
            string ret = string.Format("{0}#{1}#{2}#{3}#{4}#{5}#{6}", this.albumSubName, this.albumShortName, this.videoSubName, this.videoShortName, this.videoNumInfo, this.viewAngleX, this.viewAngleY);

            // A null stream object is logged as definition -1 and codec "None" instead of failing.
            return string.Format(" \n TryDownloadItemInputData AlbumQpid={0},EpisodeMeta={1},mPlayStreamSDK={2},TryDownloadEpisode={3},Desc={4},CodecType={5}",
                this.mAlbumMeta.QipuId(), this.mEpisodeMeta.QipuId(), this.mUserRealDownloadStreamData == null ? -1 : this.mUserRealDownloadStreamData.mDefinition,
                mDownloadEpisode, ret,
                this.mUserRealDownloadStreamData == null ? "None" : this.mUserRealDownloadStreamData.mCodecType.ToString());
        }

        /// <summary>
        /// Only the album and episode ids are compared; names, angles, streams and the episode flag
        /// are ignored, so attempts with different chosen streams still count as equal.
        /// </summary>
        public bool EqualsDownLoadData(TryDownloadItemInputData inputData)
        {
            if (inputData == null)
            {
                return false;
            }
            if (inputData.mAlbumMeta.QipuId() != this.mAlbumMeta.QipuId())
            {
                return false;
            }
            if (inputData.mEpisodeMeta.QipuId() != this.mEpisodeMeta.QipuId())
            {
                return false;
            }
            return true;
        }

        public int GetSDKMediaType()
        {
            // When the album and episode ids are equal, the album metadata is used; otherwise the
            // episode metadata decides the media type.
            PsIvrMeta meta = mAlbumMeta.QipuId() == mEpisodeMeta.QipuId() ? this.mAlbumMeta : this.mEpisodeMeta;
            int is3d = meta.Is3D();
            int typeof3d = meta.TypeOf3D();
            int videoType = meta.VideoType();
            // Only an Is3D value of exactly 1 is passed on as 3D.
            int sdkMediaType = brariVio.Tools.VideoPlayTools.GetSDKVideoType(is3d == 1, typeof3d, videoType);

            DordatorLog.LogInfo(YKDebugLogPrefix.s_videoDownloadCore, string.Format("TryDownloadItemInputData SDKMediaType is3d={0},typeof3D={1},videoType={2},sdkMediaType={3}", is3d, typeof3d, videoType, sdkMediaType));
            return sdkMediaType;
        }

        public string GetDownloadItemInputDataDebug
        {
            get
            {
                return this.Desc();
            }
        }

        public class DownLoadExtraData
        {
            public string mRenderType = string.Empty;

            public DownLoadExtraData()
            {
            }

            /// <summary>
            /// Puts the render type back to its initial empty value.
            /// </summary>
            public void ResetData()
            {
                mRenderType = string.Empty;
            }
        }
    }
}
