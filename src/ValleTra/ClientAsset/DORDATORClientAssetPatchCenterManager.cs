/*
 * Keeps a saved record of downloaded patch asset bundles, fetches the server's asset list, decides
 * which bundles whose names end in "_patch" need a new download, and downloads and swaps those
 * bundles in. InitPatchCenter must run first. It collects the .unity3d files already in the patch
 * folder and merges the record shipped in Resources into the record saved on disk.
 * DoGetServerClientResList fills mDordaTorClientAsset and moves mStatus to Success or Fail, and
 * the check and download methods act only on Success. A finished download is handled through an
 * Update event action, which updates the saved record, moves the .tmp file over the bundle unless
 * that bundle is loading, and reports the result to the asset manager.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using static ValleTra.DordatorVideo;

namespace ValleTra.ClientAsset
{
	/// <summary>
	/// Saved record of patched bundles, written to and read from the local version file with
	/// JsonUtility; the packaged copy in Resources uses the same shape.
	/// </summary>
	[Serializable]
	public class LocalPatchFileInfoList
	{
		[SerializeField]public string mMetaData = string.Empty;
		[SerializeField]public string mVersion = string.Empty;
		[SerializeField]public uint mDateTime;
		[SerializeField]public List< SavedPatchFileInfo > mInfoList = new List< SavedPatchFileInfo >();

		/// <summary>
		/// Names returned by GetExecludeABList; this list is only read here and never filled, so it
		/// comes from whichever JSON record was loaded.
		/// </summary>
		[SerializeField]public string[] mExcludePackageAB;
		public override string ToString ()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();
			sb.AppendFormat ("Ver={0},DateTime={1},metaData={2},Infos={3}", mVersion, mDateTime, mMetaData, mInfoList.Count);
			return sb.ToString ();
		}
	} 

	public class DORDATORClientAssetPatchCenterManager
	{
		public class DownloadItem
		{
			public string saveFilePath;
			public string abName;
			public string targetPath;
		}

		private DORDATORClientAssetPathManager mPathManager;

		/// <summary>
		/// Starts at the enum's default value, is set to Requesting while a list request runs, and
		/// ends at Success or Fail in OnGetClientResListDone.
		/// </summary>
		private ReqClientAssetListStatus mStatus;

		private DORDATORClientAssetInfo mDordaTorClientAsset ;

		private DORDATORClientAssetManager mClientAssetManager;
		
		private LocalPatchFileInfoList mLocalPathFileInfoList = new LocalPatchFileInfoList();
		/// <summary>
		/// Filled only in InitPatchCenter, so files downloaded later in the session are not added
		/// to it.
		/// </summary>
		private List< string > mLocalExistPatchFiles = new List<string>();

		public DORDATORClientAssetPatchCenterManager()
		{  

		}
		public ReqClientAssetListStatus Status
		{
			get{
				return mStatus;
			}
		}

		/// <summary>
		/// Expects pathManager.InitPath to have run, since both the patch folder and the version
		/// file path come from it. Only files ending in ".unity3d" are kept, so ".tmp" files from
		/// unfinished downloads are ignored.
		/// </summary>
		public void InitPatchCenter( DORDATORClientAssetPathManager pathManager,DORDATORClientAssetManager assetManager )
		{
			mClientAssetManager = assetManager;
			mPathManager = pathManager;
			if( Directory.Exists( mPathManager.PatchAssetFolderPath ))
			{
				string[] files = Directory.GetFiles( mPathManager.PatchAssetFolderPath );
				for( int i = 0; i < files.Length;i++ )
				{
					if( files[i].EndsWith( ".unity3d") )
					{
						mLocalExistPatchFiles.Add( files[i] );
					}
				}
			}
			foreach( string path in mLocalExistPatchFiles)
			{
				DordatorLog.LogInfo ( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format("InitPatchCenter() LocalAB File={0}",path) );
 			}
			CheckLocalAndInPackageResVersion ();
		}

		/// <summary>
		/// A null list is ignored; otherwise the caller's list is cleared first, so it ends up
		/// empty when the record has no exclude array.
		/// </summary>
		public void GetExecludeABList( List<string> list )
		{
			if( list == null )
			{
				return;	
			}
			list.Clear ();
			if( mLocalPathFileInfoList.mExcludePackageAB != null )
			{
				list.AddRange(mLocalPathFileInfoList.mExcludePackageAB);
			}
		}

		/// <summary>
		/// Merge order matters: the packaged record seeds a missing local file, and an existing
		/// local file keeps its md5 and version data while taking new entries and force flags from
		/// the package.
		/// </summary>
		void CheckLocalAndInPackageResVersion()
		{
			LocalPatchFileInfoList streamVer = null;
			var textRes = Resources.Load<TextAsset>(mPathManager.SaveLocalPatchFileConfigName);
			if( textRes != null )
			{
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "CheckLocalAndInPackageResVersion() Load StreamingPath ClientVersion File Suc");
				string json = textRes.text;
				streamVer = JsonUtility.FromJson<LocalPatchFileInfoList> (json);
			}else
			{
				// When no packaged record exists, the default empty list is written to
				// mLocalVersionFilePath, so the File.Exists check below then succeeds and reads
				// that empty list back.
				DordatorLog.LogError( YKDebugLogPrefix.s_ClientAssetPatchCenter, "CheckLocalAndInPackageResVersion() Load StreamingPath ClientVersion Not Exist Just Save Empty");
				//保存一份空的数据，防止热更新文件不在包内。
				SaveLocalPathFileInfoList();
			}
			// A missing local file means this app version has never saved a record: the packaged
			// record is adopted if it exists, otherwise the empty default is written.
			if( !File.Exists ( mPathManager.mLocalVersionFilePath ))
			{
				if( streamVer != null )
				{
					mLocalPathFileInfoList = streamVer;
					DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"CheckLocalAndInPackageResVersion() Use Streaming Path ClientVersion");
				}
				string json = JsonUtility.ToJson( mLocalPathFileInfoList );
				File.WriteAllText( mPathManager.mLocalVersionFilePath,json );
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"CheckLocalAndInPackageResVersion() LoadLocalPathFileInfoList() Create New File=" + json);
 			}
			else
			{
				string json = File.ReadAllText( mPathManager.mLocalVersionFilePath );
				mLocalPathFileInfoList = JsonUtility.FromJson<LocalPatchFileInfoList> (json);
				bool needRewriteAllData = false;

				//找出嵌入包内却存在本地没有写入的项
				if( streamVer != null )
				{
					// Entries are matched by mName through FindAbPatchFileInfo, so the first local
					// entry with a matching name wins.
					foreach( SavedPatchFileInfo info in streamVer.mInfoList)
					{
						SavedPatchFileInfo mineSavedInfo = FindAbPatchFileInfo( mLocalPathFileInfoList, info.mName );
						if( mineSavedInfo != null )
						{
							// A changed force flag is updated only in memory; the file is
							// rewritten only when an entry was added below.
							if( mineSavedInfo.mForceUpdate != info.mForceUpdate )
							{
								mineSavedInfo.mForceUpdate = info.mForceUpdate;
								DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format("LoadLocalPathFileInfoList() switch forceUpdate to {0}",info.mForceUpdate));
							}
						}
						else
						{
							mLocalPathFileInfoList.mInfoList.Add( info );
							needRewriteAllData = true;
							DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("LoadLocalPathFileInfoList() Stream to Local Name={0}" , info.mName));
						}
					}
				}
				if( needRewriteAllData )
				{
					SaveLocalPathFileInfoList();
				}
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("LoadLocalPathFileInfoList() Done Data={0}" , mLocalPathFileInfoList.ToString()));
			}
		}

		/// <summary>
		/// A second call while a request is in flight returns at once, so at most one request runs
		/// at a time.
		/// </summary>
		public void DoGetServerClientResList()
		{
			if( mStatus == ReqClientAssetListStatus.Requesting )
			{
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"DoGetServerClientResList() ReqClientAssetListStatus.Request Now" );
				return;
			}
			mStatus = ReqClientAssetListStatus.Requesting;
			// The token is captured by the callback, and replies carrying any other token are
			// ignored, so a reply to an earlier request cannot overwrite this one.
			uint token = ProxyServer.Inst.GetToken ();
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "DoGetServerClientResList() status=" + mStatus );
			ProxyServer.Inst.PrepareClientResList (token, (uint outputToken,int status) =>
				{
					if ( token == outputToken ) 
					{
						bool success = status == 0;
						mDordaTorClientAsset =  ProxyServer.Inst.GetDordaTorClientAssetInfo ;

						#region 测试专用代码块
						// Only on server index 1 with the "debugmode" key set does this rewrite
						// the host part of each non-empty asset URL before the list is used.
						if (BackDoorUtil.GetServerIndex() == 1 /*开发服*/
							&& YKDebugerConfig.GetInstance().GetDebugKey("debugmode") /*处于远程调试模式下*/
							&& mDordaTorClientAsset != null && mDordaTorClientAsset.mAssets != null && mDordaTorClientAsset.mAssets.data != null)
						{
							foreach (ClientResourcesInfo a in mDordaTorClientAsset.mAssets.data)
							{
								if (!string.IsNullOrEmpty(a.url))
								{
									a.url = a.url.Replace("http://cdn.data.video.example", "http://203.0.113.10");
								}
							}
						}
						#endregion

						// The status code 0 is read as success; any other value leads to Fail and
						// a later retry by callers.
						OnGetClientResListDone( success );
					}
				});

		}

		private void OnGetClientResListDone( bool suc )
		{
			// Reads mDordaTorClientAsset before checking suc, so the server info must be non-null
			// even on failure.
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format( "DoGetServerClientResList->OnGetCientResListDone() Done {0},Type={1},Version={2}" , suc ? "Success" : "Fail", mDordaTorClientAsset.mType , mDordaTorClientAsset.mVersion ) );
			if( suc )
			{
				if( mDordaTorClientAsset.mAssets != null && mDordaTorClientAsset.mAssets.data != null )
				{
					foreach (ClientResourcesInfo a in mDordaTorClientAsset.mAssets.data)
					{
					    DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetDownload, string.Format("DoGetServerClientResList->OnGetCientResListDone() Server Asset->name={0},md5={1},url={2},version={3}", a.name, a.md5, a.url, a.version));
					}
				}

                // Success is set even when mAssets is null, so later lookups run against an empty
                // server list.
                mStatus = ReqClientAssetListStatus.Success;
                if ( mDordaTorClientAsset.mAssets != null )
                {
				    DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "DoGetServerClientResList->OnGetCientResListDone() Server Has Patchable Assets" );
                }else
                {
				    DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "DoGetServerClientResList->OnGetCientResListDone() Server Patchable Assets is Empty ,Client Needn't Check Asset And Download" );
                }

			}
			else
			{
				DordatorLog.LogError( YKDebugLogPrefix.s_ClientAssetPatchCenter, "DoGetServerClientResList->OnGetCientResListDone() Fail Need to Retry Get Server ClientAssets List");
				mStatus = ReqClientAssetListStatus.Fail;
			}
			// The message is sent after both success and failure, so listeners must read Status to
			// tell which one happened.
			VRServiceManager.GetMessageService ().SendMessage ("OnGetServerClinetResListDone", null);
		}

		/// <summary>
		/// Both outputs start false and stay false unless the name ends in "_patch", the list has
		/// loaded, the bundle has a local record entry, and the server lists it. retForcePatch is
		/// only raised when a download is needed.
		/// </summary>
		public void CheckWaitForDownloadAssetBundle( string abName , out bool retNeedPatch, out bool retForcePatch )
		{
			retNeedPatch = retForcePatch = false;
			if( String.IsNullOrEmpty( abName ) || !abName.EndsWith( "_patch" ) )
			{
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format( "CheckWaitForDownloadAssetBundle() AB={0} Needn't Patch", abName ) );
				return;
			}
			if( mStatus == ReqClientAssetListStatus.Success )
			{
				//是否存在于本地读取表中,同时需要强更
				SavedPatchFileInfo local = FindAbPatchFileInfo ( mLocalPathFileInfoList,abName );
				if( local == null)
				{
					//异常case，添加了对应的热更新开关，却没有移除后缀
					DordatorLog.LogError( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format( "CheckWaitForDownloadAssetBundle() with _hot suffix Can't Find SavedPatchFileInfo Need ReName" ));
					return;
				}
				//搜索查找AB对应的信息是否存在于服务器列表中
				ClientResourcesInfo info = mDordaTorClientAsset.FindServerResInfo (abName);
				if( info == null)
				{
					DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"CheckWaitForDownloadAssetBundle() _hot But Server Hasn't Patch" );
					return;
				}
				bool needPatch = ComparePatchStatusMd5 (local,info);
				retNeedPatch = needPatch;
				if( needPatch )retForcePatch = local.mForceUpdate;
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("CheckWaitForDownloadAssetBundle() needPath={0},forcePath={1}",needPatch,retForcePatch) );
			}
			else
			{
				// While the list is not loaded, this starts (or joins) a request and reports no
				// patch; callers are expected to check again after the done message.
				DoGetServerClientResList();
			}
			return ;
		}

		/// <summary>
		/// Any file collected at init whose path contains abName as a substring yields a path
		/// rebuilt from the folder and abName. For example, "ui_patch" matches
		/// ".../ui_patch.unity3d" and returns folder + "ui_patch.unity3d". The result is
		/// string.Empty when nothing matches.
		/// </summary>
		public string CheckPatchAbFileExist( string abName )
		{
			string path = string.Empty;
			for (int i = 0; i < mLocalExistPatchFiles.Count; i++)
			{
			    if (mLocalExistPatchFiles[i].IndexOf(abName) != -1)
			    {
			        path = String.Format("{0}{1}{2}", mPathManager.PatchAssetFolderPath, abName, ".unity3d");
			    }
			}

		    DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format("CheckPatchAbFileExist() Path={0}", path));
            return path;
		}

		/// <summary>
		/// Both version strings go through Int32.Parse, which throws on a non-numeric version. The
		/// result depends only on md5 equality, so any md5 difference, older or newer, counts as
		/// needing a patch.
		/// </summary>
		private bool ComparePatchStatusMd5( SavedPatchFileInfo sp ,ClientResourcesInfo server )
		{
			int spVer = Int32.Parse ( sp.version );
			int serVer = Int32.Parse (server.version);
			if ( !sp.md5.Equals (server.md5) )
			{
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format("ComparePatchStatusMd5() Server Md5({0}) != Client Md5({1})",server.md5 , sp.md5));
				return true;
			}
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format("ComparePatchStatusMd5() Server Md5({0}) == Client Md5({1})",server.md5 , sp.md5));
			return false;
		}
		/// <summary>
		/// Linear search by exact, case-sensitive name. A null record returns null, while a null
		/// abName would throw on Equals.
		/// </summary>
		SavedPatchFileInfo FindAbPatchFileInfo( LocalPatchFileInfoList target,string abName)
		{
			if( target == null )
			{
				return null;
			}
			foreach (SavedPatchFileInfo info in target.mInfoList)
			{
				if (abName.Equals ( info.mName ) )
				{
					return info;
				}
			}
			return null;
		}

		private void SaveLocalPathFileInfoList()
		{
			//写入文件保存，防止重启生效
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "SaveLocalPathFileInfoList() suc" );
			string json = JsonUtility.ToJson (mLocalPathFileInfoList);
			File.WriteAllText( mPathManager.mLocalVersionFilePath, json );
		}

		/// <summary>
		/// The callback only registers an action on the Update event with ret as its argument. The
		/// record update, queue changes and file moves run in that action.
		/// </summary>
		void OnDownloadItemSuc( object ret )
		{
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format( "OnDownloadItemSuc() return" ));
			VRServiceManager.GetGameObjectService().RegisterEventAction(GameObjectService.EventType.Update, delegate(object p)
			{
				WebClientService.DownLoadResultData result = (WebClientService.DownLoadResultData)p;
				DownloadItem itm = result.userdata as DownloadItem;
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format( "OnDownloadItemSuc() savePath={0},abName={1},targetPath={2},result={3}" , itm.saveFilePath , itm.abName ,itm.targetPath ,result.ret) );
					
				// Only DownloadSucceed counts; any other result skips the record update and the
				// rename, but still removes the item and reports failure.
				bool suc = (result.ret == WebClientService.DownloadResult.DownloadSucceed);
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"OnDownloadItemSuc() Refresh LocalPatchFileInfo");
				ClientResourcesInfo info = mDordaTorClientAsset.FindServerResInfo( itm.abName );
				// The record is saved only when the server list still has the bundle, so a
				// download of a bundle missing from that list leaves no entry.
				if( suc && info != null )
				{
					//存储一份本地 热更数据。
					DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"OnDownloadItemSuc() Try SaveLocalPathFileInfoList()");
					SavedPatchFileInfo localInfo = FindAbPatchFileInfo( mLocalPathFileInfoList, itm.abName );
					if( localInfo == null)
					{
						DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "OnDownloadItemSuc() Create New SavedPatchFileInfo");
						localInfo = new SavedPatchFileInfo();
						mLocalPathFileInfoList.mInfoList.Add( localInfo );
					}
					localInfo.md5 = info.md5;
					localInfo.url = info.url;
					localInfo.mDateTime = Util.GetUnixTimestamp();
					localInfo.mHotPatchable = info.hotPatchable;
					localInfo.mName = info.name;
					localInfo.version = info.version;
					// The force flag for the next check is taken from hotPatchable; only the value
					// 1 sets it.
					localInfo.mForceUpdate = ( info.hotPatchable == 1 );
					mLocalPathFileInfoList.mDateTime = Util.GetUnixTimestamp();
					SaveLocalPathFileInfoList();
				}else
				{
					DordatorLog.LogWarning( YKDebugLogPrefix.s_ClientAssetPatchCenter,"[Warning]OnDownloadItemSuc() Not In Server Rest List");
				}

				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "OnDownloadItemSuc() Debug Count="+mCurrentDownloadItems.Count);
				// Removing the item lets TryDownloadAssetBundleFromServer accept the same bundle
				// again.
				mCurrentDownloadItems.Remove( itm );
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "OnDownloadItemSuc() Debug Now Count="+mCurrentDownloadItems.Count);
				if ( suc )
				{
					mWaitForRenameAssetBundle.Add( itm );
					DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "OnDownloadItemSuc() Wait For Rename Count="+mWaitForRenameAssetBundle.Count);
				}
				// The queued renames are attempted before the asset manager is told, so a
				// successful, unblocked item is already at targetPath when
				// OnDownloadAssetBundleOver runs.
				ReplaceAssetBundleForLocal();
				mClientAssetManager.OnDownloadAssetBundleOver ( itm.abName,itm.targetPath ,suc);								
			} , ret,false);
		}

		/// <summary>
		/// Items with a download in flight; used to reject duplicate requests for the same bundle
		/// name.
		/// </summary>
		List< DownloadItem > mCurrentDownloadItems = new List<DownloadItem>();
		/// <summary>
		/// Finished downloads whose .tmp file still has to replace the bundle at targetPath.
		/// </summary>
		List< DownloadItem > mWaitForRenameAssetBundle = new List< DownloadItem>();

		/// <summary>
		/// Walks the queue with a manual index because items are removed during the walk. Items
		/// whose bundle is loading are stepped over; all other items are moved and dropped.
		/// </summary>
		void ReplaceAssetBundleForLocal()
		{
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "OnDownloadItemSuc ReplaceAssetBundleForLocal() WaitRename Count="+mWaitForRenameAssetBundle.Count );
			int idx = 0;
			while( mWaitForRenameAssetBundle.Count > idx )
			{
				DownloadItem itm = mWaitForRenameAssetBundle[idx] ;
				DORDATORAssetBundleInfo info = mClientAssetManager.GetAbInfor(itm.abName);
				// A bundle that is still loading cannot be swapped now; it stays in the queue and
				// the rename is tried again after a later download result.
				if( info == null || info.Status != DORDATORAssetBundleInfo.ABStatus.Loading)
				{
					//需要移动写权限（只读不可以移动文件，或者删除文件）
					try
					{
						// File.Move does not overwrite an existing target, so the old bundle is
						// deleted first.
						if( File.Exists( itm.targetPath))
						{
							DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter, "OnDownloadItemSuc ReplaceAssetBundleForLocal() Delete Pre and Rename New AssetBundle Suc");
							File.Delete( itm.targetPath);
							File.Move(itm.saveFilePath,itm.targetPath);
						}else
						{
							DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"OnDownloadItemSuc ReplaceAssetBundleForLocal() Rename New AssetBundle Suc");
							File.Move(itm.saveFilePath,itm.targetPath);
						}
					}
					catch( Exception e)
					{
						DordatorLog.LogError( YKDebugLogPrefix.s_ClientAssetPatchCenter, String.Format("OnDownloadItemSuc ReplaceAssetBundleForLocal() Fail Exception Msg={0}",e.Message));
					}
					// Dequeued whether the move worked or failed; a skipped item stays queued and
					// the index steps past it, so the loop always ends.
					mWaitForRenameAssetBundle.RemoveAt( idx );
				}
				else
				{
					idx++;
				}
			}
		}
		/// <summary>
		/// Returns false when the bundle is already downloading or the list has not loaded. Once
		/// the list has loaded it returns true even if no entry is found and no task starts.
		/// </summary>
		public bool TryDownloadAssetBundleFromServer( string abName , bool otherModule = false, string otherUrl = "", string otherMd5 = "")
		{
			DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("TryDownloadAssetBundleFromServer() abName={0}",abName));
			// Names are compared exactly, so one bundle name has at most one task in flight from
			// this method.
			for( int i = 0; i < mCurrentDownloadItems.Count; i++ )
			{
				if( mCurrentDownloadItems[i].abName.Equals(abName) )
				{
					DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("TryDownloadAssetBundleFromServer() mStatus={0},AbName={1} Downloading Now" ,mStatus ,abName));
					return false;
				}
			}
			//服务器状态Asssets有效才会下载
			if( mStatus == ReqClientAssetListStatus.Success )
			{
				//添加下载任务,并且开启下载
				ClientResourcesInfo info = mDordaTorClientAsset.FindServerResInfo( abName);
				// An other-module request looks in the other-module list, and with both md5 and
				// url given it creates an entry there. That entry has version "0" and is not
				// hot-patchable, so repeat calls find it instead of adding a copy.
				if (info == null && otherModule)
				{
					info = mDordaTorClientAsset.FindOtherModuleResInfo(abName);
					if (info == null && !string.IsNullOrEmpty(otherMd5) && !string.IsNullOrEmpty(otherUrl))
					{
						//other module没有部署patch，用原始方式加载
						DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"TryDownloadAssetBundleFromServer() for other Module Create local AbInfor");
						info = new ClientResourcesInfo();
						info.hotPatchable = 0;	//非热更文件
						info.md5 = otherMd5;
						info.url = otherUrl;
						info.name = abName;
						info.version = "0";
						mDordaTorClientAsset.mOtherModuleResInfos.Add(info);
					}
				}
				// This fallback also runs when otherModule is false, so any bundle in the
				// other-module list can still be downloaded.
				if (info == null)
				{
					info = mDordaTorClientAsset.FindOtherModuleResInfo(abName);
					if (info != null) DordatorLog.LogInfo("TryDownloadAssetBundleFromServer() Find In OtherModule.");
				}
				if( info != null )
				{
					//获取到此AB的信息
					DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,"TryDownloadAssetBundleFromServer() FindServerResInfo() success try make download AB");

					// Example: with folder ".../res/" and abName "ui_patch", the target is
					// ".../res/ui_patch.unity3d" and the download goes to
					// ".../res/ui_patch.unity3d.tmp".
					string abFullPath = String.Format( "{0}{1}{2}" , mPathManager.PatchAssetFolderPath , abName ,".unity3d" );
					DownloadItem itm = new DownloadItem();
					itm.targetPath = abFullPath;
					itm.abName = abName;
					itm.saveFilePath = abFullPath + ".tmp";
					mCurrentDownloadItems.Add (itm);
					// checkMd5 makes the download service verify the file against the listed md5.
					// OnDownloadItemSuc gets the DownloadItem back through the userdata slot.
					WebClientService.DownloadTask newTask = new WebClientService.DownloadTask(info.url, itm.saveFilePath, WebClientService.DownloadPriority.Resource, new System.Action<object>(OnDownloadItemSuc),true,itm);
					newTask.checkMd5 = true;
					newTask.checkedSumMd5 = info.md5;
					VRServiceManager.GetWebClientService().OnDownloadTask(newTask);
				}else
				{
					DordatorLog.LogError( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("TryDownloadAssetBundleFromServer() Fatal Error FindServerResInfo() Fail mStatus={0},AbName={1} not In Server Patch List" ,mStatus ,abName) );
				}
				return true;
			}
			else
			{
				DordatorLog.LogInfo( YKDebugLogPrefix.s_ClientAssetPatchCenter,String.Format("TryDownloadAssetBundleFromServer() mStatus={0},AB={1}" ,mStatus ,abName) );
			}
			return false;
		}
	}
}
