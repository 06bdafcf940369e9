/*
 * Holds the bookkeeping for one asset bundle: its name, file location, load status, load type, the
 * patchable and loading flags, and the loaded AssetBundle once one is set. Callers set the status
 * fields themselves. ReleaseAssetBundleInfo unloads the bundle and then calls Reset to return the
 * record to its empty state.
 */
using UnityEngine;
using System.Text;

namespace ValleTra.ClientAsset
{
	public class DORDATORAssetBundleInfo
	{

		public enum ABStatus
		{
			None = 0,
			WaitForDownLoad = 1,
			Loading = 2,
			SucLoaded = 3,
			FailInvalid = 4,
		};

		//加载类型
		public enum ABLoadType
		{
			Local = 0,
			ForceDownload = 1,
		};

        private string mAssetBundleName = string.Empty;
        private string mFileUrl = string.Empty;
        private bool   mPatchable;
        private AssetBundle mAssetBundle;
        private ABStatus mStatus;
        private ABLoadType mLoadType;
        private bool mIsLoadingAsset;

		public DORDATORAssetBundleInfo(string aName , string fileUrl)
		{
			mAssetBundleName = aName;
			mFileUrl = fileUrl;
			mStatus = ABStatus.None;
		}

		public void SetFilePath(string filePath)
		{
			mFileUrl = filePath;
		}

		public bool PatchAble
		{
			get { return mPatchable; }
			set { mPatchable = value; }
		}

		public AssetBundle TargetAssetBundle
		{
			get { return mAssetBundle; }
		}

		public void SetAssetBundle(AssetBundle ab)
		{
			mAssetBundle = ab;
		}

		public string AssetBundleName
		{
			get{ return mAssetBundleName; }
		}

		public ABStatus Status
		{
            get { return mStatus; }
            set { mStatus = value; }
		}

		public ABLoadType LoadType
		{
			get { return mLoadType; }
			set { mLoadType = value; }
		}

		public string FileUrl
		{
			get { return mFileUrl; }
		}

		public bool IsLoadingAsset
		{
			get { return mIsLoadingAsset; }
			set { mIsLoadingAsset = value; }
		}

		public override string ToString()
		{
			StringBuilder ss = new StringBuilder ();
			// The PatchType label prints mLoadType, and the last field reports only whether a
			// bundle is attached.
			ss.AppendFormat (" ABName={0},FileUrl={1},Status={2},PatchType={3},AssetbundleNull={4}_", mAssetBundleName, mFileUrl, mStatus,mLoadType,mAssetBundle == null);
			return ss.ToString ();
		}

		/// <summary>
		/// Leaves mPatchable and mIsLoadingAsset untouched and drops the bundle reference without
		/// unloading it. When a bundle is held, call ReleaseAssetBundleInfo instead.
		/// </summary>
		public void Reset()
		{
            mFileUrl = string.Empty;
            mLoadType = ABLoadType.Local;
            mAssetBundleName = string.Empty;
            mStatus = ABStatus.None;
            mAssetBundle = null;
		}

		public void ReleaseAssetBundleInfo()
		{
            if (mAssetBundle != null)
            {
                // Unload(true) also destroys every object already loaded from the bundle, so
                // anything still using those assets loses them.
                mAssetBundle.Unload(true);
            }
			//重置
			Reset();
		}

	}

}
