/*
 * Carries one pending asset request: the asset name, the expected type, a callback that receives
 * the loaded object, and a public CacheTarget slot. The callback fires at most once, and SetData
 * and Reset let the same instance be refilled.
 */
namespace ValleTra.ClientAsset
{
    using System;
    using UnityEngine;

    public class DORDATORAssetRequestInfo
    {
        private string mAssetName;
        public UnityEngine.Object CacheTarget;
        private Type mAssetType;
        private Action<UnityEngine.Object> mRequestCallBack;

        public DORDATORAssetRequestInfo(string assetName, Type type, Action<UnityEngine.Object> callBack)
        {
            SetData(assetName, type, callBack);
        }

        public string AssetName
        {
            get { return mAssetName; }
        }

        public Type AssetType
        {
            get { return mAssetType; }
        }

        /// <summary>
        /// Clears the callback after invoking it, so later calls do nothing. A null target is still
        /// passed to the callback.
        /// </summary>
        public void TrigerCallBack(UnityEngine.Object target)
        {
            if (mRequestCallBack != null)
            {
                mRequestCallBack(target);
                mRequestCallBack = null;
            }
        }

        public void SetData(string assetName, Type type, Action<UnityEngine.Object> callBack)
        {
            this.mAssetType = type;
            this.mAssetName = assetName;
            this.mRequestCallBack = callBack;
            // A null callback is logged as an error but still stored, which leaves TrigerCallBack
            // a no-op for this request.
            if (mRequestCallBack == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ClientAssetManager, string.Format("DORDATORAssetRequestInfo-> assetName={0}, mRequestCallBack = NULL", this.mAssetName));
            }

        }

        public void Reset()
        {
            mAssetName = string.Empty;
            mAssetType = null;
            mRequestCallBack = null;
            CacheTarget = null;
        }
    }
}
