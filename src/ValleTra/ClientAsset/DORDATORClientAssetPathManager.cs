/*
 * Builds the storage and package paths used by the patch center from the platform, the app version
 * name and the local storage root. InitPath sets every path and creates the needed directories, so
 * it must run before the patch center reads these fields.
 */
using UnityEngine;
using System.IO;
using System;

namespace ValleTra.ClientAsset
{
	public class DORDATORClientAssetPathManager
	{
		//客户端存储的版本号，用于校验本地数据是否失效
		public string mVersionStr;
		//补丁资源存在路径
		public string mPatchAssetBundlePath;
		//客户端存储的版本号文件路径
		public string mLocalPathVersionDirPath;
		//本地文件路径补丁版本信息文件存储路径
		public string mLocalVersionFilePath;

		string mStreamAssetPath;
		//客户端安装包资源内置路径
		string mInPackageAssetPath = string.Empty;
		/// <summary>
		/// Resources.Load takes names without extensions, so the packaged record is loaded by
		/// SaveLocalPatchFileConfigName rather than this ".txt" name.
		/// </summary>
		public string SaveLocalPatchFileConfig {
			get {
				return "clientassetversion.txt";
			}
		}
		public string SaveLocalPatchFileConfigName {
			get {
				return "clientassetversion";
			}
		}
		public string InPackageAssetPath {
			get { return mInPackageAssetPath; }
		}
		//补丁资源路径=热更新路径/VersionStr/...AssetBundle通常保存在此处
		string mPatchAssetFolderPath = string.Empty;
		public string PatchAssetFolderPath{
			get{ return mPatchAssetFolderPath;}
		}
		public void InitPath(bool asyn)
		{
			//异步接口不带file:///前缀
			mStreamAssetPath = String.Format( "{0}/",Application.streamingAssetsPath);
			mVersionStr = VRServiceManager.GetSystemInfoService().LiteAppVersionName ;

			// Example: with a storage root "/s" and version "1.2" on a "/" platform, this gives
			// "/s/1.2/res/", and the version directory below gives "/s/1.2/".
			mPatchAssetBundlePath = VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType( SystemInfoService.LocalStorageType.Resources) + Path.DirectorySeparatorChar + mVersionStr + Path.DirectorySeparatorChar + "res" + Path.DirectorySeparatorChar;

			mLocalPathVersionDirPath = VRServiceManager.GetSystemInfoService().GetLocalStoragePathByModuleType( SystemInfoService.LocalStorageType.Resources) + Path.DirectorySeparatorChar + mVersionStr + Path.DirectorySeparatorChar;
			
			InitInPackageAssetPath( asyn );
			// Must follow the mPatchAssetBundlePath assignment, since InitPatchAssetPath copies
			// that value.
			InitPatchAssetPath( asyn ) ;

			// The version file name has no extension, for example "/s/1.2/clientassetversion".
			mLocalVersionFilePath = String.Format( "{0}{1}" , mLocalPathVersionDirPath , SaveLocalPatchFileConfigName );

			//确保目录存在
			if ( !Directory.Exists( Config.DownABResRootPath ) )
			{
				Directory.CreateDirectory( Config.DownABResRootPath );
			}

			if ( !Directory.Exists( mPatchAssetBundlePath) )
			{
				Directory.CreateDirectory( mPatchAssetBundlePath );
			}

			if( !Directory.Exists( mLocalPathVersionDirPath ))
			{
				Directory.CreateDirectory( mLocalPathVersionDirPath);
			}
		}

		void InitInPackageAssetPath( bool asyn )
		{
			switch (Application.platform)
			{
			case RuntimePlatform.Android:    //Application.dataPath = //data/app/packagename.apk
				// A jar:file URL pointing into the package's assets/res folder; asyn does not
				// change it.
				mInPackageAssetPath = "jar:file://" + Application.dataPath + "!/assets/res/";
				break;
			case RuntimePlatform.IPhonePlayer: //Application.dataPath = /Application/xxx/xxx.app/Data
				if( asyn ){
					mInPackageAssetPath = Application.dataPath + "/Raw/res/";
				}else
				{
					mInPackageAssetPath = "file:///" + Application.dataPath + "/Raw/res/";
				}
				break;
			default:
				if( asyn )
				{
					mInPackageAssetPath = Application.streamingAssetsPath + "/res/";
				}else{
					mInPackageAssetPath = "file:///" + Application.streamingAssetsPath + "/res/";
				}
				break;
			}
			
			DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetManager, "InitInPackageAssetPath() Path="+mInPackageAssetPath);
		}

		void InitPatchAssetPath( bool asyn )
		{
			switch (Application.platform)
			{
			case RuntimePlatform.Android:
				mPatchAssetFolderPath = mPatchAssetBundlePath;
				break;
			case RuntimePlatform.IPhonePlayer:
				mPatchAssetFolderPath = mPatchAssetBundlePath; 
				break;
			default:
				if( asyn )
				{
					mPatchAssetFolderPath = mPatchAssetBundlePath;
				}else{
					mPatchAssetFolderPath = "file:///" + Config.DownABResRootPath;
				}
				break;
			}
			DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetManager, "InitPatchAssetPath() Path="+mPatchAssetFolderPath);
		}

	}
}
