/*
 * Loads a hall configuration from a JSON text asset, then uses it to load hall model prefabs and
 * module logo textures through DORDATORClientAssetManager. mStatus drives every request: it is -1
 * until the config callback runs, then 0 on success or 1 on failure. Requests that arrive while
 * the status is -1 are parked. Logo requests go into mWaitLogoReq and model callbacks are combined
 * in mWaitcallback, and CheckAllWaitSportLogo replays or fails them once the config lands.
 * InitDORDATORSportLogoLoader must run before GetHallConfig or any load, because every load goes
 * through mAssetManager.
 */
using System.Collections.Generic;
using UnityEngine;


namespace ValleTra.ClientAsset
{
    public class DORDATORSportHallLoader
    {
        /// <summary>
        /// A logo request parked until the config is known.
        /// </summary>
        public struct WaitHallLogo
        {
            public string logoId;
            public System.Action<UnityEngine.Object> callback;
            public void Reset()
            {
                this.logoId = string.Empty;
                this.callback = null;
            }
        }
        public HallResData mhallConfig;
        private DORDATORClientAssetManager mAssetManager;
        /// <summary>
        /// Results of the current model load; LoadModel clears it, and the same list instance is
        /// handed to the callbacks.
        /// </summary>
        List<Object> gameObjects = new List<Object>();
        private int mStatus = -1; // -1:no find 0:sucess  1:fail

        private List<WaitHallLogo> mWaitLogoReq = new List<WaitHallLogo>();
        public DORDATORSportHallLoader()
        {

        }

        /// <summary>
        /// Must be called first: GetHallConfig and every load call mAssetManager without a null
        /// check.
        /// </summary>
        public void InitDORDATORSportLogoLoader(DORDATORClientAssetManager manager)
        {
            this.mAssetManager = manager;
        }

        public void GetHallConfig()
        {
            DordatorLog.LogInfo(LogTag, "GetHallConfig() Start");
            // The config is the asset "hallconfig" in bundle "ablocal_hallconfig_patch"; the
            // status changes only inside this callback.
            this.mAssetManager.LoadAsset<TextAsset>("ablocal_hallconfig_patch", "hallconfig",
                (ret) =>
                {
                    // A null result, or one that isn't a TextAsset, counts as failure and sets
                    // status 1.
                    TextAsset resTextAsset = ret as TextAsset;
                    if (resTextAsset != null)
                    {
                        DordatorLog.LogInfo(LogTag, "GetHallConfig Config Suc");
                        mhallConfig = JsonUtility.FromJson<HallResData>(resTextAsset.text);
                        // A config without a datas array gets an empty list so later Count calls
                        // work; the status still becomes 0, and LoadModel then loads nothing.
                        if (mhallConfig.datas == null)
                        {
                            DordatorLog.LogError(LogTag, "Fatal Error GetHallConfig Config Text=" + resTextAsset.text);
                            mhallConfig.datas = new List<CommonData>();
                        }
                        DordatorLog.LogInfo(LogTag, mhallConfig.datas.Count);
                        this.mStatus = 0;
                    }
                    else
                    {
                        this.mStatus = 1;
                        DordatorLog.LogError(LogTag, "Fatal Error GetHallConfig Config Fail");
                    }
                    // Runs for both outcomes, so parked requests are answered either way.
                    CheckAllWaitSportLogo();
                });
        }

        private void CheckAllWaitSportLogo()
        {
            bool configSuc = true;
            if (this.mStatus == 1)
            {
                configSuc = false;
            }

            // Every model request made before the config waits in mWaitcallback and is answered
            // by this one load. If the config failed, LoadModel still runs, but it does nothing
            // without a config.
            if (mWaitcallback != null)
            {
                LoadModel(mWaitcallback);
            }

            // The status is already 0 or 1 here, so LoadHallLogo doesn't park the request again
            // and the queue drains.
            while (this.mWaitLogoReq.Count > 0)
            {
                var waitTeamLogo = this.mWaitLogoReq[0];
                if (configSuc)
                {
                    DordatorLog.LogInfo(LogTag, string.Format("CheckAllWaitHallLogo() Restart moduleId={0}", waitTeamLogo.logoId));
                    this.LoadHallLogo(waitTeamLogo.logoId, waitTeamLogo.callback);
                }
                else
                {
                    if (waitTeamLogo.callback != null)
                    {
                        // With a failed config each parked logo caller receives null.
                        waitTeamLogo.callback(null);
                    }
                }
                // Reset only clears the local copy taken from the list; the RemoveAt below is what
                // drops the entry.
                waitTeamLogo.Reset();
                this.mWaitLogoReq.RemoveAt(0);
            }
        }

