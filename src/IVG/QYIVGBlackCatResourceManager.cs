/*
 * Loads the map and other resources that an interactive video's script lists, looking up each
 * resource id in the script module's data and handing bundle resources to the shared resource
 * manager. InitBlackCatManager stores the script module, reads the map resource id from the parsed
 * script and loads it once through LoadAsset, caching the result. LoadAsset chooses a load path
 * from the resource's type string, and each failure goes through OnLoadAssetError, which passes
 * null to the callback. InitBlackCatManager must run before LoadAsset, because every lookup goes
 * through the module it stores.
 */
using ValleTra;
using ValleTra.ClientAsset;
using System.Collections.Generic;
using UnityEngine;
using IVG.Protocol.Origin;
using System;
using IVG.Protocol;

namespace IVG
{
    public class QYIVGBlackCatResourceManager : IVGModuleInterface, IVGBlackCatResourceInterface
    {
        /// <summary>
        /// Set by InitBlackCatManager. LoadAsset dereferences it, so it needs that call first.
        /// </summary>
        private QYIVGScriptModule mScriptModule;

        //当前已加载的Assetbundle
        private List<DORDATORAssetBundleInfo> mCurrentAssetbundles = new List<DORDATORAssetBundleInfo>();

        /// <summary>
        /// Cached map object. Once it is non-null, later InitBlackCatManager calls report success
        /// without loading again, and ShutDown does not clear it.
        /// </summary>
        private GameObject mMapGameObject;

        public void ShutDown()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_ivgResourceModule, "ShutDown()");
        }

        public string logtag
        {
            get
            {
                return YKDebugLogPrefix.s_ivgResourceModule;
            }
        }

        public GameObject MapGameObject
        {
            get
            {
                return mMapGameObject;
            }
        }

        /// <summary>
        /// Reports through callBack whether a map is available. An empty map resource id gives
        /// false at once, a cached map gives true at once, and otherwise the LoadAsset result
        /// decides.
        /// </summary>
        public void InitBlackCatManager(QYIVGScriptModule scriptModule,Action<bool> callBack)
        {
            mScriptModule = scriptModule;
            DordatorLog.LogInfo(logtag, "InitBlackCatManager() ...");

            string findName = scriptModule.GetCatBaseFileData.mOriginCatBaseFileData.ivrPlayContent.ivrMapResId;
            if (string.IsNullOrEmpty(findName))
            {
                DordatorLog.LogError(logtag, "InitBlackCatManager() mapresid is null");
                callBack.Invoke(false);
                return;
            }

            DordatorLog.LogInfo(logtag, $"Start Load Map time={Time.realtimeSinceStartup}");
            if (mMapGameObject != null)
            {   
                DordatorLog.LogInfo(logtag, $"End Has loaded Map {mMapGameObject != null},time={Time.realtimeSinceStartup}");
                callBack.Invoke(true);
                return;
            }
            LoadAsset<GameObject>(findName, (UnityEngine.Object retobject) => {

                GameObject go = retobject as GameObject;
                // Stored even when the load returned null, so after a failed load the cache stays
                // empty and the next call tries again.
                mMapGameObject = go;
                DordatorLog.LogInfo(logtag, $"End Load Map {go != null},time={Time.realtimeSinceStartup}");
                if(go != null)
                {
                    // Deactivated right after loading, so the map stays hidden until something
                    // activates it through MapGameObject.
                    mMapGameObject.SetActive(false);
                    callBack.Invoke(true);
                }
                else
                {
                    callBack.Invoke(false);
                }
            });
        }

        /// <summary>
        /// callback receives the loaded object, or null on any failure. The type string is matched
        /// exactly, including case: "BUNDLE" goes to LoadAssetInBundle, but "bundle" matches none
        /// of the three and ends in the unsupported-type error.
        /// </summary>
        public void LoadAsset<T>(string resid, Action<UnityEngine.Object> callback) where T:UnityEngine.Object
        {
            DordatorLog.LogInfo(logtag, "LoadAsset() resid=" + resid);
            CatResData resData = mScriptModule.GetCatBaseFileData.FindCatResData(resid);
            if (resData != null)
            {
                ResResourceType resType = ResResourceType.NONE;
                //url
                if (resData.ressourcetype.Equals("URL"))
                {
                    resType = ResResourceType.URL;
                }
                if (resData.ressourcetype.Equals("BUNDLE"))
                {
                    resType = ResResourceType.BUNDLE;
                }
                //local
                if (resData.ressourcetype.Equals("LOCAL"))
                {
                    resType = ResResourceType.LOCAL;
                }

                if (resType == ResResourceType.BUNDLE)
                {
                    // Bundle data is looked up by the resource's bundle name together with a fixed
                    // version string.
                    var bundleData = mScriptModule.GetCatBaseFileData.FindAssetBundleData(resData.assetbundlename, "2017.4.6");
                    LoadAssetInBundle<T>(bundleData, resData, callback);
                }
                else if (resType == ResResourceType.URL)
                {
                    LoadAssetInURL<T>(resData, callback);
                }
                else if (resType == ResResourceType.LOCAL)
                {
                    LoadAssetInZipLocal<T>(resData, callback);
                }
                else
                {
                    OnLoadAssetError("UnSupport ResResourceType:" + resData.ressourcetype, callback);
                }
            }
            else
            {
                OnLoadAssetError("LoadAsset() resid can't find is ScriptFile", callback);
            }
        }

        private ResType GetResType(CatResData res)
        {
            if (res == null)
            {
                return ResType.NONE;
            }

            if (res.restype == "IMAGE")
            {
                return ResType.IMAGE;
            }
            else if (res.restype == "PREFAB")
            {
                return ResType.PREFAB;
            }

            return ResType.NONE;
        }

        private void LoadAssetInBundle<T>(CatABVersionData cd, CatResData res, Action<UnityEngine.Object> callback) where T: UnityEngine.Object
        {
            // Passes the bundle name, the asset path inside it (resurl) and the bundle's download
            // url and md5 to the shared resource manager, handing callback on unchanged.
            ScriptManager.GetInstance().ResMgr.LoadAssetForOtherModule<T>(res.assetbundlename, res.resurl, cd.url, cd.md5, callback);
        }

        private void LoadAssetInURL<T>(CatResData res, Action<UnityEngine.Object> callback) 
        {
        }

        private void LoadAssetInZipLocal<T>(CatResData res, Action<UnityEngine.Object> callback) 
        {
        }

        /// <summary>
        /// Signals failure by invoking the callback with null, and skips the call when no callback
        /// was given.
        /// </summary>
        private void OnLoadAssetError(string message,Action<UnityEngine.Object> callBack)
        {
            DordatorLog.LogError(logtag, $"OnLoadAssetError() Error Msg:{message}");

            if (callBack != null)
            {
                callBack.Invoke(null);
            }

        }
    }
}
