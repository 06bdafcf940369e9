using System.Collections.Generic;
using System.IO;
using System.Text;
using brariVio;
using UnityEngine;
using ValleTra;
using LitJson;

namespace brariVio.EditorPlayer {
	/// <summary>
	/// Simulate Play data.
	/// </summary>
	public class EditorPlayerSimulateData{

		private SimulateVideoData mDefaultVideoData;
		private SimulateVideoData mLocalVideoData;
		private SimulateVideoData mNextVideoData;
		private SimulateVideoData mCurVideoData;

		List<SimulateVideoData> mSimulateVideoDataList=new List<SimulateVideoData>();

		public EditorPlayerSimulateData(){
			InitVideoData ();
		}

		public string LogTag {
			get {
				return "EditorPlayerSimulateData:";
			}
		}

		public void Simulate(){
			SimulateVideoData data=new SimulateVideoData ();
			string json=JsonUtility.ToJson (data);
			Debug.Log (":"+json);
		}
		/// <summary>
		/// Loads the simulate data.
		/// From Assets/_TEST/EditorPlayer/
		/// </summary>
		/// <returns>The simulate data.</returns>
		/// <param name="albumId">Album identifier.</param>
		/// <param name="tvId">Tv identifier.</param>
		public SimulateVideoData LoadSimulateData(string albumId, string tvId){
			SimulateVideoData data=null;

			// Test files live under the project's Assets folder and are named
			// "<albumId>_<tvId>.txt".
			string filePath = Application.dataPath + "/_TEST/EditorPlayer/";
			Debug.Log (LogTag + filePath);

			string fileName = string.Format ("{0}{1}_{2}.txt",filePath,albumId,tvId);
			DordatorLog.LogInfo (LogTag, "LoadSimulateData File=" + fileName);

			if (File.Exists (fileName)) {
				string jsonText = File.ReadAllText (fileName);
				Debug.Log (LogTag + jsonText);
				// If the file is missing this returns null; callers fall back to a generated
				// entry.
				data=JsonUtility.FromJson<SimulateVideoData> (jsonText);
				Debug.Log (LogTag + data.ToString ());
			}
				
			return data;
		}

		void InitVideoData () {
			if (mDefaultVideoData == null) {
				// The "0_0" file supplies the default template. If it is missing, the default
				// stays null and new entries use the class defaults.
				mDefaultVideoData = LoadSimulateData ("0","0");
			}

			if (mLocalVideoData == null) {
				mLocalVideoData = new SimulateVideoData ();
				// This is the local entry's 3000 ms duration. With it, any start position of 3000
				// or more clamps to -2000.
				mLocalVideoData.url = "/MP4";
				mLocalVideoData.totalDuration = 3000;
			}
		}

		 /// <summary>
		 /// 寻找简单试数据，没有则根据专辑id，视频ID创建一个简单试数据
		 /// </summary>
		 /// <returns>The create video simulate data.</returns>
		 /// <param name="albumId">Album identifier.</param>
		 /// <param name="tvId">Tv identifier.</param>
		private SimulateVideoData FindCreateVideoSimulateData(string albumId, string tvId ){
			SimulateVideoData data=null;

			for (int i = 0; i < mSimulateVideoDataList.Count; i++) {
				SimulateVideoData vd = mSimulateVideoDataList [i];
				if (vd.tvId.Equals (tvId) && vd.albumId.Equals (albumId)) {
					data = vd;
					break;
				}
			}

			if (data == null) {
				data = LoadSimulateData (albumId, tvId);
				if (data != null) {
					mSimulateVideoDataList.Add (data);
				}
			}

			// The lookup order is the cached list, then the test file, then a clone of the default
			// with the IDs overwritten. Because of this last step the result is never null.
			if (data == null) {
				data=new SimulateVideoData ();
				if (mDefaultVideoData != null) {
					data = (SimulateVideoData)mDefaultVideoData.Clone();
				}
				data.albumId = albumId;
				data.tvId = tvId;
				DordatorLog.LogInfo (LogTag, "Create new SimulateVideoData");
				// Generated entries are cached too, so a second request for the same IDs reuses
				// the same object and its start position.
				mSimulateVideoDataList.Add (data);
			}
			return data;
		}

