/*
 * Keeps one client's asset-list data: a type and a version, resource entries for other modules,
 * and the server asset list, each searched linearly by bundle name. It also defines a serializable
 * record for a saved patch file.
 */
namespace ValleTra.ClientAsset
{
    using System.Collections.Generic;
    using static ValleTra.DordatorVideo;

    public class DORDATORClientAssetInfo
    {
        public string mType = string.Empty;

        public string mVersion = string.Empty;

        public List<ClientResourcesInfo> mOtherModuleResInfos = new List<ClientResourcesInfo>();

        public IvrResources mAssets;

        public DORDATORClientAssetInfo()
        {
        }

        /// <summary>
        /// Returns the first entry whose name equals abName exactly, using case-sensitive string
        /// Equals. Entries with a null or empty name are skipped. Returns null when the list is
        /// null or no entry matches.
        /// </summary>
        public ClientResourcesInfo FindOtherModuleResInfo(string abName)
        {
            if (null == this.mOtherModuleResInfos)
            {
                return null;
            }

            for (int i = 0; i < this.mOtherModuleResInfos.Count; ++i)
            {
                ClientResourcesInfo item = this.mOtherModuleResInfos[i];
                if (!string.IsNullOrEmpty(item.name) && item.name.Equals(abName))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Does the same linear lookup over mAssets.data. Returns null when mAssets is unset or no
        /// entry matches.
        /// </summary>
        public ClientResourcesInfo FindServerResInfo(string abName)
        {
            if (null == this.mAssets)
            {
                return null;
            }

            for (int i = 0; i < mAssets.data.Count; ++i)
            {
                ClientResourcesInfo info = this.mAssets.data[i];
                if (info.name.Equals(abName))
                {
                    return info;
                }
            }

            return null;
        }
    }

    [System.Serializable]
    public class SavedPatchFileInfo
    {
        public string version = "0";
        public string mName; //ab name
        public int mHotPatchable;    //是否热更新(补丁), -1无 0否 1是 
        public string md5;      //如果补丁了，每次下载前需要先校验一下
        public string url;      //url
        public uint mDateTime;  //检查存储目录下的补丁文件用到的时间
        public bool mForceUpdate = false;//是否需要强制更新，强制更新优先级高
    }
}
