/*
 * Declares the callback contracts for video playback. VideoCallback bundles event notifications
 * (errors, ads, prepare, start and stop, seeks, buffering, frames, stream and audio track lists,
 * subtitles, live episode data) with query methods that return materials, brightness values, error
 * state and video type. IBitStreamListener is an internal, narrower contract holding only five
 * stream and bit-stream callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace brariVio
{
	/// <summary>
	/// Its five methods have the same names and signatures as five methods of VideoCallback, so one
	/// class can implement both interfaces with a single set of methods.
	/// </summary>
	internal interface IBitStreamListener
	{
		void OnVideoStreamListUpdated(string strMsg);
		void OnAudioStreamListUpdated(string strMsg);
		void OnBitStreamSelected(string strMsg);
		void OnBitStreamChanging(string strMsg);
		void OnBitStreamChanged(string strMsg);
	}

	public interface VideoCallback
	{
		void OnError(string msg);
		void OnAdStart();
		void OnAdEnd();
		void OnPrepared(System.Object param);
		void OnPreparedForSelectRenderHandler(System.Object param);
		void OnStarted(string msg);
		void OnPaused();
		void OnStopped();
		void OnCompleted(bool fromPreview);
		void OnSeekComplete();
		void OnSeekStarted(string position);
		void OnSeekEnded(string position);
		void OnBufferStart();
		void OnBufferEnd();
		void OnVideoSizeChanged(int width, int height);
		void OnUpdateBrightness(float brightness);
		void OnFrameAvailable(System.Object param);//把param的静态属性用在外界赋值
		void OnFrameUpdate(System.Object param);//TileBasedRender用来拿帧顺便生成视频切片
		void OnFrameAvailableUpdate(System.Object param);

		void OnVideoStreamListUpdated(string strMsg);
		void OnAudioStreamListUpdated(string strMsg);
		void OnBitStreamSelected(string strMsg);
		void OnPreviewInfoReady(int previewDuration);
		void OnBitStreamChanging(string strMsg);
		void OnBitStreamChanged(string strMsg);
		void OnLiveEpisodeDataReady(brariVio.struct_LiveUpdateInfor infor);
		void OnLiveUpdateEpisodeInfo(brariVio.struct_LiveUpdateInfor infor);
		void OnAudioTrackLanguageListUpdated(string audioTrackList);
		void OnAudioTrackLanguageSelected(int audioTrack);
		void OnAudioTrackChanged(int audioTrack);
		void OnVideoPlayerCreatedSuccess();
		void OnGotSubtitle(System.Object subTitle);
		void OnHeaderAndTailerInfoReady(long header, long tailer);
		void OnPlayNext(string msg);
		Material LeftVideoMaterial();
		Material RightVideoMaterial();
		System.Collections.Generic.List<Material> VideoMaterials();
		void SetTileTextures(List<Texture2D> textures);
		bool IsOnError();
		float GetBrightnessScale();
		float GetBrightness();
		bool IsGoingOn();
		/// <summary>
		/// 2d判断和转换
		/// </summary>
		/// <returns></returns>
		bool NeedConvertTo2d();
		VideoRenderType GetVideoType();
		Video3DType GetVideo3DType();
		/// <summary>
		/// When qpid is omitted it is 0; that default is fixed at each call site from this
		/// declaration.
		/// </summary>
		int GetSDKVideoRenderType(long qpid = 0);
	}
}
