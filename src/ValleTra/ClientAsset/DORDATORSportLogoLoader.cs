/*
 * Loads a sport-logo config from a JSON text asset, then maps integer logo ids to textures through
 * DORDATORClientAssetManager. mStatus is -1 until the config callback, then 0 on success or 1 on
 * failure. Requests made while it is -1 wait in mWaitLogoReq until CheckAllWaitSportLogo replays
 * them or answers them with null. A lookup scans logoDatas in order for the first entry whose
 * FindId accepts the id. It then loads, from that entry's bundle, the texture named by the id's
 * decimal text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.ClientAsset
{
    public class DORDATORSportLogoLoader
    {
        /// <summary>
        /// A logo request parked until the config is known.
        /// </summary>
        public struct WaitSportLogo
        {
            public int logoId;
            public System.Action<UnityEngine.Object> callback;

            public void Reset()
            {
                this.logoId = 0;
                this.callback = null;
            }
        }

        //体育赛事Logo配置
        public SportLogosResData mSportConfig;
        /// <summary>
        /// Set by InitDORDATORSportLogoLoader, which must run before GetSportLogoConfig or any logo
        /// request.
        /// </summary>
        private DORDATORClientAssetManager mAssetManager;

        // 加载有效状态
        private int mStatus = -1; // -1:no find 0:sucess  1:fail

        //远程队标图没有Config给出的Logo集合
        private List<WaitSportLogo> mWaitLogoReq = new List<WaitSportLogo>();

        public DORDATORSportLogoLoader()
        {
        }

        public void InitDORDATORSportLogoLoader(DORDATORClientAssetManager manager)
        {
            this.mAssetManager = manager;
        }

        public void GetSportLogoConfig()
        {
            DordatorLog.LogInfo(LogTag, "GetSportLogoConfig() Start");
            // The config is the asset "sportlogosconfig" in bundle "ablocal_config_patch".
            this.mAssetManager.LoadAsset<TextAsset>("ablocal_config_patch", "sportlogosconfig",
                (ret) =>
                {
                    // A null or non-TextAsset result counts as failure and sets status 1.
                    TextAsset resTextAsset = ret as TextAsset;
                    if (resTextAsset != null)
                    {
                        DordatorLog.LogInfo(LogTag, "GetSportLogoConfig Config Suc");
                        mSportConfig = JsonUtility.FromJson<SportLogosResData>(resTextAsset.text);
                        // A config without logoDatas gets an empty list and status 0, so every
                        // later lookup answers null.
                        if (mSportConfig.logoDatas == null)
                        {
                            DordatorLog.LogError(LogTag, "Fatal Error GetSportLogoConfig Config Text=" + resTextAsset.text);
                            mSportConfig.logoDatas = new List<SportLogoData>();
                        }
                        this.mStatus = 0;
                    }
                    else
                    {
                        this.mStatus = 1;
                        DordatorLog.LogError(LogTag, "Fatal Error GetSportLogoConfig Config Fail");
                    }
                    // Runs after the status is set, for success and failure alike.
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

            DordatorLog.LogInfo(LogTag, string.Format("CheckAllWaitSportLogo() Start ConfigSuc={0}", configSuc));
            // The status is no longer -1, so LoadSmallSportLogo doesn't park the request again and
            // the loop ends.
            while (this.mWaitLogoReq.Count > 0)
            {
                var waitTeamLogo = this.mWaitLogoReq[0];
                if (configSuc)
                {
                    DordatorLog.LogInfo(LogTag, string.Format("CheckAllWaitSportLogo() Restart teamId={0}", waitTeamLogo.logoId));
                    this.LoadSmallSportLogo(waitTeamLogo.logoId, waitTeamLogo.callback);
                }
                else
                {
                    if (waitTeamLogo.callback != null)
                    {
                        waitTeamLogo.callback(null);
                    }
                }
                // Reset clears only the local struct copy; RemoveAt drops the list entry.
                waitTeamLogo.Reset();
                this.mWaitLogoReq.RemoveAt(0);
            }
        }

        public void LoadSmallSportLogo(int logoId, System.Action<UnityEngine.Object> callBack)
        {
            DordatorLog.LogInfo(LogTag, string.Format("LoadSmallSportLogo() logoId={0}", logoId));
            if (this.mStatus == 1)
            {
                DordatorLog.LogError(LogTag, "LoadSmallSportLogo Fail Config Error");
                if (callBack != null)
                {
                    // Once the config has failed, each request answers null at once.
                    callBack(null);
                }
                return;
            }
            else if (this.mStatus == -1)
            {
                DordatorLog.LogInfo(LogTag, "LoadSmallSportLogo Suc");
                WaitSportLogo waitTeamLogo = new WaitSportLogo();
                waitTeamLogo.logoId = logoId;
                waitTeamLogo.callback = callBack;
                this.mWaitLogoReq.Add(waitTeamLogo);
            }
            else if (this.mStatus == 0)
            {
                // The variable is reset to null on each miss, so after the loop it is non-null
                // only if an entry matched. Example: with entries [A, B] and the id in B, A misses
                // and B breaks out, leaving B.
                SportLogoData resData = null;
                for (int i = 0; i < mSportConfig.logoDatas.Count; i++)
                {
                    resData = mSportConfig.logoDatas[i];
                    bool isHaveId = resData.FindId(logoId);
                    if (!isHaveId)
                    {
                        resData = null;
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                if (resData == null)
                {
                    DordatorLog.LogError(LogTag, string.Format("LoadSmallSportLogo Fail Can't find teamId={0}", logoId));
                    if (callBack != null)
                    {
                        callBack(null);
                    }
                }
                else
                {
                    // The int becomes its decimal text as the asset name, so logo 57 loads asset
                    // "57".
                    this.mAssetManager.LoadAsset<Texture>(resData.mAbName, "" + logoId, callBack);
                }
            }
        }
        public string LogTag
        {
            get { return "SportLogoLoader"; }
        }
    }

}
