/*
 * Main select-film page. On show it unwinds recorded views, drops a cached guide view and stops
 * the loading animation, then checks the device registration for an upgrade notice before opening
 * the content views. With a notice it shows an alert behind the input-blocking layer mask and
 * opens the scroll and title views only once the alert is dismissed; a forced upgrade offers only
 * a button that quits the app. It also keeps a per-key record of scroll positions that other code
 * can store and read back across visits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static ValleTra.DordatorVideo;
using PsDynamic = ValleTra.DordatorVideo.PsDynamic;


namespace ValleTra.YKUI
{
    public class YKSelectFilmPage : YKBasePage
    {
        /// <summary>
        /// Log tag for the version-check messages.
        /// </summary>
        private const string CHECKAPPVERSION_LOG = "checkAppVersion_log";
        /// <summary>
        /// Scroll value per key; kept across hide and show until ResetPage clears it.
        /// </summary>
        private Dictionary<string, int> _recordDict = new Dictionary<string, int>();
        /// <summary>
        /// Data from the last OnShow, reused when ShowNormalView opens the views, possibly later,
        /// after an alert.
        /// </summary>
        private ViewData _viewData;

        /// <summary>
        /// Token a version-info reply must carry for OnPrepareAppVersionInfo to accept it.
        /// </summary>
        private uint _token;

        public override void OnShow(ViewData data)
        {
            if (_recordShowList != null && _recordShowList.Count > 0)
            {
                // Views still recorded from an earlier visit are unwound through OnBack first.
                this.OnBack();
            }
            VRServiceManager.GetMessageService().SendMessage(MessageServiceKeys.OnFirstEnterSelecFilmView, null);
            if (_cacheViewList.Contains(YKViewType.BiDislikeGuide))
            {
                _cacheViewList.Remove(YKViewType.BiDislikeGuide);
            }
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            this._viewData = data;
            // Every outcome of the check ends in ShowNormalView, either at once or when the alert
            // is dismissed, except the forced path, which quits the app.
            CheckAppVersion();
        }

        /// <summary>
        /// Runs the version comparison on given strings; force must parse as an integer or
        /// int.Parse throws, and 1 means a forced upgrade.
        /// </summary>
        public void TestForVersion(string version, string force)
        {
            string forceUpgrade = force;
            string content = "升级弹窗内容";
            bool ret = CheckVersionIsUpgrade(version);

            if (ret)
            {
                int force2 = int.Parse(forceUpgrade);
                ShowAppUpgradeAlert(force2 == 1, content);
            }
            else
            {
                ShowNormalView();
            }
        }

        private void CheckAppVersion()
        {
            DeviceRegisterInfo registerInfo = VrApi.GetVrApi().DeviceRegisterInfo;
            if (registerInfo != null)
            {
                if (registerInfo.upgrade != null && !string.IsNullOrEmpty(registerInfo.upgrade.msg))
                {
                    // Type 0 shows a dismissable alert that leaves back handling on; type 1 shows
                    // the forced alert; any other type, a missing upgrade or an empty message
                    // opens the content at once.
                    if(registerInfo.upgrade.type == 0)
                    {
                        ShowAppUpgradeAlert(registerInfo.upgrade.msg);
                    }
                    else if (registerInfo.upgrade.type == 1)
                    {
                        ShowAppUpgradeAlert(true, registerInfo.upgrade.msg);
                    }
                    else
                    {
                        ShowNormalView();
                    }
                }
                else
                {
                    ShowNormalView();
                }
            }
            else
            {
                ShowNormalView();
            }
        }

        private void OnPrepareAppVersionInfo(uint token, int errorCode)
        {
            // Proceeds only when the reply has no error and carries the stored token; every other
            // case logs and opens the normal views.
            if(errorCode == 0 && this._token == token)
            {
                PsDynamic.AppVersionInfo versionInfo = ProxyServer.Inst.GetAppVersionInfo();
                if(versionInfo == null)
                {
                    ShowNormalView();
                    DordatorLog.LogError(CHECKAPPVERSION_LOG, "GetAppVersionInfo is null", false);
                    return;
                }

                DordatorLog.LogInfo(CHECKAPPVERSION_LOG, string.Format("AppVersionInfo content = ({0}),forceUpgrade = ({1}), version = ({2})", 
                    versionInfo.content , versionInfo.forceUpgrade, versionInfo.version));

                bool ret = CheckVersionIsUpgrade(versionInfo.version);
                if (ret)
                {
                    int forceUpgrade = versionInfo.forceUpgrade;
                    ShowAppUpgradeAlert(forceUpgrade == 1, versionInfo.content);
                }
                else
                {
                    ShowNormalView();
                }
            }
            else
            {
                DordatorLog.LogError(CHECKAPPVERSION_LOG,string.Format("PrepareAppVersionInfo Error = ({0})", errorCode), false);
                ShowNormalView();
            }
        }

        private bool CheckVersionIsUpgrade(string version)
        {
            // Compares dotted versions part by part from the left, and the first unequal part
            // decides. Example: "1.3.0" against a local "1.2.9" gives 1=1, then 3>2, so true;
            // "1.2.0" against "1.10.0" gives 2<10, so false. Equal versions, or either side
            // without exactly three parts, give false; a non-numeric part makes int.Parse throw.
            string[] groups = version.Split('.');
            string[] LiteAppVersionNames = VRServiceManager.GetSystemInfoService().LiteAppVersionName.Split('.');
            DordatorLog.LogInfo(CHECKAPPVERSION_LOG, string.Format("LiteAppVersionName = ({0})", VRServiceManager.GetSystemInfoService().LiteAppVersionName));
            if(groups.Length == 3 && LiteAppVersionNames.Length == 3)
            {
                for(int i = 0;i < groups.Length;i++)
                {
                    int versionNum = int.Parse(groups[i]);
                    int versionName = int.Parse(LiteAppVersionNames[i]);
                    if (versionNum == versionName)
                        continue;
                    else if (versionNum > versionName)
                        return true;
                    else
                        return false;
                }
            }
            return false;
        }

        private void ShowAppUpgradeAlert(string content)
        {
            // The dialog's statistics are sent before it appears.
            PopBlock("updateDialog");

            // The layer mask is turned on under each alert and off again in ShowNormalView.
            YKRootReference.Ins.layerMask.enabled = true;
            // Joystick cancel dismisses this alert through OnGlobalCancel; this overload leaves
            // enableHandleBack as it is.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            ScriptManager.GetInstance().DialogBoxController.ShowNewAlertBox(true, content, "知道了", () =>
            {
                this.PopRseatClick("updateDialog", "ok");
                OnHideAlert();
            }, string.Empty, null);
        }

        private void PopBlock(string block)
        {
            var PAGE = "Virtual_pg";
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithCustomRpage(PAGE, block, string.Empty, string.Empty);
        }

        private void PopRseatClick(string block, string rseat)
        {
            var PAGE = "Virtual_pg";
            YKStatisticMgr.GetInstance().GetPopStatistic().OnRseatClick(PAGE, block, rseat, string.Empty);
        }

        private void ShowAppUpgradeAlert(bool isForceUpgrade, string content)
        {
            this.PopBlock("updateDialog");
            // Page back handling stays off while the alert is up; OnHideAlert or OnGlobalCancel
            // turn it on again, while the forced path quits instead.
            YKPageManager.GetInstance().enableHandleBack = false;
            if(isForceUpgrade)
            {
                YKRootReference.Ins.layerMask.enabled = true;
                // No cancel receiver is registered on this path, so joystick cancel does not close
                // a forced alert.
                ScriptManager.GetInstance().DialogBoxController.ShowNewAlertBox(true, content, "立即升级", () =>
                {
                    this.PopRseatClick("updateDialog", "update");
                    Util.AppQuit();
                }, string.Empty, null);
            }
            else
            {
                YKRootReference.Ins.layerMask.enabled = true;
                VRServiceManager.GetMessageService().RegisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
                ScriptManager.GetInstance().DialogBoxController.ShowNewAlertBox(true, content, "知道了", () =>
                {
                    this.PopRseatClick("updateDialog", "update");
                    OnHideAlert();
                }, string.Empty, null);
            }
        }

        protected void OnGlobalCancel(object msg)
        {
            // Unregistered first, so the handler runs at most once per alert.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            YKPageManager.GetInstance().enableHandleBack = true;
            ShowNormalView();
        }

        protected void OnHideAlert()
        {
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("HandleJoystickCancel", OnGlobalCancel);
            // Called with false and empty values to close the alert box before the normal views
            // open.
            ScriptManager.GetInstance().DialogBoxController.ShowNewAlertBox(false, string.Empty, string.Empty, null, string.Empty, null);
            YKPageManager.GetInstance().enableHandleBack = true;
            ShowNormalView();
        }

        private void ShowNormalView()
        {
            YKRootReference.Ins.layerMask.enabled = false;
            WidgetModuleUtils.InitConfig();
            // The scroll view opens before the title view, both with the data stored by OnShow.
            OpenView(YKViewType.ScrollView, _viewData);
            OpenView(YKViewType.PageTitle, _viewData);
        }

        public override void OnHide()
        {
            base.OnHide();
            // Hiding turns the sandbox menu off and OnBack turns it on.
            SandBoxManager.GetInstance.SetMenuEnable(false);
            YKStatisticMgr.GetInstance().GetSelectFilmStatistic().isShowRapge = false;
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
        }

        public override void OnBack()
        {
            base.OnBack();
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            SandBoxManager.GetInstance.SetMenuEnable(true);
        }


        /// <summary>
        /// 重置页面
        /// </summary>
        public void ResetPage()
        {
            this._recordDict.Clear();
        }

        /// <summary>
        /// 记录页面位置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="recordValue"></param>
        public void RecordPageScrollValue(string key, int recordValue)
        {
            // Upsert: a new key is added and an existing one overwritten.
            if (_recordDict.ContainsKey(key))
            {
                _recordDict[key] = recordValue;
            }
            else
            {
                _recordDict.Add(key, recordValue);
            }
        }

        public int GetPageScrollValue(string key)
        {
            // Keys that were never recorded read as 0.
            int ret = 0;
            if (_recordDict.ContainsKey(key))
            {
                ret = _recordDict[key];
            }
            return ret;
        }
    }
}
