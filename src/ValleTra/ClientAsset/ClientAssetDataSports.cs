/*
 * Serializable records describing sport logo and hall asset bundles: each entry names a category,
 * an asset bundle and a prefix path, and the response types wrap lists of entries with a date-time
 * string. The FindId helpers let a caller test whether an id belongs to an entry's logo list, and
 * HallResData extends the common response with one module-id entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace ValleTra.ClientAsset
{
    [Serializable]
    public class SportLogoData
    {
        [SerializeField]
        public string mCategoryName;

        [SerializeField]
        public string mAbName;

        [SerializeField]
        public string mAbPrefixPath;

        [SerializeField]
        public int[] mLogoIds;

        /// <summary>
        /// Linear scan for an exact match. A null array yields false, so an entry whose ids were
        /// never serialized matches nothing. For ids {3, 8}, FindId(8) returns true and FindId(5)
        /// returns false.
        /// </summary>
        public bool FindId(int id)
        {
            if (mLogoIds == null)
                return false;

            for (int i = 0; i < mLogoIds.Length; i++)
            {
                if (mLogoIds[i] == id)
                    return true;
            }
            return false;
        }
    }

    [Serializable]
    public class SportLogosResData
    {
        [SerializeField]
        public string mDateTime;

        [SerializeField]
        public List<SportLogoData> logoDatas;
    }


    [Serializable]
    public class HallModuleIDData
    {
        [SerializeField]
        public string mCategoryName;

        [SerializeField]
        public string mAbName;

        [SerializeField]
        public string mAbPrefixPath;

        [SerializeField]
        public string[] mLogoIds;

        /// <summary>
        /// Same scan over strings. String == compares contents ordinally and case-sensitively, so
        /// "A1" does not match "a1", and a null id matches only a null element.
        /// </summary>
        public bool FindId(string id)
        {
            if (mLogoIds == null)
                return false;

            for (int i = 0; i < mLogoIds.Length; i++)
            {
                if (mLogoIds[i] == id)
                    return true;
            }
            return false;
        }
    }


    [Serializable]
    public class CommonData
    {
        [SerializeField]
        public string mCategoryName;

        [SerializeField]
        public string mAbName;

        [SerializeField]
        public string mAssetName;

        [SerializeField]
        public string mAbPrefixPath;
    }

    [Serializable]
    public class CommonResData
    {
        [SerializeField]
        public string mDateTime;

        [SerializeField]
        public List<CommonData> datas;
    }


    /// <summary>
    /// Inherits mDateTime and datas, and adds the single module-id entry.
    /// </summary>
    [Serializable]
    public class HallResData : CommonResData
    {
        [SerializeField]
        public HallModuleIDData moduleId;
    }
}
