/*
 * Builds an in-editor index of asset folders so assets can be looked up without building bundles.
 * At init, each top-level folder under Application.dataPath plus mResourcePrefix becomes one
 * AssetBundleInfor named after the folder. Files in each AssetBundleInfor are grouped by AssetType
 * according to the sub-folder they sit in. GetInfor looks entries up by name. LoadCoreBootAsset
 * starts two coroutines: one announces that common resources are ready and then runs the caller's
 * callback, and the other drains mFindAssetDataQueue, one entry per frame, recycling each entry
 * through a free list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

namespace ValleTra.ClientAsset
{
    /// <summary>
    /// 编辑器管理 直接进行读取ab相关操作 获取资源进行使用的类
    /// </summary>
    public class DORDATORClientAssetSimulatorManager : DORDATORClientAssetBaseManager
    {

        /// <summary>
        /// Appends the "Sim" suffix to the shared client-asset log prefix; GetInfor uses this tag
        /// in its error log.
        /// </summary>
        protected override String LogTag()
        {
            return String.Format("{0}_{1}", YKDebugLogPrefix.s_ClientAssetManager, "Sim");
        }

        /// <summary>
        /// Keys the per-bundle file lists. CreateAssetBundleInfor only assigns Prefab, Texture,
        /// Material, Text, Shader, Mesh, Audio, AnimationController and Aniamtion, so Sprite, Font
        /// and ScriptObj never appear as keys from that scan.
        /// </summary>
        public enum AssetType
        {
            /// <summary> Derived class of the Object.</summary>
            None = 0,
            /// <summary>预制物体 - GameObject - prefabs </summary>
            Prefab = 1,
            /// <summary>有精灵图的精灵 - Sprite - Textures-Sprite</summary>
            Sprite = 2,
            /// <summary>2D图 - Texture - Textures </summary>
            Texture = 3,
            /// <summary>材质球 - Material - Materials </summary>
            Material = 4,
            /// <summary>字体 - Font - Fonts </summary>
            Font = 5,
            /// <summary>shader 文件 - Shader - Shaders </summary>
            Shader = 6,
            /// <summary>Mesh 模型网格 - mesh - Meshes</summary>
            Mesh = 7,
            /// <summary>Text Format - TextAsset </summary>
            Text = 8,
            /// <summary>music sound - AudioClip </summary>
            Audio = 9,
            /// <summary>ScriptObject - ScriptObject </summary>
            ScriptObj = 10,
            /// <summary> Animation</summary>
            AnimationController = 11,
            /// <summary>Animate</summary>
            Aniamtion = 12,
        }


        /// <summary>
        /// Holds one entry per top-level folder under mResourceAbPath. It stays null until
        /// OnInitClientAssetManager runs, so GetInfor must only be called after init.
        /// </summary>
        private List<AssetBundleInfor> m_listAssetBundleInfor;


        #region
        //AB资源路径
        private String mResourceAbPath = String.Empty;
        //使用迭代FindAsset寻找所用到的prefix  待搬移到构建或自动路径。
        private String mResourcePrefix = "/res/";

        /**回调数组**/
        private Queue<FindAssetData> mFindAssetDataQueue = new Queue<FindAssetData>();
        //回调数组空闲所以可以用到的缓存大小
        private List<FindAssetData> mFreeList = new List<FindAssetData>();

        private List<String> mFindAssetName = new List<String>();
        private List<UnityEngine.Object> mLoadedObjects = new List<UnityEngine.Object>();
        #endregion

        public DORDATORClientAssetSimulatorManager()
        {
        }
        /// <summary>
        /// Describes one folder treated as an asset bundle: its name, plus the project-relative
        /// file paths grouped by AssetType.
        /// </summary>
        public class AssetBundleInfor
        {
            static string prefixLog = "____";
            public string abName;
            /// <summary>
            /// A key is created only when its type has at least one non-.meta file, so a missing
            /// key means "no files of that type". Look keys up with ContainsKey or TryGetValue
            /// rather than the indexer.
            /// </summary>
            public Dictionary<DORDATORClientAssetSimulatorManager.AssetType, List<String>> assetList = new Dictionary<DORDATORClientAssetSimulatorManager.AssetType, List<String>>();
            public AssetBundleInfor()
            {

            }
            /// <summary>
            /// The bundle name is the last segment of abPath. Only the immediate sub-folders of
            /// abPath are scanned, and only the files directly inside each one, so files at the top
            /// level or in deeper folders are not listed. It always returns a new object, never
            /// null.
            /// </summary>
            public static AssetBundleInfor CreateAssetBundleInfor(string abPath)
            {
                AssetBundleInfor assetBundleInfor = new AssetBundleInfor();
                var dir = new System.IO.DirectoryInfo(abPath);
                string abName = dir.Name;
                assetBundleInfor.abName = abName;
                //当前路径(ab)下所有子文件(assetType)路径
                string[] directoryList = System.IO.Directory.GetDirectories(abPath);
                List<String> subAssetPathList = new List<string>();
                foreach (var subDir in directoryList)
                {
                    System.IO.DirectoryInfo subDirInfo = new System.IO.DirectoryInfo(subDir);
                    DORDATORClientAssetSimulatorManager.AssetType type = DORDATORClientAssetSimulatorManager.AssetType.None;
                    subAssetPathList.Clear();
                    //有空格这类判断
                    if (subDirInfo.Name.Equals("prefabs"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Prefab;
                    }
                    else if (subDirInfo.Name.Equals("textures"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Texture;
                    }
                    else if (subDirInfo.Name.Equals("materials"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Material;
                    }
                    else if (subDirInfo.Name.Equals("infos"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Text;
                    }
                    else if (subDirInfo.Name.Equals("fonts"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Text;
                    }
                    else if (subDirInfo.Name.Equals("shaders"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Shader;
                    }
                    else if (subDirInfo.Name.Equals("meshes"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Mesh;
                    }
                    else if (subDirInfo.Name.Equals("sounds"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Audio;
                    }
                    else if (subDirInfo.Name.Equals("animationController"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.AnimationController;
                    }
                    else if (subDirInfo.Name.Equals("animate"))
                    {
                        type = DORDATORClientAssetSimulatorManager.AssetType.Aniamtion;
                    }
                    else
                    {
                    }

                    // Folders whose names are not recognised are ignored entirely, including their
                    // files.
                    if (type != DORDATORClientAssetSimulatorManager.AssetType.None)
                    {

                        //当前下所有文件路径
                        string[] fileList = System.IO.Directory.GetFiles(subDir);
                        foreach (var filePath in fileList)
                        {
                            // Skips Unity's .meta sidecar files so that only the real assets are
                            // listed.
                            if (filePath.EndsWith(".meta"))
                            {
                                continue;
                            }

                            // Turns an absolute path into a project path. Example: with dataPath
                            // "/p/Assets" and file "/p/Assets/res/ui/prefabs/a.prefab", the
                            // Replace gives "res/ui/prefabs/a.prefab" and the next line gives
                            // "Assets/res/ui/prefabs/a.prefab".
                            var subDirName = filePath.Replace(Application.dataPath + "/", string.Empty);
                            var fileName = "Assets/" + subDirName;
                            if (!assetBundleInfor.assetList.ContainsKey(type))
                            {
                                assetBundleInfor.assetList[type] = new List<String>();

                            }
                            assetBundleInfor.assetList[type].Add(fileName);
                        }
                    }
                }

                return assetBundleInfor;
            }

        }
        /// <summary>
        /// Does a linear search that compares names case-insensitively by lowercasing both sides.
        /// It returns the first match, or null when no folder has that name.
        /// </summary>
        public AssetBundleInfor GetInfor(string abName)
        {
            return m_listAssetBundleInfor.Find(x =>
            {
                if (x == null)
                {
                    Debug.LogErrorFormat("{0},GetInfor is Null abName={1}", LogTag(), abName);
                }
                return x.abName.ToLower().Equals(abName.ToLower());
            });
        }

        /// <summary>
        /// Rebuilds the index from scratch on every call; the Clear stops a second init from
        /// duplicating entries. Directory.GetDirectories throws if the resource folder does not
        /// exist.
        /// </summary>
        protected override void OnInitClientAssetManager()
        {
            mResourceAbPath = Application.dataPath + mResourcePrefix;
            if (m_listAssetBundleInfor == null)
            {
                m_listAssetBundleInfor = new List<DORDATORClientAssetSimulatorManager.AssetBundleInfor>();
            }
            m_listAssetBundleInfor.Clear();
            var directoryList = System.IO.Directory.GetDirectories(mResourceAbPath);
            foreach (var m_dirayItem in directoryList)
            {
                var item = m_dirayItem;
                DORDATORClientAssetSimulatorManager.AssetBundleInfor assetBundleInfor = DORDATORClientAssetSimulatorManager.AssetBundleInfor.CreateAssetBundleInfor(item);
                if (assetBundleInfor != null)
                {
                    m_listAssetBundleInfor.Add(assetBundleInfor);
                }
            }

        }
        #region 加载BootAsset
        /// <summary>
        /// 对于编辑器下，直接读取目录下的AB包，并不会进行实际的加载操作
        /// 后续在别的函数进行加载
        /// 但由于启动时BootLoader 里面有判断如果没有的话输出一个报错
        /// </summary>
        public override void LoadCoreBootAsset(Action doneCallBack)
        {
            #region
            // Starts the boot coroutine and the queue pump together. The pump's loop has no exit,
            // so it keeps polling for as long as its coroutine host runs it.
            StartTargetCoroutine(_LoadCoreBootAsset(doneCallBack));
            #endregion
            /***
             * 启动checkLoadAssetFunc函数简易消息队列
             */
            StartTargetCoroutine(_CheckLoadedAsset());
        }
        /// <summary>
        /// Waits one frame, so the ready message and doneCallBack never fire inside the
        /// LoadCoreBootAsset call itself. The message is sent before the callback runs.
        /// </summary>
        IEnumerator _LoadCoreBootAsset(Action doneCallBack)
        {
            yield return 0;
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnCommonResourcesReady, null);
            if (doneCallBack != null)
            {
                doneCallBack();
            }
        }
        #endregion
        #region FindAssetData
        /// <summary>
        /// Returns the oldest pooled instance when the pool is not empty; otherwise it returns a
        /// fresh one.
        /// </summary>
        FindAssetData GenerateFindAssetData()
        {
            FindAssetData ret = new FindAssetData();
            if (mFreeList.Count > 0)
            {
                ret = mFreeList[0];
                mFreeList.RemoveAt(0);
            }
            return ret;
        }
        /// <summary>
        /// Reset drops the object and callback references before the entry is pooled, so pooled
        /// entries keep nothing alive. A null argument is ignored.
        /// </summary>
        void PushToFreeList(FindAssetData fd)
        {
            if (fd != null)
            {
                fd.Reset();
                mFreeList.Add(fd);
            }
        }
        #endregion
        #region 对于加载放在队列里面,模拟AB包多线程加载完成之后被回调
        /// <summary>
        /// Handles at most one entry per frame. For example, three queued entries complete on three
        /// successive frames. Every queued entry must carry a non-null mCallBack, because it is
        /// invoked without a check before the entry is recycled.
        /// </summary>
        IEnumerator _CheckLoadedAsset()
        {
            while (true)
            {
                yield return null;
                if (mFindAssetDataQueue.Count > 0)
                {
                    var fd = mFindAssetDataQueue.Dequeue();
                    fd.mCallBack(fd.mObj);
                    PushToFreeList(fd);
                }
            }
        }
        /// <summary>
        /// Pairs a found object with the callback that should receive it. Instances are reused
        /// through mFreeList.
        /// </summary>
        private class FindAssetData
        {
            public UnityEngine.Object mObj;
            public Action<UnityEngine.Object> mCallBack;
            public FindAssetData()
            {

            }
            public void Reset()
            {
                mObj = null;
                mCallBack = null;
            }
        }
        #endregion

        public override void LoadAsset<T>(string abName, string assetName, Action<UnityEngine.Object> callBack)
        {

        }


    }

}