        public void LoadHallModule(System.Action<List<Object>> callBack)
        {
            DordatorLog.LogError(LogTag, string.Format(" LoadHallModule mStatus:{0}", mStatus));
            if (this.mStatus == 1)
            {
                // A failed config answers at once with a null list rather than an empty one.
                if (callBack != null)
                {
                    callBack(null);
                }
                return;
            }

            if (this.mStatus == -1 || mWaitcallback != null)
            {
                // A model request made before the config or while a load runs joins the waiting
                // one, and each is answered with that load's list.
                mWaitcallback += callBack;
            }
            else if (this.mStatus == 0)
            {
                // Reached only with a loaded config and no load running. Example: callers A and B
                // arrive before the config, so mWaitcallback holds A+B; when the config lands, one
                // LoadModel runs and both receive the same list.
                LoadModel(callBack);
            }
        }
        /// <summary>
        /// Counts finished entries for the running model load; it is compared against
        /// mhallConfig.datas.Count.
        /// </summary>
        private int i;
        private System.Action<List<Object>> mWaitcallback;
        /// <summary>
        /// i counts finished loads and gameObjects collects their results; both are shared across
        /// calls. LoadHallModule starts no second LoadModel while one runs, so that they aren't
        /// reset under it.
        /// </summary>
        private void LoadModel(System.Action<List<Object>> callBack)
        {
            this.i = 0;
            this.gameObjects.Clear();
            // Holding the callback here makes mWaitcallback non-null, which tells LoadHallModule
            // that a load is running.
            this.mWaitcallback = callBack;
            DordatorLog.LogInfo(LogTag, "LoadModel() start");
            // Needs at least one entry. With no hall entry nothing loads and the callback never
            // runs.
            if (this.mhallConfig != null && mhallConfig.datas != null && this.mhallConfig.datas.Count > 0)
            {
                // The first entry loads alone, and the remaining entries start only from its
                // callback.
                LoadAsset(this.mhallConfig.datas[0], (obj) =>
                {
                    LoadModeFinish(obj);
                    // This loop's local i is separate from the field this.i that LoadModeFinish
                    // counts.
                    for (int i = 1; i < this.mhallConfig.datas.Count; i++)
                    {
                        LoadAsset(this.mhallConfig.datas[i], LoadModeFinish);
                    }
                }
                );
            }
        }

        private void LoadModeFinish(Object objs)
        {
            this.i++;
            // Each object is kept once, so repeated results, including repeated nulls from failed
            // loads, make the list shorter than the entry count.
            if (!gameObjects.Contains(objs))
            {
                gameObjects.Add(objs);
            }
            // Example: three entries finish when the count reaches 3. A null entry is counted
            // through LoadAsset's increment instead, so the total can still be reached.
            if (i == this.mhallConfig.datas.Count)
            {
                DordatorLog.LogInfo(LogTag, string.Format(" LoadHallModule sucess:"));
                if (this.mWaitcallback != null)
                {
                    // Callers get the shared gameObjects list itself, which the next LoadModel
                    // clears, so they should copy it if they keep it.
                    this.mWaitcallback(this.gameObjects);
                }
                // Cleared so that the next LoadHallModule starts a fresh load instead of joining
                // this one.
                this.mWaitcallback = null;
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>        
        /// <param name="callBack">加载成功的回调</param>
        private void LoadAsset(CommonData data, System.Action<UnityEngine.Object> callBack)
        {
            if (data != null)
            {
                // Each entry names its own bundle and prefab, loaded as a GameObject; the result
                // goes straight to the callback.
                this.mAssetManager.LoadAsset<GameObject>(data.mAbName, data.mAssetName, callBack);
            }
            else
            {
                // A null entry never calls back, so it is counted here to keep the completion
                // total reachable.
                this.i++;
                DordatorLog.LogError(LogTag, "LoadAsset null");
            }
        }

        public void LoadHallLogo(string moduleId, System.Action<UnityEngine.Object> callBack)
        {
            DordatorLog.LogInfo(LogTag, string.Format("LoadSmallHallLogo() moduleId={0}", moduleId));
            if (this.mStatus == 1)
            {
                DordatorLog.LogError(LogTag, "LoadSmallHallLogo Fail Config Error");
                if (callBack != null)
                {
                    callBack(null);
                }
                return;
            }
            else if (this.mStatus == -1)
            {
                DordatorLog.LogInfo(LogTag, "LoadSmallHallLogo Suc");
                // Stored until the config callback, when CheckAllWaitSportLogo replays it.
                WaitHallLogo waitTeamLogo = new WaitHallLogo();
                waitTeamLogo.logoId = moduleId;
                waitTeamLogo.callback = callBack;
                this.mWaitLogoReq.Add(waitTeamLogo);
            }
            else if (this.mStatus == 0)
            {
                // A config without a moduleId block fails the lookup.
                HallModuleIDData hallModuleIDData = null;
                hallModuleIDData = mhallConfig.moduleId;
                // FindId decides whether the module is known; the moduleId then serves directly as
                // the texture's asset name.
                if (hallModuleIDData == null || !hallModuleIDData.FindId(moduleId))
                {
                    DordatorLog.LogError(LogTag, string.Format("LoadSmallHallLogo Fail Can't find moduleId={0}", moduleId));
                    if (callBack != null)
                    {
                        callBack(null);
                    }
                }
                else
                {
                    // Every hall logo comes from the single bundle named in the moduleId block.
                    this.mAssetManager.LoadAsset<Texture>(hallModuleIDData.mAbName, moduleId, callBack);
                }
            }
        }
        public string LogTag
        {
            get { return "DORDATORHallLoader"; }
        }
    }

}