		public void Prepare(string albumId, string tvId,long startPosition){
			SimulateVideoData data=FindCreateVideoSimulateData (albumId, tvId);
			if (data==null) {
				DordatorLog.LogInfo (LogTag, "Can't find in local just use Defalut Data");
				// FindCreateVideoSimulateData never returns null, so this fallback does not run.
				data = mDefaultVideoData;
			}

			mCurVideoData = data;
			// The entry is shared through the cache, so setting the start position here changes it
			// for later lookups of the same IDs.
			mCurVideoData.CurStartPosition = startPosition;
			DordatorLog.LogInfo (LogTag, string.Format ("Prepare() albumId={0},tvId={1},startPosition={2}", albumId, tvId, startPosition));
		}
		/// <summary>
		/// Prepare the specified albumId, tvId, startPosition.
		/// </summary>
		/// <param name="albumId">Album identifier.</param>
		/// <param name="tvId">Tv identifier.</param>
		/// <param name="startPosition">Start position.</param>
		public void SetVodNext(string albumId, string tvId, long startPosition){
			mNextVideoData=FindCreateVideoSimulateData (albumId, tvId);
			mNextVideoData.CurStartPosition = startPosition;
			DordatorLog.LogInfo (LogTag, string.Format ("SetVodNext albumId={0},tvId={1}", albumId, tvId));
		}

		/// <summary>
		/// Prepare a local8video.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="startPosition">Start position.</param>
		public void SetLocalNext(string url, long startPosition){
			// The url argument is not stored. The shared local entry keeps its "/MP4" url, and the
			// start is always set to 0.
			mNextVideoData = mLocalVideoData;
			mNextVideoData.CurStartPosition = 0;
			DordatorLog.LogInfo (LogTag, string.Format ("SetLocalNext albumId={0},tvId={1}", string.Empty,string.Empty,url));
		}

		/// <summary>
		/// Prepares video onPrepared message.
		/// “albumId;tvId;;{…}”
		///“albumId”：表示专辑（vod类型的）id，
		///“tvId”：表示视频ID（vod类型的），
		///“”：表示预留位置
		///“{…}”：表示暂不用
		/// </summary>
		/// <returns>The message.</returns>
		public string OnPreparedMsg() {
			StringBuilder sb = new StringBuilder ();
			if (mCurVideoData != null) {
				sb.AppendFormat ("{0};{1};;{2}", mCurVideoData.albumId, mCurVideoData.tvId, "{}");
			}
			return sb.ToString ();
		}

		/// <summary>
		/// Play the next video.
		/// 格式：
		/// “albumId;tvId;url”
		///“albumId”：表示专辑（vod类型的）id，
		///“tvId”：表示视频ID（vod类型的），
		///“url”：表示待播放的视频或文件的url
		///如果为本地文件，则不含参数时为“;;”，含参数时为“;;c_url=url”；
		/// </summary>
		/// <returns>The next message.</returns>
		public string OnPlayNextMsg() {
			StringBuilder sb = new StringBuilder ();
			SimulateVideoData next = mNextVideoData != null ? mNextVideoData : mCurVideoData;
			if (next != null) {
				// The message is built from the next entry, falling back to the current entry
				// when no next video has been set.
				sb.AppendFormat ("{0};{1};{2}", next.albumId, next.tvId, next.url);
			}
			return sb.ToString ();
		}

		/// <summary>
		/// Audios the stream.
		/// </summary>
		/// <returns>The stream.</returns>
		public string AudioStream(){
			return mCurVideoData!=null?mCurVideoData.audioStream:string.Empty;
		}

		/// <summary>
		/// Videos the stream.
		/// </summary>
		/// <returns>The stream.</returns>
		public string VideoStream(){
			return mCurVideoData!=null?mCurVideoData.videoStream:string.Empty;
		}

		/// <summary>
		/// Sets the start position.
		/// Player存储两类信息：OnPrepared/OnStarted
		///“<albumId>;<tvid>;<startPosition>;<taskid>;<cachedStr>;<isEncrypted>;<definitionCode>”：表示vod或Lite视频
		///“<url>;<cachedStr>”：表示本地视频
		/// </summary>
		public string OnStartedMsg() {
			StringBuilder sb = new StringBuilder ();
			if (mCurVideoData != null) {
				// Fields 4 and 5 are fixed values: "1" and -2; field 6 is the duration in ms, which
				// the play managers read. The url fills the slot that the format above names taskid.
				sb.AppendFormat ("{0};{1};{2};{3};{4};{5};{6}", mCurVideoData.albumId, mCurVideoData.tvId,
					mCurVideoData.CurStartPosition,mCurVideoData.url,"1",-2,mCurVideoData.totalDuration);
			}
			return sb.ToString ();
		}

		public long GetDuration() {
			if (mCurVideoData==null) {
				return 0;
			}
			return mCurVideoData.totalDuration;
		}
	}
}
