/*
 * Holds one cached asset: its name, the Type it was requested as, and the loaded object, all fixed
 * at construction and read-only afterwards. CreateCacheItem is the checked way to build one, and
 * it is the factory the cache uses. It refuses an empty name or a null target, logging an error
 * and returning null, and otherwise logs the name and returns the new item. CheckIfSame uses the
 * same match rule as the cache lookup: ordinal string equality on the name plus exact Type
 * equality.
 */
using System;
using UnityEngine;

namespace ValleTra.ClientAsset
{
    /// <summary>
    /// 加载资源缓存的数据条目
    /// </summary>
    public class DORDATORAssetCacheItem
    {
        private string mAssetName;
        private Type mAssetType;
        private UnityEngine.Object mTarget;

        /// <summary>
        /// The constructor checks nothing; all input validation happens in CreateCacheItem.
        /// </summary>
        public DORDATORAssetCacheItem(string assetName, Type assetType, UnityEngine.Object target)
        {
            this.mAssetName = assetName;
            this.mAssetType = assetType;
            this.mTarget = target;
        }

        /// <summary>
        /// 资源名
        /// </summary>
        public string AssetName
        {
            get { return this.mAssetName; }
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        public Type AssetType
        {
            get { return this.mAssetType; }
        }

        /// <summary>
        /// 加载到的目标对象
        /// </summary>
        public UnityEngine.Object Target
        {
            get { return this.mTarget; }
        }

        /// <summary>
        /// 校验资源名和资源类型
        /// </summary>
        /// <param name="assetName">资源名</param>
        /// <param name="assetType">资源类型</param>
        /// <returns>是否命中</returns>
        public bool CheckIfSame(string assetName, Type assetType)
        {
            // string.Equals is ordinal and case-sensitive, so "Logo" and "logo" are different
            // entries; a null assetName argument simply returns false.
            if (this.mAssetName.Equals(assetName) && assetType == this.mAssetType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 生成加载缓存条目
        /// </summary>
        /// <param name="assetName">资源名</param>
        /// <param name="assetType">资源类型</param>
        /// <param name="target">加载目标</param>
        /// <returns>加载缓存条目</returns>
        public static DORDATORAssetCacheItem CreateCacheItem(string assetName, Type assetType, UnityEngine.Object target)
        {
            DORDATORAssetCacheItem cacheItem = null;

            // assetType is not checked, so a null type is accepted and then matches only lookups
            // that also pass null.
            if (string.IsNullOrEmpty(assetName) || target == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ClientAssetManager, string.Format("DORDATORAssetCacheItem CreateCacheItem() Error assetName={0},targetIsNull={1}", assetName, target == null));
                return null;
            }

            cacheItem = new DORDATORAssetCacheItem(assetName, assetType, target);

            // Every successful creation is logged at info level, so each cache insert produces one
            // log line.
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ClientAssetManager, string.Format("DORDATORAssetCacheItem CreateCacheItem() Suc assetName={0}", assetName));

            return cacheItem;
        }
    }
}
