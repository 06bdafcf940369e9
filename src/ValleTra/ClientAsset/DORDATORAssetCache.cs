/*
 * Keeps loaded Unity objects grouped by bundle so that a later request for the same asset name and
 * type can reuse one. AddCacheItem creates a bundle's list on first use and appends whatever
 * DORDATORAssetCacheItem.CreateCacheItem builds; that factory may reject the input and return
 * null. GetCacheItem scans that bundle's list for the first item matching both name and exact
 * Type. The class has no way to remove entries.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;
using UnityEngine.Networking;

namespace ValleTra.ClientAsset
{
    /// <summary>
    /// Cached assets are grouped per bundle, using DORDATORAssetBundleInfo as the dictionary key,
    /// so lookups follow that type's equality.
    /// </summary>
    public class DORDATORAssetCache
    {
        //加载缓存队列
        private Dictionary<DORDATORAssetBundleInfo, List<DORDATORAssetCacheItem>> m_dicCacheList = new Dictionary<DORDATORAssetBundleInfo, List<DORDATORAssetCacheItem>>();
        public void AddCacheItem(DORDATORAssetBundleInfo ab, string assetName, Type assetType, UnityEngine.Object target)
        {
            // A null target is logged and nothing is stored, so the bundle doesn't get an empty
            // list for it.
            if (target == null)
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_ClientAssetManager, "AddCacheItem() target is Null");
                return;
            }

            if (!m_dicCacheList.ContainsKey(ab))
            {
                // The list is created before the item is checked, so a call with an empty
                // assetName still leaves an empty list under this bundle.
                m_dicCacheList[ab] = new List<DORDATORAssetCacheItem>();
            }
            DORDATORAssetCacheItem cacheItem = DORDATORAssetCacheItem.CreateCacheItem(assetName, assetType, target);
            if (cacheItem != null)
            {
                // Duplicates are not checked: adding the same name and type twice keeps both, and
                // GetCacheItem, through List.Find, returns the earlier one.
                m_dicCacheList[ab].Add(cacheItem);
            }
        }
        public DORDATORAssetCacheItem GetCacheItem(DORDATORAssetBundleInfo ab, string assetName, Type assetType)
        {
            // Returns early because Dictionary.ContainsKey throws on a null key.
            if (ab == null || string.IsNullOrEmpty(assetName))
            {
                return null;
            }

            DORDATORAssetCacheItem retItem = null;
            if (m_dicCacheList.ContainsKey(ab))
            {
                List<DORDATORAssetCacheItem> childList = m_dicCacheList[ab];
                // Types are compared with ==, so the match is exact: an item stored as Texture is
                // not found by a request for UnityEngine.Object.
                retItem = childList.Find((x) => { return x.AssetName.Equals(assetName) && x.AssetType == assetType; });
            }
            return retItem;
        }
    }
}
