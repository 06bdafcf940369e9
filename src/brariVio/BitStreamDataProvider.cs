/*
 * Keeps the player's lists of video and audio streams and the currently selected pair of streams.
 * Listener callbacks fill this state and query methods read it. The online callbacks receive JSON
 * strings, which they parse with Unity's JsonUtility. Both online list updates clear their list
 * before refilling it, and a selection callback then resolves the chosen streams against those
 * lists, so the lists must arrive before the selection. The offline callbacks append entries built
 * from plain arguments instead, and the offline selection takes the first entries as current.
 * ResetProvider returns every field to its empty state.
 */
using LibDordatorPlayerTypes;
using ValleTra;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace brariVio
{
    /// <summary>
    /// 码率数据提供者(可缓存，界面创建后调用等)
    /// </summary>
    public class BitStreamDataProvider : IBitStreamListener
    {
		/// <summary>
		/// Language id of the current audio stream; it changes only when a selection finds both
		/// streams in the lists.
		/// </summary>
		public string mLanguageId = string.Empty;
		/// <summary>
		/// Position of mCurVideoStream in mVideoStreams, or -1 when nothing is selected or when the
		/// current stream was built outside the list.
		/// </summary>
		public int mCurVideoStreamIndex = -1;
		public VideoStreamData mCurVideoStream;
		public AudioStreamData mCurAudioStream;
		public List<VideoStreamData> mVideoStreams = new List<VideoStreamData>();
		public List<AudioStreamData> mAudioStreams = new List<AudioStreamData>();
		/// <summary>
		/// Subset of mAudioStreams holding one Common-type entry per language id, filled by
		/// OnAudioStreamListUpdated.
		/// </summary>
		public List<AudioStreamData> mLanguageAudioStreams = new List<AudioStreamData>();
		//语言类型列表
		public List<AudioStreamData> LanguageAudioStreamList
		{
			get{
				return mLanguageAudioStreams;
			}
		}
		//码率流数量
		public int VideoStreamCount
        {
			get{
				return mVideoStreams.Count;
			}
		}
		//根据码率索引取码率信息
		public VideoStreamData GetVideoStreamDataByIndex(int index){
			// Valid indices run from 0 to Count-1; with three streams, an index of 3 or -1 yields
			// null.
			if((index <= mVideoStreams.Count - 1) && (index >= 0)){
				return mVideoStreams[index];
			}
			return null;
		}
		//当前码率
		public VideoStreamData CurVideoStreamData
        {
			get{
				return mCurVideoStream;
			}
       	}
		//当前音频数据
		public AudioStreamData CurAudioStreamData
        {
			get{
				return mCurAudioStream;
			}
		}
		//当前码率索引
		public int CurVideoStreamIndex{
			get{
				return mCurVideoStreamIndex;
			}
			set{
				mCurVideoStreamIndex = value;
			}
		}
		//根据编码类型找码率数据
		public VideoStreamData FindFirstVideoStream(VideoStream.CodecType codecType)
		{
			VideoStreamData result = null;
			if ((mVideoStreams == null) || (mVideoStreams.Count == 0))
			{
				result = null;
			}
			else
			{
				// Returns the first match in list order; after OnVideoStreamListUpdated sorts the
				// list, that is the highest definition with this codec.
				for (int i = 0; i < mVideoStreams.Count; i++)
				{
					if (mVideoStreams[i].mCodecType == codecType)
					{
						result = mVideoStreams[i];
						break;
					}
				}
			}
			return result;
		}
		//构找码率数据
		public int IndexOfVideoStream(VideoStreamData vs)
		{
			if (vs == null)
			{
				return -1;
			}
			// Relies on List.IndexOf, so a match follows VideoStreamData's equality.
			return mVideoStreams.IndexOf(vs);
		}
		//根据索引取视频清晰度类型
		public int PlayerDefinition(int index)
		{
			VideoStreamData videostreamdata = GetVideoStreamDataByIndex(index);
			if (videostreamdata != null)
			{
				return videostreamdata.mDefinition;
			}
			return 0;
		}
		//根据索引取视频是否是VIP
		public bool PlayerDefinitionIsVip(int index)
		{
			VideoStreamData videostreamdata = GetVideoStreamDataByIndex(index);
			if (videostreamdata != null)
			{
				return videostreamdata.mIsVip;
			}
			return false;
		}
		//根据索引取视频编码类型
		public VideoStream.CodecType PlayerDefinitionCodeType(int index)
		{
			VideoStreamData videostreamdata = GetVideoStreamDataByIndex(index);
			if (videostreamdata != null)
			{
				return videostreamdata.mCodecType;
			}
			// Fallback codec when the index is out of range.
			return VideoStream.CodecType.H264;
		}
		//取视频码率流数据
		public VideoStreamData FindVideoStream(int definition)
		{
			// Matches on definition alone, so the first entry with that definition wins whatever
			// its codec.
			for (int i = 0; i < mVideoStreams.Count; i++)
			{
				if (mVideoStreams[i].mDefinition == definition)
				{
					return mVideoStreams[i];
				}
			}
			return null;
		}
		//根据清晰度和编码类型找视频数据
		public VideoStreamData FindVideoStream(int definition, VideoStream.CodecType codecType)
		{
			for (int i = 0; i < mVideoStreams.Count; i++)
			{
				if ((mVideoStreams[i].mDefinition == definition) && (mVideoStreams[i].mCodecType == codecType))
				{
					return mVideoStreams[i];
				}
			}
			return null;
		}
		//根据语言id和音频类型找音频数据
		public AudioStreamData FindAudioStreamWithDolby(string languageId, VideoStream.AudioType audioType)
		{
			DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("find languageId:{0},audioType:{1},mAudioStreams.Count:{2}", languageId, audioType, mAudioStreams.Count));
			for (int i = 0; i < mAudioStreams.Count; i++)
			{
				AudioStreamData audiostreamdata = mAudioStreams[i];
				// Channel type is ignored here; the first entry in list order with a matching
				// language and type is returned.
				if (audiostreamdata.mLanguageId.Equals(languageId) && (audiostreamdata.mAudioType == audioType))
				{
					return audiostreamdata;
				}
			}
			return null;
		}
		//根据语言id和音频类型、音频声道找音频数据
		public AudioStreamData FindAudioStream(string languageId, VideoStream.AudioType audioType, VideoStream.AudioChannelType channelType)
		{
			DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("find languageId:{0},audioType:{1},channelType:{2},mAudioStreams.Count:{3}", languageId, audioType, channelType, mAudioStreams.Count));
			for (int i = 0; i < mAudioStreams.Count; i++)
			{
				AudioStreamData audiostreamdata = mAudioStreams[i];
				// All three fields must match; otherwise the result is null.
				if (audiostreamdata.mLanguageId.Equals(languageId) && (audiostreamdata.mAudioType == audioType) && (audiostreamdata.mChannelType == channelType))
				{
					return audiostreamdata;
				}
			}
			return null;
		}
		//重置码率相关数据
		public void ResetProvider()
		{
			mLanguageId = string.Empty;
			mCurVideoStreamIndex = -1;
			mCurVideoStream = null;
			mCurAudioStream = null;
			// The lists are cleared, not replaced, so any caller holding a reference to them, such
			// as LanguageAudioStreamList, sees them empty.
			mVideoStreams.Clear();
			mAudioStreams.Clear();
			mLanguageAudioStreams.Clear();
		}
		//判断当前语言是否含杜比音效
		public bool HasDolbyAudio()
		{
			if (mCurAudioStream != null)
			{
				for (int i = 0; i < mAudioStreams.Count; i++)
				{
					// Looks for a Dolby entry that shares the current stream's language id, not
					// for any Dolby entry at all.
					if (mAudioStreams[i].mLanguageId.Equals(mCurAudioStream.mLanguageId) && (mAudioStreams[i].mAudioType == VideoStream.AudioType.Dolby))
					{
						return true;
					}
				}
			}
			else
			{
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, "GlobalVideoDolbyEnabled() [WARNING] SDK Stream List is Empty");
			}
			return false;
		}
		//更新展示清晰度的应用接口
		public void UpdateShowNameAndAppCtrl(bool isPanorama, bool is3DVideo, bool isLive, bool isSport)
		{
			// Delegates to each stream; only entries already in the list are updated, so later
			// additions miss these flags.
			for (int i = 0; i < mVideoStreams.Count; i++)
			{
				mVideoStreams[i].UpdateShowNameAndAppCtrl(isPanorama, is3DVideo, isLive, isSport);
			}
		}
		//打印所有视频码率数据
		public void PrintVideoStreamList()
		{
			for (int i = 0; i < mVideoStreams.Count; i++)
			{
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, mVideoStreams[i].ToString());
			}
		}
		//打印所有音频数据
		public void PrintAudioStreamList()
		{
			for (int i = 0; i < mAudioStreams.Count; i++)
			{
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, mAudioStreams[i].ToString());
			}
		}
        //重写IBitStreamListener
		public void OnOfflineBitStreamSelected(int definition, VideoStream.CodecType codecType, bool isVip, VideoStream.AudioType andioType)
		{
			VideoStreamData video = new VideoStreamData();
			video.mDefinition = definition;
			video.mCodecType = codecType;
			video.mIsVip = isVip;
			// Appends without clearing, so repeated offline selections build up entries.
			this.mVideoStreams.Add(video);
			AudioStreamData audio = new AudioStreamData();
			audio.mAudioType = andioType;
			// The audio entry carries only its type; its language and channel keep the
			// AudioStreamData defaults.
			mAudioStreams.Add(audio);
			DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("OnOfflineBitStreamSelected mDefinition:{0},mCodecType:{1},mCodecType:{2},andioType{3},mVideoStreamsCount{4}", definition, codecType, isVip, andioType, mVideoStreams.Count));
			EventMgr.TriggerEvent(EventMgr.InitVideoSteam);
			// Runs after the event is triggered, so InitVideoSteam handlers still see the previous
			// current streams.
			OnCurOfflineBitStreamChanged();
		}
        //当前播放的音视频数据改变
		private void OnCurOfflineBitStreamChanged()
		{
			// Always takes entry 0 of each list, the earliest one added since the last clear. This
			// needs both lists to be non-empty, which the appends just before the call ensure.
			this.mCurVideoStreamIndex = 0;
			this.mCurVideoStream = this.mVideoStreams[0];
			this.mCurAudioStream = this.mAudioStreams[0];
		}
        //码率改变
		private void OnCurBitStreamChanged(string strMsg, string why)
		{
			// The current state is cleared first, so a null or unparsable message leaves no
			// selection and an index of -1.
			mCurVideoStream = null;
			mCurAudioStream = null;
			mCurVideoStreamIndex = -1;
			IBitStream bitStream = null;
			if (!string.IsNullOrEmpty(strMsg))
			{
				bitStream = JsonUtility.FromJson<IBitStream>(strMsg);
				if ((bitStream != null) && (bitStream.videoStream != null) && (bitStream.audioStream != null))
				{
					// The video stream is looked up by definition only; the codec in the message
					// is not compared.
					this.mCurVideoStream = this.FindVideoStream(bitStream.videoStream.definition);
					// Triggered before the audio lookup below, so handlers see mCurAudioStream as
					// null at this point.
					EventMgr.TriggerEvent(EventMgr.ChangeCurVideoSteam);
					// Casts the integer fields of the message to the enum types; a combination
					// that is not in mAudioStreams gives null.
					this.mCurAudioStream = this.FindAudioStream(bitStream.audioStream.languageId, (VideoStream.AudioType)bitStream.audioStream.audioType, (VideoStream.AudioChannelType)bitStream.audioStream.channelType);
					DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("OnCurOfflineBitStreamChanged mCurAudioStream.mAudioType:{0}", (this.mCurAudioStream == null) ? "null" : this.mCurAudioStream.mAudioType.ToString()));
				}
				else
				{
					PrintfFromJsonError(strMsg, why);
				}
			}
			else
			{
				DordatorLog.LogError(DebugPrefix.s_videoStream, string.Format("{0} SDK strMsg is Null", why), false);
			}
			// The index and mLanguageId change only when both lookups succeed; otherwise
			// mLanguageId keeps its previous value.
			if ((this.mCurAudioStream != null) && (this.mCurVideoStream != null))
			{
				this.mCurVideoStreamIndex = this.mVideoStreams.IndexOf(this.mCurVideoStream);
				this.mLanguageId = this.mCurAudioStream.mLanguageId;
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("{0} Select:{1},Index={2}", why, this.mCurVideoStream.ToString(), this.mCurVideoStreamIndex));
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("{0} Select:{1}", why, this.mCurAudioStream.ToString()));
			}
			else
			{
				DordatorLog.LogError(DebugPrefix.s_videoStream, string.Format("{0} SDK Select VideoStream Not in List Use SDK Select VideoStream Or AudioStream for CurrentVideoStreamData", why), false);
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("{0} Error Select Audio->{1},Video->{2}", new object[]
				{
					why,
					(this.mCurAudioStream == null) ? "null" : this.mCurAudioStream.ToString(),
					(this.mCurVideoStream == null) ? "null" : this.mCurVideoStream.ToString()
				}));
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("{0} SDK {1}", why, (bitStream != null && bitStream.audioStream != null) ? bitStream.audioStream.ToString() : "null"));
				DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("{0} SDK {1}", why, (bitStream != null && bitStream.videoStream != null) ? bitStream.videoStream.ToString() : "null"));
				// A stream that is missing is built directly from the message data, so a current
				// stream still exists even though it is not in the list.
				if ((this.mCurVideoStream == null) && (bitStream != null) && (bitStream.videoStream != null))
				{
					this.mCurVideoStream = new VideoStreamData();
					VideoStreamData.ConvertFromSDK(bitStream.videoStream, this.mCurVideoStream, true);
				}
				if ((this.mCurAudioStream == null) && (bitStream != null) && (bitStream.audioStream != null))
				{
					this.mCurAudioStream = new AudioStreamData();
					AudioStreamData.ConvertFromSDK(bitStream.audioStream, this.mCurAudioStream);
				}
				// The index stays -1 even if the video stream was found in the list, because this
				// branch also runs when only the audio lookup failed.
				this.mCurVideoStreamIndex = -1;
			}
		}
		public void OnBitStreamSelected(string strMsg)
		{
			// The selection is resolved first, so InitVideoSteam handlers read the new current
			// streams.
			OnCurBitStreamChanged(strMsg, "OnBitStreamSelected()");
			EventMgr.TriggerEvent(EventMgr.InitVideoSteam);
		}
		/// <summary>
		/// Appends one entry per call, without clearing or sorting, unlike the online update.
		/// </summary>
		public void OnOfflineVideoStreamListUpdated(int definition, VideoStream.CodecType codecType, bool isVip)
		{
			VideoStreamData video = new VideoStreamData();
			video.mDefinition = definition;
			video.mCodecType = codecType;
			video.mIsVip = isVip;
			mVideoStreams.Add(video);
			DordatorLog.LogInfo(DebugPrefix.s_videoStream, string.Format("OnOfflineVideoStream mDefinition:{0},mCodecType:{1},mCodecType:{2},mVideoStreamsCount{3}", definition, codecType, isVip, mVideoStreams.Count));
		}
		public void OnVideoStreamListUpdated(string strMsg)
		{
			mVideoStreams.Clear();
			// The literal text "null" is treated as empty as well; the list has already been
			// cleared either way.
			if ((!string.IsNullOrEmpty(strMsg)) && (!strMsg.Equals("null")))
			{
				IVideoStreamList videoStreamList = JsonUtility.FromJson<IVideoStreamList>(strMsg);
				if (videoStreamList != null)
				{
					for (int i = 0; i < videoStreamList.videoStreamList.Count; i++)
					{
						// Which definitions are dropped depends on displayEightStr: four values
						// are skipped when it is false, and only the first two of them when it is
						// true.
						if (!PosterTextAndSizeUtils.displayEightStr)
						{
							if (videoStreamList.videoStreamList[i].definition == 0x3E || 
								videoStreamList.videoStreamList[i].definition == 0x52 || 
								videoStreamList.videoStreamList[i].definition == 0x50 || 
								videoStreamList.videoStreamList[i].definition == 0x3c)
							{
								continue;
							}
						}
						else
						{
							if (videoStreamList.videoStreamList[i].definition == 0x3E || 
								videoStreamList.videoStreamList[i].definition == 0x52)
							{
								continue;
							}
						}
						VideoStreamData vSream = new VideoStreamData();
						// Each kept SDK entry is converted into a new VideoStreamData before it is
						// added.
						VideoStreamData.ConvertFromSDK(videoStreamList.videoStreamList[i], vSream, true);
						this.mVideoStreams.Add(vSream);
					}
					//根据强弱顺序排序
					this.mVideoStreams.Sort(delegate(VideoStreamData s1, VideoStreamData s2)
					{
						if (s1.mDefinition < s2.mDefinition)
						{
							return 1;
						}
						if (s1.mDefinition <= s2.mDefinition)
						{
							return 0;
						}
						return -1;
					});
				}
				else
				{
					PrintfFromJsonError(strMsg, "OnVideoStreamListUpdated()");
				}
			}
			else
			{
				DordatorLog.LogError(DebugPrefix.s_videoStream, "OnVideoStreamListUpdated strMsg is Null", true);
			}
		}
		//指定清晰度设为VIP
		private void FixFps(VideoStreamData vs)
		{
			// Sets the VIP flag only for definition 27 and leaves other streams unchanged.
			if (vs.mDefinition == 27)
			{
				vs.mIsVip = true;
			}
		}
		/// <summary>
		/// Compares language ids only, scanning from the end, so entries of different types or
		/// channels that share a language count as the same.
		/// </summary>
		public static bool AudioStreamDataListContain(List<AudioStreamData> audioStreams, AudioStreamData audioStream)
		{
			int i = audioStreams.Count - 1;
			while (i >= 0)
			{
				if (audioStreams[i].mLanguageId.Equals(audioStream.mLanguageId))
				{
					return true;
				}
				i--;
			}
			return false;
		}
		public void OnAudioStreamListUpdated(string strMsg)
		{
			// Both lists are cleared before parsing, so a failed or empty message leaves them
			// empty.
			mAudioStreams.Clear();
			mLanguageAudioStreams.Clear();
			if ((!string.IsNullOrEmpty(strMsg)) && (!strMsg.Equals("null")))
			{
				IAudioStreamList audioStreamList = JsonUtility.FromJson<IAudioStreamList>(strMsg);
				if (audioStreamList != null)
				{
					for (int i = 0; i < audioStreamList.audioStreamList.Count; i++)
					{
						AudioStreamData audioStream = new AudioStreamData();
						AudioStreamData.ConvertFromSDK(audioStreamList.audioStreamList[i], audioStream);
						this.mAudioStreams.Add(audioStream);
						// Only Common-type streams feed the language list, and only the first one
						// seen for each language id.
						if ((audioStream.mAudioType == VideoStream.AudioType.Common) && !AudioStreamDataListContain(this.mLanguageAudioStreams, audioStream))
						{
							this.mLanguageAudioStreams.Add(audioStream);
						}
					}
				}
				else
				{
					PrintfFromJsonError(strMsg, "OnAudioStreamListUpdated()");
				}
			}
			else
			{
				DordatorLog.LogError(DebugPrefix.s_videoStream, "OnAudioStreamUpdated strMsg is Null", true);
			}
		}
		/// <summary>
		/// Appends one entry holding only the audio type; mLanguageAudioStreams is not touched.
		/// </summary>
		public void OnOfflineAudioStreamListUpdated(VideoStream.AudioType audioType)
		{
			AudioStreamData audioStream = new AudioStreamData();
			audioStream.mAudioType = audioType;
			mAudioStreams.Add(audioStream);
		}
		public void OnBitStreamChanging(string strMsg)
		{
			ISwitchingIBitStream switchingIBitStream = null;
			if (!string.IsNullOrEmpty(strMsg))
			{
				// The parsed object is not stored; this callback changes no state and only logs
				// when the message is empty or cannot be parsed.
				switchingIBitStream = JsonUtility.FromJson<ISwitchingIBitStream>(strMsg);
				if(!(switchingIBitStream != null)){
					PrintfFromJsonError(strMsg, "OnBitStreamChanging()");
				}
			}
			else
			{
				DordatorLog.LogError(DebugPrefix.s_videoStream, "OnBitStreamChanging strMsg is Null", false);
			}
		}
		public void OnBitStreamChanged(string strMsg)
		{
			// Unlike OnBitStreamSelected, it triggers no InitVideoSteam event afterwards.
			OnCurBitStreamChanged(strMsg, "OnBitStreamChanged()");
		}
		/// <summary>
		/// Logs the label passed as str, followed by the raw message passed as error.
		/// </summary>
		private void PrintfFromJsonError(string error, string str)
		{
			DordatorLog.LogError(DebugPrefix.s_videoStream, string.Format("From Json Error:{0}->{1}", str, error), false);
		}
		
	}
}
