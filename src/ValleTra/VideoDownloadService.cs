/*
 * Runs offline video downloads. Each download pairs a VideoDownloadTaskInfo record, which ToJson
 * writes out and FromJson reads back, with a VideoDownloadTaskImp that passes start, pause, stop,
 * reset and remove requests to the abstract SDK* and DB* hooks of the subclass that Create picks.
 * Two background threads order the work. The task thread runs SDK calls and database writes from
 * mTaskActionQueue once DBInit succeeds, and it first re-adds unfinished tasks. The data thread
 * runs list changes and scheduling from mDataActionQueue once the task thread is ready, and it
 * starts a one-second storage timer. Per-task messages of the form "type;value" update status,
 * progress and the database. At most 5 tasks run for VIP users and 1 otherwise, and UI work is
 * posted to the main thread through Update events.
 */
using System;
using Eppy;
using System.Threading;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using brariVio;
using brariVio.Tools;
using ValleTra.YKUI;
using LitJson;
using LibDordatorPlayerTypes;
using Newtonsoft.Json;
using Passport;
using UnityEngine;
namespace ValleTra
{
public abstract class VideoDownloadService : VRService
{
	/// <summary>
	/// Limits on how many downloads may run at once. GetMaxTaskNum returns the same two values as
	/// literals (5 when IsVip is true, 1 otherwise), so changing these constants alone does not
	/// change the limit the scheduler uses.
	/// </summary>
	public const int VIP_TASK_COUNT = 5;
	public const int COMMON_TASK_COUNT = 1;
	/// <summary>
	/// RefreshMeta treats a record as expired when the current timestamp minus updateTime is larger
	/// than this value. 86,400,000 equals 24 × 60 × 60 × 1000, so the window is one day if
	/// TimerService.GetTimeStamp counts milliseconds.
	/// </summary>
	private const long _oneDay = 86400000;
	/// <summary>
	/// OnStatusChanged is raised through VideoDownloadTaskImp.NotifyStatusChanged after a task's
	/// status or progress changes. OnSDKBitStreamDataDown receives the stream list after
	/// OnSDKBitStreamInfoMsg has parsed, filtered and sorted it.
	/// </summary>
	public delegate void OnStatusChanged(VideoDownloadService.VideoDownloadTask task);
	public delegate void OnBitStreamDataDown(VideoDownloadService.BitStreamData data);
	public delegate void OnSDKBitStreamDataDown(IBitStreamDownLoad data);
	/// <summary>
	/// One stream option, held as six plain int fields so it can be serialized.
	/// SetBitStreamItemData sets all six in one call, and GetDebugInfo formats them for logs.
	/// </summary>
	[Serializable]
	public class BitStreamItem
	{
		public int Definition;
		public int isVip;
		public int CtrlType;
		public int AudioType;
		public int CodecType;
		public int PlayType;

		public void SetBitStreamItemData(int def, int vip, int ctrl, int audio, int codec, int play)
		{
			this.Definition = def;
			this.isVip = vip;
			this.CtrlType = ctrl;
			this.AudioType = audio;
			this.CodecType = codec;
			this.PlayType = play;
		}

		public string GetDebugInfo()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("SDK Defination={0},isVip={1},CtrlType={2},AudioType={3},CodecType={4},PlayType={5}", new object[]
			{
				this.Definition,
				this.isVip,
				this.CtrlType,
				this.AudioType,
				this.CodecType,
				this.PlayType
			});
			return stringBuilder.ToString();
		}
	}
	/// <summary>
	/// A stream list together with a status code and a message. SortWithBitStream reorders the list
	/// in place by Definition.
	/// </summary>
	[Serializable]
	public class BitStreamData
	{
		public int status;
        public List<VideoDownloadService.BitStreamItem> BitStream;
		public string msg;

