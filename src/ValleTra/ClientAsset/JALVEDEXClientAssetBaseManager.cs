/*
 * Base for client asset managers. InitClientAssetManager runs once: it creates a persistent
 * GameObject carrying DORDATORClientAssetGameObject to host coroutines, then calls the
 * OnInitClientAssetManager hook. The typed Load helpers all route into the virtual LoadAsset<T>,
 * whose body here is empty, so loading happens only in a subclass override. The coroutine helpers
 * return null or do nothing until the host exists. DORDATORClientAssetGameObject is a
 * MonoBehaviour with a one-time init flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.ClientAsset
{

    /// <summary>
    /// 客户端可下载资源加载管理器
    /// </summary>
    public class DORDATORClientAssetBaseManager
    {
        protected DORDATORClientAssetGameObject mMonoBehaviour;
        const string monoName = "ClientAssetGameObject";
        /// <summary>
        /// Guards against a second call creating another host object.
        /// </summary>
        bool mHasInit = false;

        protected virtual string LogTag()
        {
            return YKDebugLogPrefix.s_ClientAssetManager;
        }

        public void InitClientAssetManager()
        {
            if (this.mHasInit)
            {
                return;
            }

            GameObject monoBehaviourGameObject = new GameObject(monoName);
            // Keeps the coroutine host alive across scene loads; destroying it would stop its
            // coroutines.
            UnityEngine.Object.DontDestroyOnLoad(monoBehaviourGameObject);
            mMonoBehaviour = monoBehaviourGameObject.AddComponent<DORDATORClientAssetGameObject>();

            // Called after mMonoBehaviour is set, so an override can already start coroutines.
            OnInitClientAssetManager();

            this.mHasInit = true;
            DordatorLog.LogInfo(LogTag(), "InitClientAssetManager() Suc");
        }

        protected virtual void OnInitClientAssetManager()
        {

        }

        /// <summary>
        /// 加载核心Boot流程资源，bootscene，cuntdown，video，字体库，字符库
        /// </summary>
        /// <returns></returns>
        public virtual void LoadCoreBootAsset(System.Action doneCallBack)
        {

        }

        public virtual void UnloadAssetBundle(string abName)
        {
        }

        /// <summary>
        /// 加载Prefab资源
        /// </summary>
        /// <param name="abName"></param>
        /// <param name="assetName"></param>
        /// <param name="func"></param>
        public void LoadPrefab(string abName, string assetName, Action<UnityEngine.Object> func)
        {
            // These helpers only fix T; callbacks still receive UnityEngine.Object and must cast
            // it.
            LoadAsset<GameObject>(abName, assetName, func);
        }

        public void LoadSprite(string abName, string assetName, Action<UnityEngine.Object> func)
        {
            LoadAsset<Sprite>(abName, assetName, func);
        }

        public void LoadScriptObject(string abName, string assetName, Action<UnityEngine.Object> func)
        {
            LoadAsset<ScriptableObject>(abName, assetName, func);
        }

        public void LoadTexture(string abName, string assetName, Action<UnityEngine.Object> func)
        {
            LoadAsset<Texture>(abName, assetName, func);
        }

        public void LoadAudio(string abName, string assetName, Action<UnityEngine.Object> func)
        {
            LoadAsset<AudioClip>(abName, assetName, func);
        }

        /// <summary>
        /// The body is empty, so on this base class onSuc is never called.
        /// </summary>
        public virtual void LoadAsset<T>(string abName, string assetName, Action<UnityEngine.Object> onSuc) where T : UnityEngine.Object
        {

        }

        public virtual void LoadAssets<T>(string abName, string[] assetName, Action<UnityEngine.Object[]> onSuc) where T : UnityEngine.Object
        {

        }

        public virtual void LoadAssetForOtherModule<T>(string abName, string assetName, string bundleurl, string bundlemd5, Action<UnityEngine.Object> onCallBack) where T : UnityEngine.Object
        {

        }

        public virtual void LoadSmallSportLogo(string teamId, Action<UnityEngine.Object> func)
        {

        }

        public virtual void LoadHallModel(Action<List<UnityEngine.Object>> func)
        {

        }

        public virtual void LoadHallModelLogo(string moduleId, Action<UnityEngine.Object> func)
        {

        }

        public void StopAllCurrentCoroutine()
        {
            if (mMonoBehaviour != null)
            {
                // Stops every coroutine on the shared host, including those other callers started
                // through StartTargetCoroutine.
                mMonoBehaviour.StopAllCoroutines();
            }
        }


        public Coroutine StartTargetCoroutine(IEnumerator coroutine)
        {
            // Before InitClientAssetManager there is no host, so this returns null and nothing
            // runs.
            if (coroutine == null || mMonoBehaviour == null)
            {
                return null;
            }

            return mMonoBehaviour.StartCoroutine(coroutine);
        }

        public void StopTargetCoroutine(Coroutine targetCoroutine)
        {
            if (targetCoroutine == null || mMonoBehaviour == null)
            {
                return;
            }

            // A null handle or a missing host is ignored.
            mMonoBehaviour.StopCoroutine(targetCoroutine);
        }

    }



    public class DORDATORClientAssetGameObject : MonoBehaviour
    {
        bool mHasInit = false;

        /// <summary>
        /// Unity calls Awake during AddComponent in InitClientAssetManager.
        /// </summary>
        private void Awake()
        {
            this.Init();
        }

        private void Init()
        {
            if (this.mHasInit)
            {
                return;
            }

            this.mHasInit = true;
        }
    }
}