		public void SortWithBitStream()
		{
            if (this.BitStream != null)
			{
                // The comparator returns 1 when s1 has the lower Definition, so the list ends in
                // descending order: Definitions 2, 5, 4 become 5, 4, 2. Equal definitions compare
                // as 0, and List.Sort is not stable, so their relative order may change. A null
                // list is left untouched.
                this.BitStream.Sort(delegate(VideoDownloadService.BitStreamItem s1, VideoDownloadService.BitStreamItem s2)
				{
					if (s1.Definition < s2.Definition)
					{
						return 1;
					}
					if (s1.Definition > s2.Definition)
					{
						return -1;
					}
					return 0;
				});
			}
		}
	}
	/// <summary>
	/// Handle to a download task that is given to callers of AddTask and GetTasks. RemoveTask casts
	/// the handle back to VideoDownloadTaskImp.
	/// </summary>
	public interface VideoDownloadTask
	{
		VideoDownloadService.VideoDownloadTaskInfo GetTaskInfo();
		void SetCallback(VideoDownloadService.OnStatusChanged statusCallback);
		void Start();
		void Pause();
		void Stop();
		void ReAdd();
		int GetSpeed();
	}
	/// <summary>
	/// Flat record for one download: album and episode metadata, the chosen stream (definition,
	/// codec, HDR, audio), file path and size, progress, and two statuses. DataStatus follows the
	/// downloader state. UiStatus is what the list displays, and it adds values for waiting and for
	/// specific failures. Album, episode and bitStream together identify a task.
	/// </summary>
	public class VideoDownloadTaskInfo
	{
		/// <summary>
		/// Stays -1 until InitByPsIvrMeta or FromJson sets it.
		/// </summary>
		public long episodeId = -1L;
		public string title = string.Empty;
		public long albumId;
		public int episodeCount;
		public long duraion;
		/// <summary>
		/// percent runs from 0 to 100, and percentExact counts hundredths of a percent from 0 to
		/// 10000. Both are set from ProgressChange messages.
		/// </summary>
		public uint percent;
		public string pic = string.Empty;
		public string resPic = string.Empty;
		public string verticalPic = string.Empty;
		public PosterMarkFlag vipInfo;
		public Video3DType video3DType;
		public VideoRenderType videoPanoramaType;
		public uint chnId;
		public uint sourceCode;
		public string movieHallId = string.Empty;
		public string filePath = string.Empty;
		public ulong fileSize;
		public int speed;
		public int addSpeedByVip;
		public long createTime;
		public long updateTime;
		public VideoDownloadTaskUIStatus UiStatus;
		public DownloadState DataStatus;
		public string version = string.Empty;
		public uint order;
		public string time = string.Empty;
		public PosterMarkFlag _3DInfo;
		/// <summary>
		/// -1 means not yet computed. FromJson derives it from the panorama and 3D types when the
		/// stored JSON lacks it, and InitByPsIvrMeta computes it from episode metadata.
		/// </summary>
		public int SDKVideoType = -1;
		public string albumSubName = string.Empty;
		public string albumShortName = string.Empty;
		public VideoStream.AudioType audioType;
		public string episodePic = string.Empty;
		public string episodeResPic = string.Empty;
		public string episodeVerticalPic = string.Empty;
		public string episodeNumInfo = string.Empty;
		public string episodeShortName = string.Empty;
		public string episodeSubName = string.Empty;
		public PosterMarkFlag episodeVipInfo;
		public PosterMarkFlag episode3DInfo;
		public float episodeViewAngleX;
		public float episodeViewAngleY;
		public uint percentExact;
		public int bitStream;
		public VideoStream.CtrlType streamisVip = VideoStream.CtrlType.NONE;
		public VideoStream.CodecType streamCodecType;
		public string mRenderType = string.Empty;
		public int hdrType;
		public VideoStream.AudioChannelType channelType = VideoStream.AudioChannelType.AudioChannelType_Stereo;
		public string languageId = string.Empty;
		public int albumIsExcl;
		public int albumIsDordatorPro;
		public int episodeIsExcl;
		public int episodeIsDordatorPro;
		public string albumMaxResolution = string.Empty;
		public string episodeMaxResolution = string.Empty;
		public int isMemberOnlyDown;
		public string vipType = string.Empty;
		public bool album_isVip;
		public bool album_isVod;
		public bool album_isCoupon;
		public bool album_isPkg;
		public bool episode_isVip;
		public bool episode_isVod;
		public bool episode_isCoupon;
		public bool episode_isPkg;
		/// <summary>
		/// Combines the four album payment flags into one AuthVideoVipType through
		/// DORDATORDataUtil. GetEpisodeVipType does the same with the episode flags.
		/// </summary>
		public AuthVideoVipType GetAlbumVipType()
		{
			return DORDATORDataUtil.GetAuthVideoVipType(this.album_isVip, this.album_isVod, this.album_isCoupon, this.album_isPkg);
		}
		public AuthVideoVipType GetEpisodeVipType()
		{
			return DORDATORDataUtil.GetAuthVideoVipType(this.episode_isVip, this.episode_isVod, this.episode_isCoupon, this.episode_isPkg);
		}
		/// <summary>
		/// Only a COMPLETE DataStatus counts as playable. UiStatus is not checked, so a record
		/// displayed as Complete with any other DataStatus is not playable.
		/// </summary>
		public bool IsPlayable()
		{
			return this.DataStatus == DownloadState.DownloadState_COMPLETE;
		}
		/// <summary>
		/// Writes each persisted field under the key FromJson reads, including "duraion" as
		/// spelled, "status" for UiStatus and "dataStatus" for DataStatus. Renaming a key stops
		/// existing records from loading that value. LitJson JsonData holds int, long, double,
		/// string and bool, so unsigned fields are widened to long, fileSize is stored as double,
		/// and enums and bools are stored as ints.
		/// </summary>
		public string ToJson()
		{
			JsonData jsonData = new JsonData();
			jsonData["albumId"] = this.albumId;
			jsonData["bitStream"] = this.bitStream;
			jsonData["isVip"] = (int)this.vipInfo;
			jsonData["episodeId"] = this.episodeId;
			jsonData["episodeCount"] = this.episodeCount;
			// Null strings in this first group are written as empty strings, so FromJson's
			// ToString calls get a string back.
			jsonData["title"] = (string.IsNullOrEmpty(this.title) ? string.Empty : this.title);
			jsonData["duraion"] = this.duraion;
			jsonData["video3DType"] = (int)this.video3DType;
			jsonData["videoPanoramaType"] = (int)this.videoPanoramaType;
			jsonData["pic"] = (string.IsNullOrEmpty(this.pic) ? string.Empty : this.pic);
			jsonData["resPic"] = (string.IsNullOrEmpty(this.resPic) ? string.Empty : this.resPic);
			jsonData["verticalPic"] = (string.IsNullOrEmpty(this.verticalPic) ? string.Empty : this.verticalPic);
			jsonData["chnId"] = (long)this.chnId;
			jsonData["sourceCode"] = (long)this.sourceCode;
			jsonData["movieHallId"] = (string.IsNullOrEmpty(this.movieHallId) ? string.Empty : this.movieHallId);
			jsonData["filePath"] = (string.IsNullOrEmpty(this.filePath) ? string.Empty : this.filePath);
			jsonData["fileSize"] = (double)this.fileSize;
			jsonData["speed"] = this.speed;
			jsonData["createTime"] = this.createTime;
			jsonData["status"] = (int)this.UiStatus;
			jsonData["percent"] = (long)this.percent;
			jsonData["album_isVip"] = Convert.ToInt32(this.album_isVip);
			jsonData["album_isVod"] = Convert.ToInt32(this.album_isVod);
			jsonData["album_isCoupon"] = Convert.ToInt32(this.album_isCoupon);
			jsonData["album_isPkg"] = Convert.ToInt32(this.album_isPkg);
			jsonData["episode_isVip"] = Convert.ToInt32(this.episode_isVip);
			jsonData["episode_isVod"] = Convert.ToInt32(this.episode_isVod);
			jsonData["episode_isCoupon"] = Convert.ToInt32(this.episode_isCoupon);
			jsonData["episode_isPkg"] = Convert.ToInt32(this.episode_isPkg);
			jsonData["time"] = this.time;
			jsonData["order"] = (long)this.order;
			jsonData["_3DInfo"] = (int)this._3DInfo;
			jsonData["SDKVideoType"] = this.SDKVideoType;
			jsonData["audioType"] = (int)this.audioType;
			jsonData["albumSubName"] = this.albumSubName;
			jsonData["albumShortName"] = this.albumShortName;
			jsonData["episodePic"] = this.episodePic;
			jsonData["episodeResPic"] = this.episodeResPic;
			jsonData["episodeVerticalPic"] = this.episodeVerticalPic;
			jsonData["episodeNumInfo"] = this.episodeNumInfo;
			jsonData["episodeShortName"] = this.episodeShortName;
			jsonData["episodeSubName"] = this.episodeSubName;
			jsonData["episodeVipInfo"] = (int)this.episodeVipInfo;
			jsonData["episode3DInfo"] = (int)this.episode3DInfo;
			jsonData["episodeViewAngleX"] = (double)this.episodeViewAngleX;
			jsonData["episodeViewAngleY"] = (double)this.episodeViewAngleY;
			jsonData["percentExact"] = (long)this.percentExact;
			jsonData["streamisVip"] = (int)this.streamisVip;
			jsonData["streamCodecType"] = (int)this.streamCodecType;
			jsonData["dataStatus"] = (int)this.DataStatus;
			jsonData["version"] = this.version;
			jsonData["albumMaxResolution"] = this.albumMaxResolution;
			jsonData["episodeMaxResolution"] = this.episodeMaxResolution;
			jsonData["isMemberOnlyDown"] = this.isMemberOnlyDown;
			jsonData["vipType"] = this.vipType;
			jsonData["languageId"] = this.languageId;
			jsonData["channelType"] = (int)this.channelType;
			jsonData["hdrType"] = this.hdrType;
			jsonData["mRenderType"] = this.mRenderType;
			jsonData["updateTime"] = this.updateTime;
			jsonData["episodeIsDordatorPro"] = this.episodeIsDordatorPro;
			jsonData["episodeIsExcl"] = this.episodeIsExcl;
			jsonData["albumIsDordatorPro"] = this.albumIsDordatorPro;
			jsonData["albumIsExcl"] = this.albumIsExcl;
			return jsonData.ToJson();
		}
		/// <summary>
		/// Parses a record in the format ToJson writes. The keys up to "percent" are required. A
		/// missing key or a bad number throws, the exception is logged, and the fields after the
		/// failing key keep their old values, so the object can end up partly filled. Later keys
		/// are optional. When absent they either leave the field's default or copy a related field
		/// that was already read.
		/// </summary>
		public void FromJson(string json)
		{
			// Logs through the service from VRServiceManager, so that service must already exist
			// before any record is parsed.
			VRServiceManager.GetVideoDownloadService().LogDebugInfo(string.Format("VideoDownloadTaskInfo.FromJson : ({0})", json));
			try
			{
				JsonData jsonData = JsonMapper.ToObject(json);
				this.albumId = long.Parse(jsonData["albumId"].ToString());
				this.bitStream = int.Parse(jsonData["bitStream"].ToString());
				this.vipInfo = (PosterMarkFlag)int.Parse(jsonData["isVip"].ToString());
				this.episodeId = long.Parse(jsonData["episodeId"].ToString());
				// When a "tvId" key is present, it replaces the episodeId read from "episodeId"
				// just above.
				if (((IDictionary)jsonData).Contains("tvId"))
				{
					this.episodeId = long.Parse(jsonData["tvId"].ToString());
				}
				this.episodeCount = int.Parse(jsonData["episodeCount"].ToString());
				this.title = jsonData["title"].ToString();
				this.duraion = long.Parse(jsonData["duraion"].ToString());
				this.video3DType = (Video3DType)int.Parse(jsonData["video3DType"].ToString());
				this.videoPanoramaType = (VideoRenderType)int.Parse(jsonData["videoPanoramaType"].ToString());
				this.pic = jsonData["pic"].ToString();
				this.resPic = jsonData["resPic"].ToString();
				this.verticalPic = jsonData["verticalPic"].ToString();
				this.chnId = uint.Parse(jsonData["chnId"].ToString());
				this.sourceCode = uint.Parse(jsonData["sourceCode"].ToString());
				this.movieHallId = jsonData["movieHallId"].ToString();
				this.filePath = jsonData["filePath"].ToString();
				this.fileSize = ulong.Parse(jsonData["fileSize"].ToString());
				this.speed = int.Parse(jsonData["speed"].ToString());
				this.createTime = long.Parse(jsonData["createTime"].ToString());
				this.UiStatus = (VideoDownloadTaskUIStatus)int.Parse(jsonData["status"].ToString());
				this.percent = uint.Parse(jsonData["percent"].ToString());
				if (((IDictionary)jsonData).Contains("album_isVip"))
				{
					this.album_isVip = Convert.ToBoolean(int.Parse(jsonData["album_isVip"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("album_isVod"))
				{
					this.album_isVod = Convert.ToBoolean(int.Parse(jsonData["album_isVod"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("album_isCoupon"))
				{
					this.album_isCoupon = Convert.ToBoolean(int.Parse(jsonData["album_isCoupon"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("album_isPkg"))
				{
					this.album_isPkg = Convert.ToBoolean(int.Parse(jsonData["album_isPkg"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("episode_isVip"))
				{
					this.episode_isVip = Convert.ToBoolean(int.Parse(jsonData["episode_isVip"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("episode_isVod"))
				{
					this.episode_isVod = Convert.ToBoolean(int.Parse(jsonData["episode_isVod"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("episode_isCoupon"))
				{
					this.episode_isCoupon = Convert.ToBoolean(int.Parse(jsonData["episode_isCoupon"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("episode_isPkg"))
				{
					this.episode_isPkg = Convert.ToBoolean(int.Parse(jsonData["episode_isPkg"].ToString()));
				}
				if (((IDictionary)jsonData).Contains("time"))
				{
					this.time = jsonData["time"].ToString();
				}
				if (((IDictionary)jsonData).Contains("order"))
				{
					this.order = uint.Parse(jsonData["order"].ToString());
				}
				if (((IDictionary)jsonData).Contains("_3DInfo"))
				{
					this._3DInfo = (PosterMarkFlag)int.Parse(jsonData["_3DInfo"].ToString());
				}
				// Without a stored value, the SDK type is derived from videoPanoramaType and
				// video3DType. This relies on both having been parsed earlier in this method.
				if (((IDictionary)jsonData).Contains("SDKVideoType"))
				{
					this.SDKVideoType = int.Parse(jsonData["SDKVideoType"].ToString());
				}
				else
				{
					this.SDKVideoType = YK_VideoMoudleTools.GetSDKMediaType(-1, (int)this.videoPanoramaType, (int)this.video3DType);
				}
				if (((IDictionary)jsonData).Contains("audioType"))
				{
					this.audioType = (VideoStream.AudioType)int.Parse(jsonData["audioType"].ToString());
				}
				// Name and picture fields missing from the record fall back to the title or the
				// album pictures read earlier, so the UI still has text and images for older
				// records.
				if (((IDictionary)jsonData).Contains("albumSubName"))
				{
					this.albumSubName = jsonData["albumSubName"].ToString();
				}
				else
				{
					this.albumSubName = this.title;
				}
				if (((IDictionary)jsonData).Contains("albumShortName"))
				{
					this.albumShortName = jsonData["albumShortName"].ToString();
				}
				else
				{
					this.albumShortName = this.title;
				}
				if (((IDictionary)jsonData).Contains("episodePic"))
				{
					this.episodePic = jsonData["episodePic"].ToString();
				}
				else
				{
					this.episodePic = this.pic;
				}
				if (((IDictionary)jsonData).Contains("episodeResPic"))
				{
					this.episodeResPic = jsonData["episodeResPic"].ToString();
				}
				else
				{
					this.episodeResPic = this.resPic;
				}
				if (((IDictionary)jsonData).Contains("episodeVerticalPic"))
				{
					this.episodeVerticalPic = jsonData["episodeVerticalPic"].ToString();
				}
				else
				{
					this.episodeVerticalPic = this.verticalPic;
				}
				if (((IDictionary)jsonData).Contains("episodeNumInfo"))
				{
					this.episodeNumInfo = jsonData["episodeNumInfo"].ToString();
				}
				if (((IDictionary)jsonData).Contains("episodeShortName"))
				{
					this.episodeShortName = jsonData["episodeShortName"].ToString();
				}
				else
				{
					this.episodeShortName = this.title;
				}
				if (((IDictionary)jsonData).Contains("episodeSubName"))
				{
					this.episodeSubName = jsonData["episodeSubName"].ToString();
				}
				else
				{
					this.episodeSubName = this.title;
				}
				if (((IDictionary)jsonData).Contains("episodeVipInfo"))
				{
					this.episodeVipInfo = (PosterMarkFlag)int.Parse(jsonData["episodeVipInfo"].ToString());
				}
				else
				{
					this.episodeVipInfo = this.vipInfo;
				}
				if (((IDictionary)jsonData).Contains("episode3DInfo"))
				{
					this.episode3DInfo = (PosterMarkFlag)int.Parse(jsonData["episode3DInfo"].ToString());
				}
				if (((IDictionary)jsonData).Contains("episodeViewAngleX"))
				{
					this.episodeViewAngleX = float.Parse(jsonData["episodeViewAngleX"].ToString());
				}
				if (((IDictionary)jsonData).Contains("episodeViewAngleY"))
				{
					this.episodeViewAngleY = float.Parse(jsonData["episodeViewAngleY"].ToString());
				}
				// The fallback turns whole percent into hundredths: a stored percent of 37 gives
				// percentExact 3700.
				if (((IDictionary)jsonData).Contains("percentExact"))
				{
					this.percentExact = uint.Parse(jsonData["percentExact"].ToString());
				}
				else
				{
					this.percentExact = this.percent * 100u;
				}
				if (((IDictionary)jsonData).Contains("streamisVip"))
				{
					this.streamisVip = (VideoStream.CtrlType)int.Parse(jsonData["streamisVip"].ToString());
				}
				if (((IDictionary)jsonData).Contains("streamCodecType"))
				{
					this.streamCodecType = (VideoStream.CodecType)int.Parse(jsonData["streamCodecType"].ToString());
				}
				// Without a stored dataStatus, it is inferred from UiStatus. Waiting maps to
				// PAUSED, Checking and Complete map to COMPLETE, and the listed failure statuses
				// map to ERROR. Any other UiStatus leaves DataStatus at its current value.
				if (((IDictionary)jsonData).Contains("dataStatus"))
				{
					this.DataStatus = (DownloadState)int.Parse(jsonData["dataStatus"].ToString());
				}
				else if (this.UiStatus == VideoDownloadTaskUIStatus.Waiting)
				{
					this.DataStatus = DownloadState.DownloadState_PAUSED;
				}
				else if (this.UiStatus == VideoDownloadTaskUIStatus.Checking || this.UiStatus == VideoDownloadTaskUIStatus.Complete)
				{
					this.DataStatus = DownloadState.DownloadState_COMPLETE;
				}
				else if (this.UiStatus == VideoDownloadTaskUIStatus.AddTaskFaile || this.UiStatus == VideoDownloadTaskUIStatus.Error || this.UiStatus == VideoDownloadTaskUIStatus.OnlyVipAllow || this.UiStatus == VideoDownloadTaskUIStatus.EmptyBitStream || this.UiStatus == VideoDownloadTaskUIStatus.VipBitStream || this.UiStatus == VideoDownloadTaskUIStatus.ScTaskNull || this.UiStatus == VideoDownloadTaskUIStatus.DownloaderMgrNull || this.UiStatus == VideoDownloadTaskUIStatus.InvalidParam)
				{
					this.DataStatus = DownloadState.DownloadState_ERROR;
				}
				if (((IDictionary)jsonData).Contains("version"))
				{
					this.version = jsonData["version"].ToString();
				}
				if (((IDictionary)jsonData).Contains("albumMaxResolution"))
				{
					this.albumMaxResolution = jsonData["albumMaxResolution"].ToString();
				}
				if (((IDictionary)jsonData).Contains("episodeMaxResolution"))
				{
					this.episodeMaxResolution = jsonData["episodeMaxResolution"].ToString();
				}
				if (((IDictionary)jsonData).Contains("isMemberOnlyDown"))
				{
					this.isMemberOnlyDown = int.Parse(jsonData["isMemberOnlyDown"].ToString());
				}
				if (((IDictionary)jsonData).Contains("vipType"))
				{
					this.vipType = jsonData["vipType"].ToString();
				}
				if (((IDictionary)jsonData).Contains("languageId"))
				{
					this.languageId = jsonData["languageId"].ToString();
				}
				if (((IDictionary)jsonData).Contains("channelType"))
				{
					this.channelType = (VideoStream.AudioChannelType)int.Parse(jsonData["channelType"].ToString());
				}
				if (((IDictionary)jsonData).Contains("hdrType"))
				{
					this.hdrType = int.Parse(jsonData["hdrType"].ToString());
				}
				if (((IDictionary)jsonData).Contains("mRenderType"))
				{
					this.mRenderType = jsonData["mRenderType"].ToString();
				}
				if (((IDictionary)jsonData).Contains("updateTime"))
				{
					this.updateTime = long.Parse(jsonData["updateTime"].ToString());
				}
				if (((IDictionary)jsonData).Contains("albumIsDordatorPro"))
				{
					this.albumIsDordatorPro = int.Parse(jsonData["albumIsDordatorPro"].ToString());
				}
				if (((IDictionary)jsonData).Contains("albumIsExcl"))
				{
					this.albumIsExcl = int.Parse(jsonData["albumIsExcl"].ToString());
				}
				if (((IDictionary)jsonData).Contains("episodeIsExcl"))
				{
					this.episodeIsExcl = int.Parse(jsonData["episodeIsExcl"].ToString());
				}
				if (((IDictionary)jsonData).Contains("episodeIsDordatorPro"))
				{
					this.episodeIsDordatorPro = int.Parse(jsonData["episodeIsDordatorPro"].ToString());
				}
			}
			catch (Exception ex)
			{
				// The parse failure is only logged. Callers get no signal, and only the fields
				// assigned before the failing key are updated.
				DordatorLog.LogError("yk download", ex.ToString(), false);
			}
			VRServiceManager.GetVideoDownloadService().LogDebugInfo(string.Format("VideoDownloadTaskInfo.FromJson : done : ({0}), ({1})", this.albumId, this.filePath));
		}
		/// <summary>
		/// Joins albumId, episodeId and bitStream with underscores: album 100, episode 101 and
		/// bitStream 4 give "100_101_4". AddTask detects an existing task by the same three values.
		/// </summary>
		public string GetKey()
		{
			return string.Concat(new object[]
			{
				this.albumId,
				"_",
				this.episodeId,
				"_",
				this.bitStream
			});
		}
		public string GetShortTitle()
		{
			return this.albumShortName;
		}
		/// <summary>
		/// Builds the episode label stored in episodeNumInfo. It is empty when albumId equals
		/// episodeId. When sourceCode is 1 it is a date label from ViewUtil.GetDateMM_DD(time).
		/// When sourceCode is 0 it is a numbered label from order. Any other source code gives an
		/// empty label.
		/// </summary>
		public string GetNumInfo()
		{
			if (this.albumId == this.episodeId)
			{
				return string.Empty;
			}
			if (this.sourceCode == 1u)
			{
				return string.Format("{0}期", ViewUtil.GetDateMM_DD(this.time));
			}
			if (this.sourceCode == 0u)
			{
				return string.Format("第{0}集", this.order);
			}
			return string.Empty;
		}
		/// <summary>
		/// Copies the stream, audio and view-angle choices from the UI input and marks the new task
		/// Waiting with DataStatus PAUSED. It then stamps createTime and fills the remaining fields
		/// from the album and episode metadata. inputData is passed by ref but only read here.
		/// </summary>
		public void InitByInputData(ref YKUI.TryDownloadItemInputData inputData)
		{
			PsIvrMeta mAlbumMeta = inputData.mAlbumMeta;
			PsIvrMeta mEpisodeMeta = inputData.mEpisodeMeta;
			this.bitStream = inputData.mUserRealDownloadStreamData.mDefinition;
			this.streamisVip = inputData.mUserRealDownloadStreamData.mStreamCtrlType;
			this.streamCodecType = inputData.mUserRealDownloadStreamData.mCodecType;
			this.hdrType = (int)inputData.mUserRealDownloadStreamData.mHdrType;
			this.mRenderType = inputData.mUserRealdDownloadExtraData.mRenderType;
			this.audioType = inputData.mUserRealDownloadAudioData.mAudioType;
			this.languageId = inputData.mUserRealDownloadAudioData.mLanguageId;
			this.channelType = inputData.mUserRealDownloadAudioData.mChannelType;
			this.episodeViewAngleX = inputData.viewAngleX;
			this.episodeViewAngleY = inputData.viewAngleY;
			this.UiStatus = VideoDownloadTaskUIStatus.Waiting;
			this.DataStatus = DownloadState.DownloadState_PAUSED;
			this.createTime = TimerService.GetTimeStamp();
			this.InitByPsIvrMeta(mAlbumMeta, mEpisodeMeta);
		}
		/// <summary>
		/// Either argument may be null, and a null argument leaves that group of fields unchanged.
		/// CorrectTaskCruxInfo relies on this to refresh only episode fields. movieHallId, version
		/// and updateTime are reset on every call, even when both arguments are null, so any call
		/// makes the record count as current for RefreshMeta's expiry and version checks.
		/// </summary>
		public void InitByPsIvrMeta(PsIvrMeta albumInfo, PsIvrMeta episodeInfo)
		{
			if (albumInfo != null)
			{
				this.albumId = albumInfo.QipuId();
				this.episodeCount = albumInfo.TvCount();
				this.title = albumInfo.Name();
				// Uses the subordinate title when it is present and falls back to the plain name
				// otherwise. The episode block does the same.
				this.albumSubName = (string.IsNullOrEmpty(albumInfo.SubordinateTitle()) ? albumInfo.Name() : albumInfo.SubordinateTitle());
				this.albumShortName = albumInfo.Name();
				this.pic = albumInfo.Pic();
				this.resPic = albumInfo.TvPic();
				this.verticalPic = albumInfo.VerticalPic();
				this.chnId = (uint)albumInfo.ChnId();
				this.sourceCode = (uint)albumInfo.AlbumSourceType();
				this.album_isVip = albumInfo.VipInfo.IsVip();
				this.album_isVod = albumInfo.VipInfo.IsVod();
				this.album_isCoupon = albumInfo.VipInfo.IsCoupon();
				this.album_isPkg = albumInfo.VipInfo.IsPkg();
				this.vipInfo = YkPsDataUtils.GetPayMarkFlag(albumInfo);
				this._3DInfo = YkPsDataUtils.GetPanoramaMarkFlag(albumInfo);
				this.albumMaxResolution = albumInfo.MaxResolution();
				this.albumIsExcl = albumInfo.IsExcl();
				this.albumIsDordatorPro = albumInfo.IsDordatorPro();
			}
			if (episodeInfo != null)
			{
				this.episodeId = episodeInfo.QipuId();
				this.duraion = episodeInfo.Len();
				this.episodeSubName = (string.IsNullOrEmpty(episodeInfo.SubordinateTitle()) ? episodeInfo.Name() : episodeInfo.SubordinateTitle());
				this.episodeShortName = episodeInfo.Name();
				this.video3DType = YkPsDataUtils.GetVideo3DType(episodeInfo.Is3D(), episodeInfo.TypeOf3D());
				this.videoPanoramaType = (VideoRenderType)episodeInfo.VideoType();
				this.episode_isVip = episodeInfo.VipInfo.IsVip();
				this.episode_isVod = episodeInfo.VipInfo.IsVod();
				this.episode_isCoupon = episodeInfo.VipInfo.IsCoupon();
				this.episode_isPkg = episodeInfo.VipInfo.IsPkg();
				this.order = episodeInfo.Order();
				this.time = episodeInfo.Time();
				this.SDKVideoType = VideoPlayTools.GetSDKVideoType(episodeInfo.Is3D() == 1, episodeInfo.TypeOf3D(), episodeInfo.VideoType());
				this.episodePic = episodeInfo.Pic();
				this.episodeResPic = episodeInfo.TvPic();
				this.episodeVerticalPic = episodeInfo.VerticalPic();
				this.episodeVipInfo = YkPsDataUtils.GetPayMarkFlag(episodeInfo);
				this.episode3DInfo = YkPsDataUtils.GetPanoramaMarkFlag(episodeInfo);
				this.episodeMaxResolution = episodeInfo.MaxResolution();
				this.isMemberOnlyDown = episodeInfo.GetData().isMemberOnlyDown;
				this.vipType = episodeInfo.GetData().vipType;
				// Computed only after order and time are set, because GetNumInfo reads them
				// together with albumId, episodeId and sourceCode.
				this.episodeNumInfo = this.GetNumInfo();
				this.episodeIsExcl = episodeInfo.IsExcl();
				this.episodeIsDordatorPro = episodeInfo.IsDordatorPro();
			}
			this.movieHallId = string.Empty;
			this.version = VRServiceManager.GetSystemInfoService().AppVersionName;
			this.updateTime = TimerService.GetTimeStamp();
		}
	}
	/// <summary>
	/// Wraps a 1000 ms auto-reset System.Timers.Timer whose Elapsed handler runs on a thread-pool
	/// thread, not on the task or data thread. The constructor leaves it stopped. DataThreadFunc
	/// starts it once the task thread is ready, and Uninitialize stops it. Both methods check
	/// Enabled first, so calling them again does nothing.
	/// </summary>
	private class CheckSpaceTimer
	{
		private System.Timers.Timer _timer;
		public CheckSpaceTimer(System.Timers.ElapsedEventHandler onTimer)
		{
			this._timer = new System.Timers.Timer(1000.0);
			this._timer.Elapsed += onTimer;
			this._timer.AutoReset = true;
			this._timer.Stop();
		}
		public void StartTimer()
		{
			VRServiceManager.GetVideoDownloadService().LogDebugInfo("StartTimer");
			if (!this._timer.Enabled)
			{
				this._timer.Start();
			}
		}
		public void StopTimer()
		{
			VRServiceManager.GetVideoDownloadService().LogDebugInfo("StopTimer");
			if (this._timer.Enabled)
			{
				this._timer.Stop();
			}
		}
	}
	/// <summary>
	/// The task implementation. It holds the numeric id used by every SDK* call, its
	/// VideoDownloadTaskInfo and a status callback. Commands are queued on the service's task or
	/// data thread instead of running directly. Results come back through result callbacks and
	/// through messages on a per-task key that Init registers.
	/// </summary>
	protected class VideoDownloadTaskImp : VideoDownloadService.VideoDownloadTask
	{
		protected VideoDownloadService mVideoDownloadService;
		protected int mTaskId;
		protected VideoDownloadService.VideoDownloadTaskInfo mTaskInfo = new VideoDownloadService.VideoDownloadTaskInfo();
		/// <summary>
		/// The most recent request token from ProxyServer. Metadata replies compare their token
		/// with it, and a reply carrying an older token is ignored.
		/// </summary>
		private uint _token;
		/// <summary>
		/// Statistics context (page, source and block) sent with each metadata download.
		/// </summary>
		private CloudParam _cloudParam = default(CloudParam);
		/// <summary>
		/// Completion callback saved by RefreshMeta. It is called there or in CorrectTaskCruxInfo,
		/// and GetTasks counts these calls down.
		/// </summary>
		private VoidCallBack _refreshMetaFinish;
		protected VideoDownloadService.OnStatusChanged mStatusCallback;
		public int TaskId
		{
			get
			{
				return this.mTaskId;
			}
		}
		public VideoDownloadTaskImp(VideoDownloadService videoDownloadService, int taskId, VideoDownloadService.OnStatusChanged statusCallback)
		{
			this.mVideoDownloadService = videoDownloadService;
			this.mTaskId = taskId;
			this.mStatusCallback = statusCallback;
		}

		/// <summary>
		/// Registers OnTaskInfoChanged under this task's key. CreateNewTaskInMainThread calls it
		/// before queueing the SDK add, and Uninit removes the same receiver when a task is dropped
		/// or fails to add.
		/// </summary>
		public void Init()
		{
			VRServiceManager.GetMessageService().RegisterMessageReceiver(this.GetMessageKey(), new MessageService.MessageReceiver(this.OnTaskInfoChanged));
		}
		public void Uninit()
		{
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(this.GetMessageKey(), new MessageService.MessageReceiver(this.OnTaskInfoChanged));
		}
		/// <summary>
		/// When ProxyServer has no stored metadata for the episode, this takes a fresh token and
		/// downloads the metadata with no completion callback. When the metadata exists, it goes on
		/// to CheckImage.
		/// </summary>
		public void CheckMeta()
		{
			bool metaDue = false;
			if (!ProxyServer.Inst.CheckMetaDataExisted(this.mTaskInfo.episodeId, out metaDue))
			{
				this.mVideoDownloadService.LogDebugInfo(string.Format("检测任务详情未下载,开始下载 = ({0})", this.mTaskInfo.episodeId));
				this._token = ProxyServer.Inst.GetToken();
				this._cloudParam.QpId = this.mTaskInfo.episodeId;
				this._cloudParam.S2 = YKStatisticMgr.GetInstance().GetStatisticBase().GetFromRpage;
				this._cloudParam.Rpage = YKStatisticMgr.GetInstance().GetStatisticBase().GetCurrentRpage;
				this._cloudParam.Block = "downloadedList";
				ProxyServer.Inst.DownloadMetaData(this._token, null, this.mTaskInfo.episodeId, this.mTaskInfo.albumId, this._cloudParam, false);
				return;
			}
			this.mVideoDownloadService.LogDebugInfo(string.Format("检测任务详情已下载,任务节目id = ({0})", this.mTaskInfo.episodeId));
			this.CheckImage();
		}
		public void CheckImage()
		{
		}
		/// <summary>
		/// Refetches metadata when updateTime is more than a day old or the recorded app version
		/// differs from the current one, and otherwise reports completion at once. For a COMPLETE
		/// task it starts stage two and reports completion without waiting for the reply. Other
		/// tasks run stage one, and CorrectTaskCruxInfo reports completion when ProxyServer calls
		/// it back.
		/// </summary>
		public void RefreshMeta(VoidCallBack finishCall)
		{
			this._refreshMetaFinish = finishCall;
			bool expired = TimerService.GetTimeStamp() - this.mTaskInfo.updateTime > _oneDay;
			this.mVideoDownloadService.LogDebugInfo(string.Format("检测任务详情过期状态({0}),任务title = ({1})", expired, this.mTaskInfo.title));
            // Ordinal comparison, so any difference in the version string, including case, counts
            // as a change.
            bool versionChanged = string.CompareOrdinal(VRServiceManager.GetSystemInfoService().AppVersionName, this.mTaskInfo.version) != 0;
			this.mVideoDownloadService.LogDebugInfo(string.Format("检测任务详情版本变化状态({0}),任务title = ({1})", versionChanged, this.mTaskInfo.title));
			if (expired || versionChanged)
			{
				this._token = ProxyServer.Inst.GetToken();
				this._cloudParam.QpId = this.mTaskInfo.episodeId;
				this._cloudParam.S2 = YKStatisticMgr.GetInstance().GetStatisticBase().GetFromRpage;
				this._cloudParam.Rpage = YKStatisticMgr.GetInstance().GetStatisticBase().GetCurrentRpage;
				this._cloudParam.Block = "downloadedList";
				if (this.GetTaskInfo().DataStatus == DownloadState.DownloadState_COMPLETE)
				{
					this.mVideoDownloadService.LogDebugInfo(string.Format("检测任务详情下载完成的任务 ,任务title = ({0})", this.mTaskInfo.title));
					ProxyServer.Inst.DownloadCruxMetaPart2(this._token, new ProxyServer.PrepareDoneCallback(this.DownloadMetaDataFinish), this.mTaskInfo.episodeId, this.mTaskInfo.albumId, this._cloudParam);
					if (this._refreshMetaFinish != null)
					{
						this._refreshMetaFinish();
					}
				}
				else
				{
					// A task that is downloading while its metadata is refetched clears the shared
					// isCanDownload flag and reruns the network check. With the flag false,
					// OnNetworkChangedAction moves every STARTED task to Waiting. Only the first
					// such task does this, because the flag is already false for later ones.
					// GetTasks sets the flag back to true once all refreshes are done.
					if (this.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
					{
						this.mVideoDownloadService.LogDebugInfo(string.Format("检测任务详情下载正在进行的任务 ,任务title = ({0})", this.mTaskInfo.title));
						if (this.mVideoDownloadService.isCanDownload)
						{
							this.mVideoDownloadService.isCanDownload = false;
							this.mVideoDownloadService.OnNetworkChangedAction();
						}
					}
					ProxyServer.Inst.DownloadCruxMetaPart1(this._token, new ProxyServer.PrepareDoneCallback(this.CorrectTaskCruxInfo), this.mTaskInfo.episodeId, this.mTaskInfo.albumId, this._cloudParam);
				}
			}
			else if (this._refreshMetaFinish != null)
			{
				this._refreshMetaFinish();
			}
		}
		/// <summary>
		/// Handles the stage-one reply. Only when the token matches, the error code is 0 and
		/// albumId is positive does it refresh the episode fields from offline metadata and chain
		/// stage two. Album fields stay as they are because null is passed for the album. If the
		/// episode metadata is missing, this is logged, and version and updateTime are still
		/// stamped. The finish callback runs in every case, so a stale or failed reply still counts
		/// as done.
		/// </summary>
		public void CorrectTaskCruxInfo(uint token, int errorCode)
		{
			this.mVideoDownloadService.LogDebugInfo(string.Format("关键数据矫正开始 ({0})", this.mTaskInfo.episodeId));
			if (this._token == token && errorCode == 0 && this.mTaskInfo.albumId > 0L)
			{
				PsIvrMeta metaOffline = ProxyServer.Inst.GetMetaOffline(this.mTaskInfo.episodeId);
				if (metaOffline == null)
				{
					DordatorLog.LogError("yk download", string.Format("GetMetaOffline 详情中不存在的单集 ({0})", this.mTaskInfo.episodeId), false);
				}
				this.mTaskInfo.InitByPsIvrMeta(null, metaOffline);
				this.mVideoDownloadService.LogDebugInfo(string.Format("关键数据矫正完毕 ({0})", this.mTaskInfo.episodeId));
				ProxyServer.Inst.DownloadCruxMetaPart2(this._token, new ProxyServer.PrepareDoneCallback(this.DownloadMetaDataFinish), this.mTaskInfo.episodeId, this.mTaskInfo.albumId, this._cloudParam);
			}
			if (this._refreshMetaFinish != null)
			{
				this._refreshMetaFinish();
			}
		}
		/// <summary>
		/// Handles the stage-two reply. On a matching token with no error, it takes a new token and
		/// asks ProxyServer to prepare offline metadata, and CorrectTaskInfo handles that answer.
		/// The new token makes any other reply still pending for the old one stale.
		/// </summary>
		private void DownloadMetaDataFinish(uint token, int errorCode)
		{
			this.mVideoDownloadService.LogDebugInfo(string.Format("DownloadMetaDataFinish", new object[0]));
			if (this._token == token && errorCode == 0)
			{
				this._token = ProxyServer.Inst.GetToken();
				ProxyServer.Inst.PrepareOfflineMeta(this._token, new ProxyServer.PrepareDoneCallback(this.CorrectTaskInfo), this.mTaskInfo.episodeId, this.mTaskInfo.albumId);
			}
		}
		/// <summary>
		/// Final step of the metadata refresh: rebuilds the record from offline album and episode
		/// metadata, then queues a database update on the task thread. When albumId equals
		/// episodeId, GetMetaOffline is asked for that one id twice. Otherwise the album comes from
		/// GetAlbumMetaOffline. Missing metadata is logged and passed on as null, which leaves
		/// those fields unchanged.
		/// </summary>
		public void CorrectTaskInfo(uint token, int errorCode)
		{
			this.mVideoDownloadService.LogDebugInfo(string.Format("数据矫正开始 ({0})", this.mTaskInfo.episodeId));
			if (this._token == token && errorCode == 0 && this.mTaskInfo.albumId > 0L)
			{
				PsIvrMeta episodeMeta = null;
				PsIvrMeta albumMeta = null;
				if (this.mTaskInfo.albumId == this.mTaskInfo.episodeId)
				{
					albumMeta = ProxyServer.Inst.GetMetaOffline(this.mTaskInfo.albumId);
					episodeMeta = ProxyServer.Inst.GetMetaOffline(this.mTaskInfo.albumId);
					if (episodeMeta == null)
					{
						DordatorLog.LogError("yk download", string.Format("GetMetaOffline 详情中不存在的电影 ({0})", this.mTaskInfo.albumId), false);
					}
					if (albumMeta == null)
					{
						DordatorLog.LogError("yk download", string.Format("GetMetaOffline 详情中不存在的电影 ({0})", this.mTaskInfo.albumId), false);
					}
				}
				else
				{
					albumMeta = ProxyServer.Inst.GetAlbumMetaOffline(this.mTaskInfo.albumId);
					episodeMeta = ProxyServer.Inst.GetMetaOffline(this.mTaskInfo.episodeId);
					if (albumMeta == null)
					{
						DordatorLog.LogError("yk download", string.Format("GetAlbumMetaOffline 详情中不存在的电影 ({0})", this.mTaskInfo.albumId), false);
					}
					if (episodeMeta == null)
					{
						DordatorLog.LogError("yk download", string.Format("GetMetaOffline 详情中不存在的单集 ({0})", this.mTaskInfo.episodeId), false);
					}
				}
				this.mTaskInfo.InitByPsIvrMeta(albumMeta, episodeMeta);
				this.mVideoDownloadService.LogDebugInfo(string.Format("数据矫正完毕 ({0})", this.mTaskInfo.episodeId));
				this.mVideoDownloadService.InvokeTaskAction(delegate(object param0)
				{
					this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
				}, null);
			}
		}
		public VideoDownloadService.VideoDownloadTaskInfo GetTaskInfo()
		{
			return this.mTaskInfo;
		}
		public void SetCallback(VideoDownloadService.OnStatusChanged statusCallback)
		{
			this.mStatusCallback = statusCallback;
		}
		/// <summary>
		/// The callback runs on whichever thread calls this. That is the task thread inside the
		/// pause and wait result callbacks, and the main thread in the Update actions registered
		/// for PAUSED messages.
		/// </summary>
		public void NotifyStatusChanged()
		{
            if (this.mStatusCallback != null)
            {
                this.mStatusCallback.Invoke(this);
            }
		}
		/// <summary>
		/// Handles messages of the form "type;value". DownloadStateChange carries a DownloadState
		/// number, CubeError carries an error code string, and ProgressChange carries "total:done"
		/// byte counts. Messages that do not have exactly two parts, or whose type matches none of
		/// these, go straight to the final SDKUpdateTask. A repeated state and a PAUSED state
		/// return before reaching that call.
		/// </summary>
		protected void OnTaskInfoChanged(object param)
		{
			string messageText = (string)param;
            string[] parts = messageText.Split(';');
			this.mVideoDownloadService.LogDebugInfo(string.Format("[{0}]:OnTaskInfoChanged:[{1}])", this.mTaskInfo.title, messageText));
			if (parts.Length == 2)
			{
				MessageType messageType = (MessageType)int.Parse(parts[0]);
				if (messageType == MessageType.DownloadStateChange)
				{
					int stateValue = int.Parse(parts[1]);
					DownloadState newState = (DownloadState)stateValue;
					// A state equal to the current DataStatus is dropped, which avoids repeated
					// callbacks and database writes.
					if (this.mTaskInfo.DataStatus == newState)
					{
						return;
					}
					this.mTaskInfo.DataStatus = (DownloadState)stateValue;
					// UiStatus takes the same number as DataStatus, and the PAUSED and COMPLETE
					// branches below then overwrite it.
					this.mTaskInfo.UiStatus = (VideoDownloadTaskUIStatus)stateValue;
					this.mVideoDownloadService.LogDebugInfo(string.Format("任务({0})的状态变更为({1})", this.mTaskInfo.title, this.mTaskInfo.DataStatus));
					// This is only a check. A task missing from mListTasks is logged, and handling
					// of the message continues.
					lock (this.mVideoDownloadService.mLockListTasks)
					{
						if (!this.mVideoDownloadService.mListTasks.Contains(this))
						{
							DordatorLog.LogError("yk download", string.Format("任务({0} - ({1}))不存在!!!", this.mTaskInfo.title, this.mTaskId), false);
						}
					}
					// A pause is first shown as Paused. On the data thread it becomes Waiting when
					// SafeCanStartTask fails (low storage or no network), which lets the scheduler
					// resume it later. The callback is raised on the main thread only while the
					// app is playing, and the record is then saved on the task thread.
					if (this.mTaskInfo.DataStatus == DownloadState.DownloadState_PAUSED)
					{
						this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Paused;
						this.mVideoDownloadService.InvokeDataAction(delegate(object obj)
						{
							if (!this.mVideoDownloadService.SafeCanStartTask())
							{
								this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Waiting;
							}
							if (VRServiceManager.GetSystemInfoService().applicationPlaying)
							{
								VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _p)
								{
									this.NotifyStatusChanged();
								}, null, false);
							}
							this.mVideoDownloadService.InvokeTaskAction(delegate(object param0)
							{
								this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
							}, null);
						}, null);
						return;
					}
					// When no size has been recorded yet, the size is read from the downloaded
					// file if it exists. The success statistic, the completion toast and the
					// OnDownloadTaskCompleted message are posted to the main thread, and only
					// while the app is playing.
					if (this.mTaskInfo.DataStatus == DownloadState.DownloadState_COMPLETE)
					{
						this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Complete;
						if (this.mTaskInfo.fileSize == 0uL)
						{
							FileInfo fileInfo = new FileInfo(this.mTaskInfo.filePath);
							if (fileInfo.Exists)
							{
								this.mTaskInfo.fileSize = (ulong)fileInfo.Length;
							}
						}
						if (VRServiceManager.GetSystemInfoService().applicationPlaying)
						{
							VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _p)
							{
								YKStatisticMgr.GetInstance().GetDownloadStatistic().OnDownloadSuccess();
								this.mVideoDownloadService.ShowTips(string.Format("《{0}\u00A0{1}》已下载完成", this.mTaskInfo.GetShortTitle(), this.mTaskInfo.episodeNumInfo));
								VRServiceManager.GetMessageService().SendMessage("OnDownloadTaskCompleted", this.mTaskInfo);
							}, null, false);
						}
					}
					this.NotifyStatusChanged();
					this.mVideoDownloadService.InvokeTaskAction(delegate(object param0)
					{
						this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
					}, null);
				}
				else if (messageType == MessageType.CubeError)
				{
					string errorCode = parts[1];
					this.mTaskInfo.DataStatus = DownloadState.DownloadState_ERROR;
					DownloadError downloadError = new DownloadError();
					downloadError.ParseMainCode(errorCode);
					if ((downloadError.IsCubeModule() || downloadError.IsBossModule()) && downloadError.IsCSBError())
					{
						this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.OnlyVipAllow;
					}
					else
					{
						this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Error;
					}
					DordatorLog.LogError("yk download", string.Format("任务失败({0})Error coe = [{1}]", this.mTaskInfo.title, errorCode), false);
					if (this.mTaskInfo.UiStatus == VideoDownloadTaskUIStatus.Error && VRServiceManager.GetSystemInfoService().applicationPlaying)
					{
						VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _p)
						{
							if (!this.mVideoDownloadService.CanStartTask())
							{
								this.InvokeWaiting();
							}
							string message = string.Format("{0}\u00A0{1}", this.mTaskInfo.GetShortTitle(), this.mTaskInfo.episodeNumInfo);
							this.mVideoDownloadService.ShowErrorTips(message);
						}, null, false);
					}
					this.NotifyStatusChanged();
					this.mVideoDownloadService.InvokeTaskAction(delegate(object param0)
					{
						this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
					}, null);
				}
				else if (messageType == MessageType.ProgressChange)
				{
                    string[] progress = parts[1].Split(':');
                    if (progress.Length == 2)
                    {
                        ulong totalBytes = ulong.Parse(progress[0]);
                        ulong doneBytes = ulong.Parse(progress[1]);
                        this.mTaskInfo.percent = (uint)((float)(100uL * doneBytes) / (float)totalBytes);
                        this.mTaskInfo.percentExact = (uint)((float)(10000uL * doneBytes) / (float)totalBytes);
                        this.mTaskInfo.fileSize = totalBytes;
                        this.mVideoDownloadService.LogDebugInfo(string.Format("当前任务 ({0}), 更新size = [{1}]", this.mTaskInfo.title, this.mTaskInfo.fileSize));
                        this.NotifyStatusChanged();
                        this.mVideoDownloadService.InvokeTaskAction(delegate(object param0)
                        {
                            this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
                        }, null);
                    }
				}
			}
			// Passes this task's id and record to the platform hook after each handled message.
			// GetSpeed calls the same hook before it reads speed.
			this.mVideoDownloadService.SDKUpdateTask(this.mTaskId, this.mTaskInfo);
		}
		/// <summary>
		/// Runs on the data thread. When no slot is free, MakePlaceForNewTask moves the last
		/// STARTED tasks to Waiting. Then, if storage and network allow, the SDK start is queued on
		/// the task thread. Both the pauses and the start are queued there in order, so the pauses
		/// run first. When SafeCanStartTask fails, nothing is queued and no status is reported.
		/// </summary>
		public void Start()
		{
			this.mVideoDownloadService.LogDebugInfo(string.Format("VideoDownloadTask.Start : {0}", this.GetTaskInfo().title));
			this.mVideoDownloadService.InvokeDataAction(delegate(object obj)
			{
				lock (this.mVideoDownloadService.mLockListTasks)
				{
					if (this.mVideoDownloadService.CanAddTaskNum() <= 0)
					{
						this.mVideoDownloadService.MakePlaceForNewTask();
					}
				}
				if (this.mVideoDownloadService.SafeCanStartTask())
				{
					this.InvokeStart();
				}
			}, this);
		}
		/// <summary>
		/// Skips the slot, storage and network checks. StartNextOnDelete calls it only after making
		/// its own checks.
		/// </summary>
		public void ForceStart()
		{
			this.InvokeStart();
		}
		/// <summary>
		/// Queues SDKStartTask on the task thread. The result callback only logs and does not
		/// change the task's status.
		/// </summary>
		protected void InvokeStart()
		{
			this.mVideoDownloadService.StartTask(this.mTaskId, delegate(VideoDownloadRet errorCode)
			{
				if (errorCode != VideoDownloadRet.VideoDownloadRet_Succ)
				{
					DordatorLog.LogError("yk download", string.Format("任务[{0}]开始失败 error = [{1}]", this.GetTaskInfo().title, errorCode), false);
					if (errorCode == VideoDownloadRet.VideoDownloadRet_ScError)
					{
						string lastSdkError = this.mVideoDownloadService.GetLastSdkError();
						DownloadError downloadError = new DownloadError();
						downloadError.ParseMainCode(lastSdkError);
						DordatorLog.LogError("yk download", string.Format("任务[{0}]开始失败 scErrorCode = [{1}]", this.GetTaskInfo().title, lastSdkError), false);
					}
				}
				else
				{
					this.mVideoDownloadService.LogDebugInfo(string.Format("任务[{0}]开始成功", this.GetTaskInfo().title));
				}
			});
		}
		/// <summary>
		/// Pause and InvokePause both pause through the SDK and, on success, set DataStatus PAUSED
		/// and UiStatus Paused. The next flag appears only in the log, and neither starts another
		/// task.
		/// </summary>
		public void Pause()
		{
			this.PauseAndNext(true);
		}
		public void InvokePause()
		{
			this.mVideoDownloadService.LogDebugInfo("InvokePause");
			this.PauseAndNext(false);
		}
		/// <summary>
		/// The result callback runs on the task thread. On success it pushes the record to
		/// SDKUpdateTask and the database directly, then notifies listeners from that thread. A
		/// failed pause is only logged and leaves the status unchanged.
		/// </summary>
		private void PauseAndNext(bool next)
		{
			this.mVideoDownloadService.PauseTask(this.mTaskId, delegate(VideoDownloadRet errorCode)
			{
				if (errorCode != VideoDownloadRet.VideoDownloadRet_Succ)
				{
					DordatorLog.LogError("yk download", string.Format("任务[{0}]暂停失败 error = [{1}]", this.GetTaskInfo().title, errorCode), false);
				}
				else
				{
					this.mTaskInfo.DataStatus = DownloadState.DownloadState_PAUSED;
					this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Paused;
					this.mVideoDownloadService.SDKUpdateTask(this.mTaskId, this.mTaskInfo);
					this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
					this.NotifyStatusChanged();
					this.mVideoDownloadService.LogDebugInfo(string.Format("任务[{0}]暂停成功，startNext=[{1}]", this.GetTaskInfo().title, next));
				}
			});
		}
		/// <summary>
		/// Used whenever the scheduler takes a slot back, for network loss, low storage or too many
		/// started tasks.
		/// </summary>
		public void InvokeWaiting()
		{
			this.mVideoDownloadService.LogDebugInfo("InvokeWaiting");
			this.WaitAndNext(false);
		}
		/// <summary>
		/// Pauses like PauseAndNext but marks the task Waiting instead of Paused. A Waiting task
		/// can be resumed by StartNext, StartNextOnDelete and OnNetworkChangedAction, while a
		/// Paused one stays paused until the user starts it.
		/// </summary>
		private void WaitAndNext(bool next)
		{
			this.mVideoDownloadService.PauseTask(this.mTaskId, delegate(VideoDownloadRet errorCode)
			{
				if (errorCode != VideoDownloadRet.VideoDownloadRet_Succ)
				{
					DordatorLog.LogError("yk download", string.Format("任务[{0}]等待暂停失败 errorCode = [{1}]", this.GetTaskInfo().title, errorCode), false);
				}
				else
				{
					this.mTaskInfo.DataStatus = DownloadState.DownloadState_PAUSED;
					this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Waiting;
					this.mVideoDownloadService.SDKUpdateTask(this.mTaskId, this.mTaskInfo);
					this.mVideoDownloadService.DBUpdate(this.mTaskInfo);
					this.NotifyStatusChanged();
					this.mVideoDownloadService.LogDebugInfo(string.Format("任务[{0}]等待暂停成功，startNext=[{1}]", this.GetTaskInfo().title, next));
				}
			});
		}
		public void Stop()
		{
			this.InvokeStop();
		}
		/// <summary>
		/// A failed stop marks the task Error and notifies listeners. A successful stop changes
		/// nothing here.
		/// </summary>
		protected void InvokeStop()
		{
			this.mVideoDownloadService.StopTask(this.mTaskId, delegate(VideoDownloadRet isSucceed)
			{
				if (isSucceed != VideoDownloadRet.VideoDownloadRet_Succ)
				{
					this.mTaskInfo.UiStatus = VideoDownloadTaskUIStatus.Error;
					this.NotifyStatusChanged();
				}
			});
		}
		/// <summary>
		/// Calls InvokeSDKAddTask directly on the calling thread, unlike CreateNewTaskInMainThread,
		/// which queues the add on the task thread.
		/// </summary>
		public void ReAdd()
		{
			this.mVideoDownloadService.LogDebugInfo(string.Format("重新添加任务[{0}][{1}]", this.TaskId, this.mTaskInfo.title));
			this.mVideoDownloadService.InvokeSDKAddTask(this);
		}
		/// <summary>
		/// Queues SDKResetTask. On success, a task whose DataStatus is STARTED is restarted through
		/// InvokeStart when storage and network allow, which skips the slot count. Other tasks keep
		/// their status.
		/// </summary>
		public void Reset()
		{
			this.mVideoDownloadService.ResetTask(this.mTaskId, delegate(VideoDownloadRet errorCode)
			{
				if (errorCode != VideoDownloadRet.VideoDownloadRet_Succ)
				{
					DordatorLog.LogError("yk download", string.Format("任务[{0}]重置失败 error = [{1}]", this.GetTaskInfo().title, errorCode), false);
				}
				else
				{
					this.mVideoDownloadService.LogDebugInfo(string.Format("任务[{0}]重置成功", this.GetTaskInfo().title));
					if (this.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED && this.mVideoDownloadService.SafeCanStartTask())
					{
						this.InvokeStart();
					}
				}
			});
		}
		/// <summary>
		/// Calls SDKUpdateTask on the caller's thread before reading speed, so the result reflects
		/// whatever that hook wrote into the record.
		/// </summary>
		public int GetSpeed()
		{
			this.mVideoDownloadService.SDKUpdateTask(this.mTaskId, this.mTaskInfo);
			return this.mTaskInfo.speed;
		}
		protected string GetMessageKey()
		{
			// Formats MESSSAGE_KEY with the task id (task 7 gives "VideoDownTask_7_OnMessage") and
			// interns it through UniqueString, so Init and Uninit use equal keys.
			return UniqueString.Intern(string.Format(VideoDownloadService.MESSSAGE_KEY, this.mTaskId), true);
		}
		/// <summary>
		/// Deletes only the episode's stored metadata from ProxyServer. The task record and the
		/// downloaded file are handled in RemoveTask.
		/// </summary>
		public void Remove()
		{
			this.mVideoDownloadService.LogDebugInfo(string.Format("删除任务详情,任务节目id = ({0})", this.mTaskInfo.episodeId));
			ProxyServer.Inst.DeleteMetaData(this.mTaskInfo.episodeId);
		}
	}
	protected bool _isInit;
	/// <summary>
	/// Log tag set in Initialize. LogError and LogDebugInfo pass it to DordatorLog, so messages
	/// logged before Initialize carry a null tag.
	/// </summary>
	private string LOG_DOWNLOAD;
	/// <summary>
	/// Service-wide gate read by OnNetworkChangedAction. When it is false, every network or storage
	/// check moves STARTED tasks to Waiting. RefreshMeta clears it, and GetTasks sets it again
	/// after all refreshes report back.
	/// </summary>
	protected bool isCanDownload = true;
	protected string recordPath = string.Empty;
	/// <summary>
	/// Work for the task thread: SDK commands and database writes. Items are added only through
	/// InvokeTaskAction, which also signals mTaskThreadEvent.
	/// </summary>
	protected Queue<EppyTuple<Action<object>, object>> mTaskActionQueue = new Queue<EppyTuple<Action<object>, object>>();
	private readonly object mLockTaskActionQueue = new object();
	/// <summary>
	/// Both threads are created with the service but started in Initialize, which passes this
	/// service as their parameter. Their static functions leave their loops once mIsInitialized is
	/// false and the thread has been woken.
	/// </summary>
	private Thread mTaskThread = new Thread(new ParameterizedThreadStart(VideoDownloadService.TaskThreadFunc));
	/// <summary>
	/// Auto-reset, so one Set wakes the waiting thread once. The thread drains the whole queue
	/// after waking, so several enqueues between wake-ups are handled in one pass.
	/// </summary>
	private AutoResetEvent mTaskThreadEvent = new AutoResetEvent(false);
    private VideoDownloadService.CheckSpaceTimer mCheckSpaceTimer;
	protected const string MESSSAGE_KEY = "VideoDownTask_{0}_OnMessage";
	/// <summary>
	/// Set by the task thread once DBInit has succeeded. The data thread polls it every 800 ms and
	/// does nothing until it is true.
	/// </summary>
	protected bool mIsTaskThreadInited;
	/// <summary>
	/// GenerateTaskId hands out the current value and then increments it, under mLockTaskIdCounter.
	/// </summary>
	protected int mTaskIdCounter;
	protected const string NativeMessageKeyOnBitStreamResult = "MessageKeyOnBitStreamResult";
    private VideoDownloadService.OnBitStreamDataDown _onGetBitStreamDataDown;
    /// <summary>
    /// Holds one pending callback. Each GetSDKDownloadBitStream call replaces it, and every later
    /// bit-stream message goes to the latest one.
    /// </summary>
    private VideoDownloadService.OnSDKBitStreamDataDown _onSDKGetBitStreamDataDown;
	/// <summary>
	/// Work for the data thread: list membership changes, scheduling and network handling. Items
	/// are added through InvokeDataAction.
	/// </summary>
	protected Queue<EppyTuple<Action<object>, object>> mDataActionQueue = new Queue<EppyTuple<Action<object>, object>>();
	protected object mLockDataActionQueue = new object();
	private Thread mDataThread = new Thread(new ParameterizedThreadStart(VideoDownloadService.DataThreadFunc));
	private AutoResetEvent mDataThreadEvent = new AutoResetEvent(false);
	/// <summary>
	/// Known tasks in the order they were added. When taking slots back, the scheduler stops tasks
	/// from the end of the list first. When starting waiting tasks, it begins at the front.
	/// </summary>
	protected List<VideoDownloadService.VideoDownloadTaskImp> mListTasks = new List<VideoDownloadService.VideoDownloadTaskImp>();
	protected readonly object mLockListTasks = new object();
	private readonly object mLockTaskIdCounter = new object();
	/// <summary>
	/// Storage hooks. TaskThreadFunc calls DBInit repeatedly until it returns true and calls
	/// DBUninit on exit only after a successful init. DBAdd, DBRemove and DBUpdate are called from
	/// task-thread actions, and also directly in the pause and wait callbacks.
	/// </summary>
	protected abstract bool DBInit();
	protected abstract void DBUninit();
	protected abstract bool DBAdd(VideoDownloadService.VideoDownloadTaskInfo taskInfo);
	protected abstract bool DBRemove(VideoDownloadService.VideoDownloadTaskInfo taskInfo);
	protected abstract bool DBUpdate(VideoDownloadService.VideoDownloadTaskInfo taskInfo);
	/// <summary>
	/// Platform downloader hooks keyed by task id. VideoDownloadRet_Succ means success.
	/// InvokeSDKAddTask maps the other SDKAddTask results to UiStatus values, and GetLastSdkError
	/// gives the text behind VideoDownloadRet_ScError.
	/// </summary>
	protected abstract VideoDownloadRet SDKAddTask(int taskId, string albumId, string tvId, int mediaType, int isVip, int iVideoDef, int iVideoCodec, int iHdrType, int iAudioTrack, int iAudioChannel, string lid);
	protected abstract VideoDownloadRet SDKRemoveTask(int taskId);
	protected abstract VideoDownloadRet SDKStartTask(int taskId);
	protected abstract VideoDownloadRet SDKPauseTask(int taskId);
	protected abstract VideoDownloadRet SDKStopTask(int taskId);
	protected abstract VideoDownloadRet SDKUpdateTask(int taskId, VideoDownloadService.VideoDownloadTaskInfo taskInfo);
	protected abstract VideoDownloadRet SDKResetTask(int taskId);
	protected abstract string GetLastSdkError();
	/// <summary>
	/// Asks the platform for the available streams. The answer is handled by OnSDKBitStreamInfoMsg
	/// when a message arrives on the bit-stream key.
	/// </summary>
	protected abstract void GetBitStream(string albumId, string tvId, int mediaType, int isVip);
	protected VideoDownloadService()
	{
		// Records live under Unity's persistent data path, and the trailing separator lets file
		// names be appended directly.
		this.recordPath = Application.persistentDataPath;
		this.recordPath += Path.DirectorySeparatorChar;
	}
	/// <summary>
	/// Uses the editor implementation inside the Unity editor and the device implementation
	/// everywhere else.
	/// </summary>
	public static VideoDownloadService Create()
	{
		return Application.isEditor ? (VideoDownloadService)new EditorVideoDownloadService() : new DordatorVideoDownloadService();
	}
	/// <summary>
	/// mIsInitialized is set before the threads start, because both exit at once when it is false.
	/// The timer is created before the data thread starts, because DataThreadFunc starts it. The
	/// receivers handle network changes, bit-stream results, and logout or user-info changes, which
	/// reset unfinished tasks.
	/// </summary>
	public override int Initialize(object param)
	{
		this.LOG_DOWNLOAD = "yk download";
		this.mIsInitialized = true;
		this.mCheckSpaceTimer = new VideoDownloadService.CheckSpaceTimer(new System.Timers.ElapsedEventHandler(this.OnCheckSpaceTimer));
		VRServiceManager.GetSystemInfoService().RefreshNetworkInfo();
		this.mTaskThread.Name = "VideoDownload.Task";
		this.mTaskThread.Start(this);
		this.mDataThread.Name = "VideoDownload.Data";
		this.mDataThread.Start(this);
		VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.AppQuit, new Action<object>(this.OnAppQuit), null, false);
		VRServiceManager.GetMessageService().RegisterMessageReceiver("SystemInfoService_MessageKeyNetwork", new MessageService.MessageReceiver(this.OnNetworkChanged));
		VRServiceManager.GetMessageService().RegisterMessageReceiver("MessageKeyOnBitStreamResult", new MessageService.MessageReceiver(this.OnSDKBitStreamInfoMsg));
		VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.ExitLogin, new MessageService.MessageReceiver(this.RefreshDownStatus));
		VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.UserInfoChange, new MessageService.MessageReceiver(this.RefreshDownStatus));
		return 0;
	}
	private void OnAppQuit(object param)
	{
		this.Uninitialize();
	}
	/// <summary>
	/// Clears mIsInitialized first, then sets both events so threads blocked in WaitOne wake, run
	/// what is already queued in a last pass, see the flag and leave. The task thread then calls
	/// DBUninit. The threads are not joined here.
	/// </summary>
	public override int Uninitialize()
	{
		this.mIsInitialized = false;
		VRServiceManager.GetMessageService().UnregisterMessageReceiver("SystemInfoService_MessageKeyNetwork", new MessageService.MessageReceiver(this.OnNetworkChanged));
		VRServiceManager.GetMessageService().UnregisterMessageReceiver("MessageKeyOnBitStreamResult", new MessageService.MessageReceiver(this.OnSDKBitStreamInfoMsg));
		VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.ExitLogin, new MessageService.MessageReceiver(this.RefreshDownStatus));
		VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.UserInfoChange, new MessageService.MessageReceiver(this.RefreshDownStatus));
		this.mTaskThreadEvent.Set();
		this.mDataThreadEvent.Set();
		this.mCheckSpaceTimer.StopTimer();
		return 0;
	}
	private void InvokeTaskAction(Action<object> dbAction, object param)
	{
		// The event is set while the lock is held, so a wake-up always follows an enqueue, and the
		// drain under the same lock cannot miss an item.
		lock (this.mLockTaskActionQueue)
		{
			this.mTaskActionQueue.Enqueue(EppyTuple.Create<Action<object>, object>(dbAction, param));
			this.mTaskThreadEvent.Set();
		}
	}
	/// <summary>
	/// Startup loop. Each pass returns if the service was uninitialized, otherwise it calls DBInit.
	/// It leaves the loop once DBInit succeeds and either there is no network or the Dordator
	/// player service is initialized. After a failed DBInit it sleeps one second. After a
	/// successful DBInit with network present but the player not ready, the next pass calls DBInit
	/// again without sleeping.
	/// </summary>
	private static void TaskThreadFunc(object threadFuncParam)
	{
		VideoDownloadService videoDownloadService = (VideoDownloadService)threadFuncParam;
		videoDownloadService.LogDebugInfo("VideoDownloadService.TaskThreadFunc : start");
		while (true)
		{
			if (!videoDownloadService.mIsInitialized)
			{
				if (videoDownloadService.mIsTaskThreadInited)
				{
					videoDownloadService.DBUninit();
				}
				return;
			}
			if (videoDownloadService.DBInit())
			{
				if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect())
				{
					videoDownloadService.mIsTaskThreadInited = true;
					break;
				}
				if (VRServiceManager.GetPlayerService(brariVio.PlayerService.PlayerServiceType.Dordator).IsInitialized)
				{
					videoDownloadService.mIsTaskThreadInited = true;
					break;
				}
				if (!videoDownloadService.mIsInitialized)
				{
					videoDownloadService.LogDebugInfo("PlayerService Initialized : " + videoDownloadService.mIsInitialized);
				}
			}
			else
			{
				Thread.Sleep(1000);
			}
		}
		videoDownloadService.LogDebugInfo(string.Format("VideoDownloadService.TaskThreadFunc : db init done : ({0})", videoDownloadService.mListTasks.Count));
		// Every task that is not COMPLETE is added to the SDK again on this thread, with a log
		// line first if the player service is still not ready. Tasks saved as STARTED or
		// UNAVAILABLE are then shown as Waiting with DataStatus PAUSED, so they resume only
		// through the scheduler.
		lock (videoDownloadService.mLockListTasks)
		{
			foreach (VideoDownloadService.VideoDownloadTaskImp current in videoDownloadService.mListTasks)
			{
				VideoDownloadService.VideoDownloadTaskInfo taskInfo = current.GetTaskInfo();
				videoDownloadService.LogDebugInfo(string.Format("VideoDownloadService.TaskThreadFunc.AddTask:[{0}][{1}/{2}]UiStatus=[{3}]", new object[]
				{
					taskInfo.title,
					taskInfo.order,
					taskInfo.time,
					taskInfo.UiStatus
				}));
				if (taskInfo.DataStatus != DownloadState.DownloadState_COMPLETE)
				{
					if (!VRServiceManager.GetPlayerService(brariVio.PlayerService.PlayerServiceType.Dordator).IsInitialized)
					{
						videoDownloadService.LogError("PlayerService 没有初始化,尝试添加任务");
					}
					videoDownloadService.InvokeSDKAddTask(current);
				}
				if (taskInfo.DataStatus == DownloadState.DownloadState_STARTED || taskInfo.DataStatus == DownloadState.DownloadState_UNAVAILABLE)
				{
					taskInfo.DataStatus = DownloadState.DownloadState_PAUSED;
					taskInfo.UiStatus = VideoDownloadTaskUIStatus.Waiting;
				}
			}
		}
		DordatorLog.LogDebug("yk download", "VideoDownloadService.TaskThreadFunc : handle saved tasks done");
		// Takes a snapshot of the queue under the lock and runs it outside, so an action can
		// enqueue more work without blocking on the lock. That work runs on the next wake-up,
		// which its own Set triggers. An exception ends the batch: it is logged, and the rest of
		// that snapshot is dropped.
		while (videoDownloadService.mIsInitialized)
		{
			videoDownloadService.mTaskThreadEvent.WaitOne();
			EppyTuple<Action<object>, object>[] actions = null;
			lock (videoDownloadService.mLockTaskActionQueue)
			{
				actions = videoDownloadService.mTaskActionQueue.ToArray();
				videoDownloadService.mTaskActionQueue.Clear();
			}
			try
			{
				if (actions != null)
				{
					for (int i = 0; i < actions.Length; i++)
					{
						EppyTuple<Action<object>, object> eppyTuple = actions[i];
						eppyTuple.Item1(eppyTuple.Item2);
					}
				}
			}
			catch (Exception ex)
			{
				DordatorLog.LogError("DBThread.exception=" + ex, new object[0]);
			}
		}
		if (videoDownloadService.mIsTaskThreadInited)
		{
			videoDownloadService.DBUninit();
		}
	}
	private void InvokeDataAction(Action<object> sdkAction, object param)
	{
		lock (this.mLockDataActionQueue)
		{
			this.mDataActionQueue.Enqueue(EppyTuple.Create<Action<object>, object>(sdkAction, param));
			this.mDataThreadEvent.Set();
		}
	}
	/// <summary>
	/// Waits, polling every 800 ms, until the task thread has initialized the database, and returns
	/// if the service is uninitialized first. It then starts the storage timer and runs data
	/// actions in snapshots like the task thread, but without catching exceptions.
	/// </summary>
	private static void DataThreadFunc(object threadFuncParam)
	{
		VideoDownloadService videoDownloadService = (VideoDownloadService)threadFuncParam;
		videoDownloadService.LogDebugInfo("VideoDownloadService.DataThreadFunc : start" + videoDownloadService.mIsInitialized + videoDownloadService.mIsTaskThreadInited);
		while (true)
		{
			if (!videoDownloadService.mIsInitialized)
			{
				return;
			}
			if (videoDownloadService.mIsTaskThreadInited)
			{
				break;
			}
			Thread.Sleep(800);
		}
		videoDownloadService.LogDebugInfo("VideoDownloadService.DataThreadFunc : check player sdk done");
		videoDownloadService.mCheckSpaceTimer.StartTimer();
		while (videoDownloadService.mIsInitialized)
		{
			videoDownloadService.mDataThreadEvent.WaitOne();
			EppyTuple<Action<object>, object>[] actions = null;
			lock (videoDownloadService.mLockDataActionQueue)
			{
				actions = videoDownloadService.mDataActionQueue.ToArray();
				videoDownloadService.mDataActionQueue.Clear();
			}
			videoDownloadService.LogDebugInfo("VideoDownloadService.DataThreadFunc : invoke sdk actions : " + actions.Length);
			if (actions != null)
			{
				for (int i = 0; i < actions.Length; i++)
				{
					EppyTuple<Action<object>, object> eppyTuple = actions[i];
					eppyTuple.Item1(eppyTuple.Item2);
				}
			}
		}
	}
	/// <summary>
	/// Removes the task under the list lock. A task that is not in the list is ignored.
	/// </summary>
	protected void DataRemoveTask(VideoDownloadService.VideoDownloadTaskImp task)
	{
		lock (this.mLockListTasks)
		{
			if (this.mListTasks.Contains(task))
			{
				this.LogDebugInfo(string.Format("数据移除任务 ({0})", task.GetTaskInfo().title));
				this.mListTasks.Remove(task);
			}
		}
	}
	/// <summary>
	/// Appends without checking for duplicates. SDKAddTaskCallbackInMainThread calls it once, after
	/// DBAdd succeeds.
	/// </summary>
	protected void DataAddTask(VideoDownloadService.VideoDownloadTaskImp task)
	{
		this.LogDebugInfo(string.Format("数据增加任务 ({0})", task.GetTaskInfo().title));
		lock (this.mLockListTasks)
		{
			this.mListTasks.Add(task);
		}
	}
	/// <summary>
	/// Queues StartNext on the data thread. OnNetworkChangedAction calls this when slots are free.
	/// </summary>
	protected void DataStartNext()
	{
		this.LogDebugInfo("DataStartNext");
		this.InvokeDataAction(delegate(object obj)
		{
			lock (this.mListTasks)
			{
				this.StartNext();
			}
		}, null);
	}
	/// <summary>
	/// StartTask, PauseTask, StopTask and ResetTask pack the id and callback into a tuple and queue
	/// the SDK call on the task thread. The VideoDownloadRet is passed to the callback there, so
	/// callbacks run on the task thread in request order.
	/// </summary>
	protected void StartTask(int taskId, Action<VideoDownloadRet> callback)
	{
		DordatorLog.LogDebug("yk download", "VideoDownloadService.StartTask : " + taskId.ToString());
		this.InvokeTaskAction(delegate(object param)
		{
            EppyTuple<int, Action<VideoDownloadRet>> eppyTuple = (EppyTuple<int, Action<VideoDownloadRet>>)param;
            eppyTuple.Item2(this.SDKStartTask(eppyTuple.Item1));
		}, EppyTuple.Create<int, Action<VideoDownloadRet>>(taskId, callback));
	}
	protected void PauseTask(int taskId, Action<VideoDownloadRet> callback)
	{
		DordatorLog.LogDebug("yk download", "VideoDownloadService.PauseTask : " + taskId.ToString());
		this.InvokeTaskAction(delegate(object param)
		{
            EppyTuple<int, Action<VideoDownloadRet>> eppyTuple = (EppyTuple<int, Action<VideoDownloadRet>>)param;
			eppyTuple.Item2(this.SDKPauseTask(eppyTuple.Item1));
		}, EppyTuple.Create<int, Action<VideoDownloadRet>>(taskId, callback));
	}
	protected void StopTask(int taskId, Action<VideoDownloadRet> callback)
	{
		this.InvokeTaskAction(delegate(object param)
		{
            EppyTuple<int, Action<VideoDownloadRet>> eppyTuple = (EppyTuple<int, Action<VideoDownloadRet>>)param;
			eppyTuple.Item2(this.SDKStopTask(eppyTuple.Item1));
		}, EppyTuple.Create<int, Action<VideoDownloadRet>>(taskId, callback));
	}
	protected void ResetTask(int taskId, Action<VideoDownloadRet> callback)
	{
		this.InvokeTaskAction(delegate(object param)
		{
            EppyTuple<int, Action<VideoDownloadRet>> eppyTuple = (EppyTuple<int, Action<VideoDownloadRet>>)param;
			eppyTuple.Item2(this.SDKResetTask(eppyTuple.Item1));
		}, EppyTuple.Create<int, Action<VideoDownloadRet>>(taskId, callback));
	}
	/// <summary>
	/// Returns a snapshot array synchronously on the caller's thread. Later list changes do not
	/// affect the array, but the task objects in it are shared.
	/// </summary>
	public void GetCurListTaskWithNoDbAction(Action<VideoDownloadService.VideoDownloadTask[], object> callback, object userData)
	{
		if (callback == null)
		{
			return;
		}
		VideoDownloadService.VideoDownloadTask[] param = null;
		lock (this.mLockListTasks)
		{
			param = this.mListTasks.ToArray();
		}
		callback(param, userData);
	}
	/// <summary>
	/// True when any task for this album and episode is not COMPLETE, including paused, waiting and
	/// failed ones. The stream definition is not compared.
	/// </summary>
	public bool IsTaskDownloading(long albumId, long episodeId)
	{
		lock (this.mLockListTasks)
		{
			foreach (VideoDownloadService.VideoDownloadTaskImp current in this.mListTasks)
			{
				VideoDownloadService.VideoDownloadTaskInfo taskInfo = current.GetTaskInfo();
				if (taskInfo.albumId == albumId && taskInfo.episodeId == episodeId && taskInfo.DataStatus != DownloadState.DownloadState_COMPLETE)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns the first matching COMPLETE record through taskinfo, which stays null otherwise.
	/// Each task that does not match is logged.
	/// </summary>
	public bool IsTaskPlayable(long albumId, long episodeId, out VideoDownloadService.VideoDownloadTaskInfo taskinfo)
	{
		taskinfo = null;
		lock (this.mLockListTasks)
		{
			foreach (VideoDownloadService.VideoDownloadTaskImp current in this.mListTasks)
			{
				VideoDownloadService.VideoDownloadTaskInfo taskInfo = current.GetTaskInfo();
				if (taskInfo.albumId == albumId && taskInfo.episodeId == episodeId && taskInfo.IsPlayable())
				{
					this.LogDebugInfo(string.Format("VideoDownloadService.IsTaskPlayable:[{0}][album={1}episode={2}]", true, albumId, episodeId));
					taskinfo = taskInfo;
					return true;
				}
				this.LogDebugInfo(string.Format("VideoDownloadService.IsTaskPlayable:[{0}][album={1}episode={2},IsPlayable={3},taskAlbumId={4},taskEpisodeId={5}]", new object[]
				{
					true,
					albumId,
					episodeId,
					taskInfo.IsPlayable(),
					taskInfo.albumId,
					taskInfo.episodeId
				}));
			}
		}
		this.LogDebugInfo(string.Format("VideoDownloadService.IsTaskPlayable:[{0}][album={1}episode={2}]", false, albumId, episodeId));
		return false;
	}
	/// <summary>
	/// On the data thread, snapshots the list and refreshes each task's metadata. The callback is
	/// called once every refresh has reported completion, or immediately when there are no tasks.
	/// taskCount is shared by all refresh closures: with three tasks it starts at 3, and the third
	/// completion brings it to 0, sets isCanDownload and calls back. The callback runs on the
	/// thread that reports the last completion.
	/// </summary>
	public void GetTasks(Action<VideoDownloadService.VideoDownloadTask[], object> callback, object userData)
	{
		this.InvokeDataAction(delegate(object param)
		{
			VideoDownloadService.VideoDownloadTask[] taskArray = null;
			lock (this.mLockListTasks)
			{
				int taskCount = this.mListTasks.Count;
				taskArray = this.mListTasks.ToArray();
				if (taskCount == 0)
				{
					DordatorLog.LogInfo("yk download", string.Format("点击进入下载页 完成 count == 0", new object[0]));
					callback(taskArray, userData);
				}
				else
				{
					for (int i = 0; i < this.mListTasks.Count; i++)
					{
						this.mListTasks[i].RefreshMeta(delegate
						{
							taskCount--;
							DordatorLog.LogInfo("yk download", string.Format("点击进入下载页 检测任务详情任务剩余count:{0}", taskCount));
							if (taskCount == 0)
							{
								DordatorLog.LogInfo("yk download", string.Format("点击进入下载页 检测任务详情任务完成", new object[0]));
								this.isCanDownload = true;
								callback(taskArray, userData);
							}
						});
					}
				}
			}
		}, null);
	}
	/// <summary>
	/// Stricter than SafeCanStartTask. Besides storage above Config.MinSpaceForDown, it needs Unity
	/// to report a connection that is neither none nor carrier data, so a device on mobile data
	/// fails here. Only the CubeError handler uses it.
	/// </summary>
	protected bool CanStartTask()
	{
		bool hasSpace = Util.GetPhoneSpaceLeft() > Config.MinSpaceForDown;
		if (!hasSpace)
		{
			return false;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Needs storage above Config.MinSpaceForDown and any network connection reported by
	/// SystemInfoService, including mobile data.
	/// </summary>
	protected bool SafeCanStartTask()
	{
		bool hasSpace = Util.GetPhoneSpaceLeft() > Config.MinSpaceForDown;
		if (!hasSpace)
		{
			return false;
		}
		if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// VideoDownloadTaskInfo does not override Equals, so this is a reference comparison, and
	/// inputTask must be the record object taken from a task. A copy matches nothing. Only the
	/// first match is reset, and on success it is started again through Start.
	/// </summary>
	public void ResetByTaskInfo(VideoDownloadService.VideoDownloadTaskInfo inputTask)
	{
		lock (this.mLockListTasks)
		{
			using (List<VideoDownloadService.VideoDownloadTaskImp>.Enumerator enumerator = this.mListTasks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					VideoDownloadService.VideoDownloadTaskImp _taskImp = enumerator.Current;
					VideoDownloadService.VideoDownloadTaskInfo taskInfo = _taskImp.GetTaskInfo();
					if (inputTask.Equals(taskInfo))
					{
						this.ResetTask(_taskImp.TaskId, delegate(VideoDownloadRet errorCode)
						{
							if (errorCode != VideoDownloadRet.VideoDownloadRet_Succ)
							{
								DordatorLog.LogInfo("yk download", string.Format("单点付费后 任务[{0}]重置失败 error = [{1}]", inputTask.title, errorCode));
							}
							else
							{
								DordatorLog.LogInfo("yk download", string.Format("单点付费后 任务[{0}]重置成功", inputTask.title));
								_taskImp.Start();
							}
						});
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// On the task thread, looks for a task with the same album id, episode id and definition. If
	/// one exists, it restarts that task and hands it to the callback on the main thread, only
	/// while the app is playing, instead of creating a duplicate. mAlbumMeta and mEpisodeMeta are
	/// read for each existing task, so they must not be null when the list is non-empty.
	/// </summary>
	public void AddTask(YKUI.TryDownloadItemInputData inputData, VideoDownloadService.OnStatusChanged statusCallback, Action<VideoDownloadService.VideoDownloadTask, object> callback, object userData)
	{
		this.InvokeTaskAction(delegate(object param)
		{
			lock (this.mLockListTasks)
			{
				using (List<VideoDownloadService.VideoDownloadTaskImp>.Enumerator enumerator = this.mListTasks.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						VideoDownloadService.VideoDownloadTaskImp task = enumerator.Current;
						VideoDownloadService.VideoDownloadTaskInfo taskInfo = task.GetTaskInfo();
						if (taskInfo.albumId == inputData.mAlbumMeta.QipuId() && taskInfo.episodeId == inputData.mEpisodeMeta.QipuId() && taskInfo.bitStream == inputData.mUserRealDownloadStreamData.mDefinition)
						{
							this.LogDebugInfo("add: download task existd");
							task.Start();
							if (VRServiceManager.GetSystemInfoService().applicationPlaying)
							{
								VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _param)
								{
									if (callback != null)
									{
										callback(task, userData);
									}
								}, null, false);
							}
							return;
						}
					}
				}
			}
			this.LogDebugInfo("add: download task，not existd");
			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _param)
			{
				this.CreateNewTaskInMainThread(inputData, statusCallback, callback, userData);
			}, null, false);
		}, null);
	}
	/// <summary>
	/// Creates the task with a fresh id, fills its record and registers its message receiver. It
	/// then queues the SDK add on the task thread, and after that add, the result handling back on
	/// the main thread. At this point the task is neither in mListTasks nor in the database.
	/// </summary>
	protected void CreateNewTaskInMainThread(YKUI.TryDownloadItemInputData inputData, VideoDownloadService.OnStatusChanged statusCallback, Action<VideoDownloadService.VideoDownloadTask, object> callback, object userData)
	{
		this.LogDebugInfo("CreateNewTaskInMainThread");
		VideoDownloadService.VideoDownloadTaskImp newTask = new VideoDownloadService.VideoDownloadTaskImp(this, this.GenerateTaskId(), statusCallback);
		VideoDownloadService.VideoDownloadTaskInfo taskInfo = newTask.GetTaskInfo();
		taskInfo.InitByInputData(ref inputData);
		newTask.Init();
		this.LogDebugInfo("invoke sdk add");
		this.InvokeTaskAction(delegate(object param1)
		{
			this.LogDebugInfo("sdk add begin");
			this.InvokeSDKAddTask(newTask);
			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _param)
			{
				this.SDKAddTaskCallbackInMainThread(newTask, callback, userData);
			}, null, false);
		}, null);
	}
	/// <summary>
	/// A task whose add set DataStatus to ERROR is unregistered and reported to the callback as
	/// null, and it is never stored. Otherwise the record is written to the database on the task
	/// thread. Only if DBAdd succeeds is the task added to mListTasks on the data thread and
	/// reported on the main thread with OnDownloadTaskAddSuccess. The task is not started here.
	/// </summary>
	protected void SDKAddTaskCallbackInMainThread(VideoDownloadService.VideoDownloadTaskImp task, Action<VideoDownloadService.VideoDownloadTask, object> callback, object userData)
	{
		if (task.GetTaskInfo().DataStatus == DownloadState.DownloadState_ERROR)
		{
			this.LogDebugInfo("SDKAddTaskCallbackInMainThread:failed");
			task.Uninit();
            if (callback != null)
            {
                callback.Invoke(null, userData);
            }
			return;
		}
		this.LogDebugInfo("SDKAddTaskCallbackInMainThread:successed");
		task.CheckImage();
		this.InvokeTaskAction(delegate(object param)
		{
			if (this.DBAdd(task.GetTaskInfo()))
			{
				this.InvokeDataAction(delegate(object obj)
				{
                    VideoDownloadService.VideoDownloadTaskImp taskImp = obj as VideoDownloadService.VideoDownloadTaskImp;
					this.DataAddTask(taskImp);
				}, task);
				if (VRServiceManager.GetSystemInfoService().applicationPlaying)
				{
					VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _param)
					{
                        if (callback != null)
                        {
                            callback.Invoke(task, userData);
                        }
						VRServiceManager.GetMessageService().SendMessage("OnDownloadTaskAddSuccess", task.GetTaskInfo());
					}, null, false);
				}
			}
		}, null);
	}
	/// <summary>
	/// Passes the ids as strings and episodeVipInfo as the VIP argument. On failure the task
	/// becomes ERROR and AddTaskFaile, and the status is then refined from the return code. ScError
	/// with a Boss error and BitStreamNotFoundAudioType become VipBitStream,
	/// BitStreamNotFoundDefinition becomes EmptyBitStream, and the three null or invalid codes get
	/// their like-named statuses. Without network the refinement is skipped. Listeners are notified
	/// on failure only.
	/// </summary>
	protected void InvokeSDKAddTask(VideoDownloadService.VideoDownloadTaskImp task)
	{
		VideoDownloadService.VideoDownloadTaskInfo taskInfo = task.GetTaskInfo();
		VideoDownloadRet videoDownloadRet = this.SDKAddTask(task.TaskId, taskInfo.albumId.ToString(), taskInfo.episodeId.ToString(), taskInfo.SDKVideoType, (int)taskInfo.episodeVipInfo, taskInfo.bitStream, (int)taskInfo.streamCodecType, taskInfo.hdrType, (int)taskInfo.audioType, (int)taskInfo.channelType, taskInfo.languageId);
		if (videoDownloadRet != VideoDownloadRet.VideoDownloadRet_Succ)
		{
			task.GetTaskInfo().DataStatus = DownloadState.DownloadState_ERROR;
			task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.AddTaskFaile;
			DordatorLog.LogError("yk download", string.Format("任务[{0}]添加失败 errorCode = [{1}]", task.GetTaskInfo().title, videoDownloadRet), false);
			if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect())
			{
				task.NotifyStatusChanged();
				return;
			}
			if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_ScError)
			{
				string lastSdkError = this.GetLastSdkError();
				DownloadError downloadError = new DownloadError();
				downloadError.ParseMainCode(lastSdkError);
				DordatorLog.LogError("yk download", string.Format("任务[{0}]添加失败 scErrorCode = [{1}]", task.GetTaskInfo().title, lastSdkError), false);
				if (downloadError.IsBossError())
				{
					task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.VipBitStream;
				}
			}
			else if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_BitStreamNotFoundDefinition)
			{
				task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.EmptyBitStream;
			}
			else if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_ScTaskNull)
			{
				task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.ScTaskNull;
			}
			else if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_DownloaderMgrNull)
			{
				task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.DownloaderMgrNull;
			}
			else if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_InvalidParam)
			{
				task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.InvalidParam;
			}
			else if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_BitStreamNotFoundAudioType)
			{
				task.GetTaskInfo().UiStatus = VideoDownloadTaskUIStatus.VipBitStream;
			}
			task.NotifyStatusChanged();
			return;
		}
		this.LogDebugInfo(string.Format("任务[{0}]添加成功", task.GetTaskInfo().title));
	}
	protected int GenerateTaskId()
	{
		lock (this.mLockTaskIdCounter)
		{
			// Post-increment: the first call returns 0, the next 1, and so on.
			return this.mTaskIdCounter++;
		}
	}
	/// <summary>
	/// Unregisters the message receiver at once, then removes the task from the SDK on the task
	/// thread. Whatever the SDK returns, the record is removed from the database and the file is
	/// deleted if it exists. The task then leaves the list on the data thread, where
	/// StartNextOnDelete counts its size as freed space. The three branches differ only in what
	/// they log.
	/// </summary>
	public void RemoveTask(VideoDownloadService.VideoDownloadTask task)
	{
		VideoDownloadService.VideoDownloadTaskImp taskImp = (VideoDownloadService.VideoDownloadTaskImp)task;
		taskImp.Uninit();
		this.InvokeTaskAction(delegate(object param)
		{
			VideoDownloadService.VideoDownloadTaskImp removingTask = (VideoDownloadService.VideoDownloadTaskImp)param;
			VideoDownloadService.VideoDownloadTaskInfo taskInfo = removingTask.GetTaskInfo();
			VideoDownloadRet videoDownloadRet = this.SDKRemoveTask(removingTask.TaskId);
			if (videoDownloadRet == VideoDownloadRet.VideoDownloadRet_Succ)
			{
				this.LogDebugInfo(string.Format("移除任务成功 ({0})", taskInfo.title));
				this.DBRemove(taskInfo);
				if (File.Exists(removingTask.GetTaskInfo().filePath))
				{
					File.Delete(removingTask.GetTaskInfo().filePath);
				}
				this.InvokeDataAction(delegate(object obj)
				{
                    VideoDownloadService.VideoDownloadTaskImp listTask = (VideoDownloadService.VideoDownloadTaskImp)obj;
					this.DataRemoveTask(listTask);
					this.StartNextOnDelete((long)removingTask.GetTaskInfo().fileSize);
				}, removingTask);
				return;
			}
			this.LogError(string.Format("移除任务失败 ({0})({1})", taskInfo.title, videoDownloadRet));
			if (taskInfo.UiStatus == VideoDownloadTaskUIStatus.EmptyBitStream || taskInfo.UiStatus == VideoDownloadTaskUIStatus.AddTaskFaile || taskInfo.UiStatus == VideoDownloadTaskUIStatus.OnlyVipAllow || taskInfo.UiStatus == VideoDownloadTaskUIStatus.VipBitStream)
			{
				this.LogDebugInfo(string.Format("内存中任务删除成功 ({0})", taskInfo.title));
				this.DBRemove(taskInfo);
				if (File.Exists(removingTask.GetTaskInfo().filePath))
				{
					File.Delete(removingTask.GetTaskInfo().filePath);
				}
				this.InvokeDataAction(delegate(object obj)
				{
                    VideoDownloadService.VideoDownloadTaskImp listTask = (VideoDownloadService.VideoDownloadTaskImp)obj;
					this.DataRemoveTask(listTask);
					this.StartNextOnDelete((long)removingTask.GetTaskInfo().fileSize);
				}, removingTask);
				return;
			}
			if (taskInfo.DataStatus != DownloadState.DownloadState_COMPLETE)
			{
				DordatorLog.LogError(this.LOG_DOWNLOAD, string.Format("代码错误导致的错误任务删除成功 ({0})({1})", taskInfo.title, videoDownloadRet), false);
			}
			this.DBRemove(taskInfo);
			if (File.Exists(removingTask.GetTaskInfo().filePath))
			{
				File.Delete(removingTask.GetTaskInfo().filePath);
			}
			this.InvokeDataAction(delegate(object obj)
			{
                VideoDownloadService.VideoDownloadTaskImp listTask = (VideoDownloadService.VideoDownloadTaskImp)obj;
				this.DataRemoveTask(listTask);
				this.StartNextOnDelete((long)removingTask.GetTaskInfo().fileSize);
			}, removingTask);
		}, taskImp);
	}
	/// <summary>
	/// A null array is ignored. Each task is queued as a separate removal.
	/// </summary>
	public void RemoveTasks(VideoDownloadService.VideoDownloadTask[] tasks)
	{
		if (tasks != null)
		{
			for (int i = 0; i < tasks.Length; i++)
			{
				VideoDownloadService.VideoDownloadTask task = tasks[i];
				this.RemoveTask(task);
			}
		}
	}
	/// <summary>
	/// Runs on the data thread. It walks the list from the front and force-starts Waiting tasks
	/// while slots remain, counting deleteSize as already free: with 300 left, 200 deleted and a
	/// minimum of 400, 300 + 200 &gt; 400 allows a start. It stops at the first waiting task when
	/// space or network is lacking.
	/// </summary>
	private void StartNextOnDelete(long deleteSize)
	{
		this.LogDebugInfo(string.Format("删除了空间 = ({0})", deleteSize));
		int freeSlots = this.CanAddTaskNum();
		if (freeSlots > 0)
		{
			for (int i = 0; i < this.mListTasks.Count; i++)
			{
				if (freeSlots <= 0)
				{
					break;
				}
				if (this.mListTasks[i].GetTaskInfo().UiStatus == VideoDownloadTaskUIStatus.Waiting)
				{
					bool hasSpace = Util.GetPhoneSpaceLeft() + deleteSize > Config.MinSpaceForDown;
					if (!hasSpace)
					{
						break;
					}
					this.LogDebugInfo("有足够的空间!!!");
					if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect())
					{
						break;
					}
					this.LogDebugInfo("有正常的网络!!!");
					this.mListTasks[i].ForceStart();
					freeSlots--;
				}
			}
		}
	}
	/// <summary>
	/// With free slots, this starts Waiting tasks from the front through Start, which checks slots
	/// again on the data thread. Otherwise it walks from the back, moving STARTED tasks to Waiting
	/// and counting freeSlots up. The loop stops only at exactly 0, so 0 moves nothing and -2 moves
	/// the last two started tasks.
	/// </summary>
	private void StartNext()
	{
		int freeSlots = this.CanAddTaskNum();
		if (freeSlots > 0)
		{
			for (int i = 0; i < this.mListTasks.Count; i++)
			{
				if (freeSlots <= 0)
				{
					break;
				}
				if (this.mListTasks[i].GetTaskInfo().UiStatus == VideoDownloadTaskUIStatus.Waiting)
				{
					if (!this.SafeCanStartTask())
					{
						break;
					}
					this.mListTasks[i].Start();
					freeSlots--;
				}
			}
			return;
		}
		for (int j = this.mListTasks.Count - 1; j >= 0; j--)
		{
			if (freeSlots == 0)
			{
				break;
			}
			VideoDownloadService.VideoDownloadTaskImp videoDownloadTaskImp = this.mListTasks[j];
			if (videoDownloadTaskImp.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
			{
				videoDownloadTaskImp.InvokeWaiting();
				freeSlots++;
			}
		}
	}
	/// <summary>
	/// Logs one line per task as id-title#UiStatus:filePath.
	/// </summary>
	public void PrintDownloadingList(bool all)
	{
		lock (this.mLockListTasks)
		{
			StringBuilder stringBuilder = new StringBuilder("任务列表 : \n");
			foreach (VideoDownloadService.VideoDownloadTaskImp current in this.mListTasks)
			{
				VideoDownloadService.VideoDownloadTaskInfo taskInfo = current.GetTaskInfo();
				stringBuilder.Append(current.TaskId).Append("-").Append(taskInfo.title).Append("#").Append(taskInfo.UiStatus).Append(":").Append(taskInfo.filePath).Append(":\n");
			}
			this.LogDebugInfo(stringBuilder.ToString());
		}
	}
	/// <summary>
	/// Creates a Toast, so callers post this to the main thread through Update actions. Empty text
	/// shows nothing.
	/// </summary>
	protected void ShowTips(string tips)
	{
		if (!StringUtil.IsEmpty(tips))
		{
			new Toast(YKPageType.None).Show(tips, false, ToastStyleEnum.Normal);
		}
	}
	/// <summary>
	/// Shows nothing when there is no network or the device is on mobile data. Otherwise it shows
	/// the low-storage toast when space is at or below the minimum, and a failure toast with the
	/// title in all other cases.
	/// </summary>
	protected void ShowErrorTips(string title)
	{
		if (!PlatformManager.NetworkReachable())
		{
			return;
		}
		if (PlatformManager.GetNetworkType() != NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			if (Util.GetPhoneSpaceLeft() <= Config.MinSpaceForDown)
			{
				this.ShowTips("空间不足，已停止视频下载");
				return;
			}
			this.ShowTips(string.Format("《{0}》下载失败>_<", title));
		}
	}
	/// <summary>
	/// Message handler that moves the check onto the data thread.
	/// </summary>
	protected void OnNetworkChanged(object param)
	{
		this.LogDebugInfo("网络状态发生变化");
		this.InvokeDataAction(delegate(object obj)
		{
			this.OnNetworkChangedAction();
		}, null);
	}
	/// <summary>
	/// Called from the data thread, from RefreshMeta, and from the storage timer thread. When
	/// downloads are allowed and there is network, it starts waiting tasks if slots are free, or
	/// trims started tasks when too many run: IsVip turning false while four run gives 1 − 4 = −3,
	/// so the last three go to Waiting. Otherwise every STARTED task goes to Waiting. The
	/// disconnect toast appears only when there is no network and some task was stopped.
	/// </summary>
	protected void OnNetworkChangedAction()
	{
		this.LogDebugInfo("检测网络");
		string tips = null;
		bool hasNetwork = true;
		if (!VRServiceManager.GetSystemInfoService().HasNetworkConnect())
		{
			hasNetwork = false;
			tips = "网络已断开，已停止视频下载";
		}
		this.LogDebugInfo(string.Format("检测网络结果 ({0})({1})", hasNetwork, VRServiceManager.GetSystemInfoService().networkReachability));
		lock (this.mLockListTasks)
		{
			if (this.isCanDownload && hasNetwork)
			{
				if (this.mListTasks.Count > 0)
				{
					int freeSlots = this.CanAddTaskNum();
					if (freeSlots > 0)
					{
						this.DataStartNext();
					}
					else if (freeSlots < 0)
					{
						for (int i = this.mListTasks.Count - 1; i >= 0; i--)
						{
							if (freeSlots == 0)
							{
								break;
							}
							VideoDownloadService.VideoDownloadTaskImp videoDownloadTaskImp = this.mListTasks[i];
							if (videoDownloadTaskImp.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
							{
								videoDownloadTaskImp.InvokeWaiting();
								freeSlots++;
							}
						}
					}
				}
				tips = string.Empty;
			}
			else
			{
				bool stoppedAny = false;
				for (int j = 0; j < this.mListTasks.Count; j++)
				{
					VideoDownloadService.VideoDownloadTaskImp videoDownloadTaskImp2 = this.mListTasks[j];
					if (videoDownloadTaskImp2.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
					{
						videoDownloadTaskImp2.InvokeWaiting();
						if (!stoppedAny)
						{
							stoppedAny = true;
						}
					}
				}
				if (!stoppedAny)
				{
					tips = string.Empty;
				}
			}
		}
		// The toast is posted to the main thread only while the app is playing.
		if (!string.IsNullOrEmpty(tips) && VRServiceManager.GetSystemInfoService().applicationPlaying)
		{
			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _param)
			{
				this.ShowTips(tips);
			}, null, false);
		}
	}
	/// <summary>
	/// Runs every second on a timer thread. With enough storage it reruns the network check, which
	/// also starts waiting tasks when slots free up. Without enough storage, every STARTED task is
	/// moved to Waiting, and a low-storage toast is posted in each tick that stopped at least one
	/// task.
	/// </summary>
	protected void OnCheckSpaceTimer(object sender, System.Timers.ElapsedEventArgs e)
	{
		this.LogDebugInfo("OnCheckSpaceTimer ");
		bool hasSpace = Util.GetPhoneSpaceLeft() > Config.MinSpaceForDown;
		this.LogDebugInfo(string.Format("当前空间通过({0}) ,剩余空间 ({1})", hasSpace, Util.GetPhoneSpaceLeft()));
		if (hasSpace)
		{
			this.OnNetworkChangedAction();
		}
		else
		{
			lock (this.mLockListTasks)
			{
				bool stoppedAny = false;
				for (int i = 0; i < this.mListTasks.Count; i++)
				{
					VideoDownloadService.VideoDownloadTaskImp videoDownloadTaskImp = this.mListTasks[i];
					if (videoDownloadTaskImp.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
					{
						videoDownloadTaskImp.InvokeWaiting();
						stoppedAny = true;
					}
				}
				if (VRServiceManager.GetSystemInfoService().applicationPlaying && stoppedAny)
				{
					stoppedAny = false;
					VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object _param)
					{
						this.ShowTips("空间不足，已停止视频下载");
					}, null, false);
				}
			}
		}
	}
	/// <summary>
	/// Parses the JSON with Unity's JsonUtility, drops 8K and 6K definitions, sorts the list, and
	/// passes the result to the latest registered callback. The result may be null.
	/// </summary>
	private void OnSDKBitStreamInfoMsg(object msg)
	{
		string json = msg as string;
		DordatorLog.LogInfo(this.LOG_DOWNLOAD, string.Format("Download SDK Defination->{0}", json));
        IBitStreamDownLoad data = JsonUtility.FromJson<IBitStreamDownLoad>(json);
		this.Filter8K6K(data);
		if (data != null)
		{
			data.SortWithBitStream();
		}
		if (this._onSDKGetBitStreamDataDown != null)
		{
			this._onSDKGetBitStreamDataDown(data);
		}
	}
	/// <summary>
	/// Removes entries in place. The index advances only when nothing was removed, so runs of
	/// matches are all caught: [X8K, X6K, A] keeps index 0 twice and leaves [A]. videoStreamList
	/// must not be null.
	/// </summary>
	private void Filter8K6K(IBitStreamDownLoad bitdownload)
	{
		if (bitdownload == null)
		{
			return;
		}
		int index = 0;
		while (index < bitdownload.videoStreamList.Count)
		{
			uint definition = (uint)bitdownload.videoStreamList[index].definition;
			if (definition == VideoStream.BitStreamDefinition_X8K || definition == VideoStream.BitStreamDefinition_X6K)
			{
				bitdownload.videoStreamList.RemoveAt(index);
			}
			else
			{
				index++;
			}
		}
	}
	public void GetBitStream(string albumId, string tvId, int mediaType, int isVip, VideoDownloadService.OnBitStreamDataDown dataDown)
	{
	}
	/// <summary>
	/// The callback is stored before the platform hook is called, so a result that arrives during
	/// the call still reaches it.
	/// </summary>
	public void GetSDKDownloadBitStream(string albumId, string tvId, int mediaType, int isVip, VideoDownloadService.OnSDKBitStreamDataDown dataDown)
	{
		this.LogDebugInfo(string.Format("SDK Defination GetBitStream() albumId={0},tvId={1},mediaType={2},isVip={3}", new object[]
		{
			albumId,
			tvId,
			mediaType,
			isVip
		}));
		this._onSDKGetBitStreamDataDown = dataDown;
		this.GetBitStream(albumId, tvId, mediaType, isVip);
	}
    /// <summary>
    /// Checked on every slot count, so the limit follows the current login and membership state.
    /// </summary>
    protected bool IsVip()
	{
		return PassportUtil.IsVipUserAndVipValid();
	} 
	/// <summary>
	/// Counts tasks whose DataStatus is STARTED. A start or pause still queued on the task thread
	/// does not change the count until its status is updated.
	/// </summary>
	protected int GetNowStartedNum()
	{
		int startedCount = 0;
		for (int i = 0; i < this.mListTasks.Count; i++)
		{
			if (this.mListTasks[i].GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
			{
				startedCount++;
			}
		}
		return startedCount;
	}
	/// <summary>
	/// Can be negative: a non-VIP user with three started tasks gives 1 − 3 = −2.
	/// </summary>
	protected int CanAddTaskNum()
	{
		return this.GetMaxTaskNum() - this.GetNowStartedNum();
	}
	protected int GetMaxTaskNum()
	{
		if (this.IsVip())
		{
			return 5;
		}
		return 1;
	}
	/// <summary>
	/// When no slot is free, moves STARTED tasks to Waiting from the back of the list until one
	/// slot is free. From 0 it moves one task, and from −2 it moves three.
	/// </summary>
	protected void MakePlaceForNewTask()
	{
		int freeSlots = this.CanAddTaskNum();
		if (freeSlots <= 0)
		{
			for (int i = this.mListTasks.Count - 1; i >= 0; i--)
			{
				if (freeSlots > 0)
				{
					break;
				}
				VideoDownloadService.VideoDownloadTaskImp videoDownloadTaskImp = this.mListTasks[i];
				if (videoDownloadTaskImp.GetTaskInfo().DataStatus == DownloadState.DownloadState_STARTED)
				{
					videoDownloadTaskImp.InvokeWaiting();
					freeSlots++;
				}
			}
		}
	}
	/// <summary>
	/// Handles logout and user-info changes by resetting unfinished tasks through the SDK. Reset
	/// then restarts those that were STARTED, so they run again under the new membership.
	/// </summary>
	public void RefreshDownStatus(object obj)
	{
		this.LogDebugInfo("会员状态发生变化");
		if (this.mListTasks.Count > 0)
		{
			for (int i = 0; i < this.mListTasks.Count; i++)
			{
				if (this.mListTasks[i].GetTaskInfo().DataStatus != DownloadState.DownloadState_COMPLETE && (this.mListTasks[i].GetTaskInfo().UiStatus != VideoDownloadTaskUIStatus.AddTaskFaile || this.mListTasks[i].GetTaskInfo().UiStatus != VideoDownloadTaskUIStatus.EmptyBitStream || this.mListTasks[i].GetTaskInfo().UiStatus != VideoDownloadTaskUIStatus.VipBitStream))
				{
					this.mListTasks[i].Reset();
				}
			}
		}
	}
	public void LogError(string log)
	{
		DordatorLog.LogError(this.LOG_DOWNLOAD, log, false);
	}
	/// <summary>
	/// With the debug_log_downloadInfo key on, messages are logged at info level instead of debug.
	/// </summary>
	public void LogDebugInfo(string log)
	{
		if (YKDebugerConfig.GetInstance().GetDebugKey("debug_log_downloadInfo"))
		{
			DordatorLog.LogInfo(this.LOG_DOWNLOAD, log);
			return;
		}
		DordatorLog.LogDebug(this.LOG_DOWNLOAD, log);
	}
	protected bool WriteFile(string filePath, string content)
	{
        List<string> list = new List<string>();
		list.Add(content);
		return this.WriteFile(filePath, list);
	}
    /// <summary>
    /// Replaces the file with one line per string, and a null list produces an empty file.
    /// Exceptions are logged, and true is returned in every case.
    /// </summary>
    protected bool WriteFile(string filePath, List<string> content)
	{
		try
		{
			FileInfo fileInfo = new FileInfo(filePath);
			if (fileInfo.Exists)
			{
				File.Delete(filePath);
			}
			using (StreamWriter streamWriter = fileInfo.CreateText())
			{
				if (content != null)
				{
					foreach (string current in content)
					{
						streamWriter.WriteLine(current);
					}
				}
				streamWriter.Close();
			}
		}
		catch (Exception ex)
		{
			DordatorLog.LogError("WriteFile:Exception:" + ex, new object[0]);
		}
		return true;
	}
	/// <summary>
	/// Appends each line to content, creating the list if it is null. A missing or unopenable file
	/// returns content unchanged, which may be null.
	/// </summary>
	protected List<string> ReadFile(string filePath, List<string> content = null)
	{
		if (!File.Exists(filePath))
		{
			return content;
		}
		StreamReader streamReader = null;
		try
		{
			streamReader = File.OpenText(filePath);
		}
		catch (Exception)
		{
			return content;
		}
		if (content == null)
		{
            content = new List<string>();
		}
		string item;
		while ((item = streamReader.ReadLine()) != null)
		{
			content.Add(item);
		}
		streamReader.Close();
		streamReader.Dispose();
		return content;
	}
	/// <summary>
	/// Returns the whole text, or null when the file is missing or cannot be opened.
	/// </summary>
	protected string ReadWholeFile(string filePath)
	{
		if (!File.Exists(filePath))
		{
			DordatorLog.LogDebug("UNITY", "DordatorVideoDownloadService.DBInit AAA : " + filePath + " not found");
			return null;
		}
		StreamReader streamReader = null;
		try
		{
			streamReader = File.OpenText(filePath);
		}
		catch (Exception)
		{
			return null;
		}
		string result = streamReader.ReadToEnd();
		streamReader.Close();
		streamReader.Dispose();
		return result;
	}
}
}
