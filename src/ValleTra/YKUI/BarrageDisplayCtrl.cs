/*
 * Drives the barrage overlay of the video page. It loads the barrage prefab asynchronously, picks
 * a random or a marquee display by barrage type, and feeds that display barrage data as playback
 * moves. Video progress messages ask the decompression service for the current second's list.
 * SetCallBack appends the result to barrageItemDatasList, and the DoShowBarrage coroutine on the
 * widget view drains that list and hands a capped number of items to the displays. DoStart and
 * DoStop start and tear down that coroutine along with the pools; OnHide and OnBack remember and
 * restore whether it was running.
 */
using ValleTra.Barrage;
using ValleTra.ThreeD;
using ValleTra.VideoModule;
using ValleTra.YKUI.Barrage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class BarrageDisplayCtrl
    {
        /// <summary>
        /// Last whole playback second that was fetched; -1 means none, so the next progress message
        /// always fetches.
        /// </summary>
        private int _VideoPosition = -1;
        private YKBarrageManager.BarrageRefreshData _ReqParam;

        private BarrageDisplayWidgetView _widgetView;

        BarrageDisplayBase barrageDisplayBase;

        /// <summary>
        /// Only the first six items of each drained batch are looked at; the rest are discarded
        /// when the list is cleared.
        /// </summary>
        private const int MAXBARRAGE_PERSECOND = 6;
        private WaitForSeconds seconds = new WaitForSeconds(1);
        private WaitForSeconds _waitToShowBarrage = new WaitForSeconds(0.8f);
        List<BarrageItemData> barrageItemDatasList;
        /// <summary>
        /// True from DoStart until DoStop; DoStart does nothing while it is set.
        /// </summary>
        private bool m_showingBarrage = false;
        /// <summary>
        /// Records whether barrages were running when the view was hidden, so OnBack can restart
        /// them.
        /// </summary>
        private bool m_IsSave = false;

        public BarrageDisplayCtrl()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "BarrageDisplayCtrl() Created");
        }

        private bool mHasInit = false;
        public bool HasInit
        {
            get
            {
                return mHasInit;
            }
        }

        private bool mIsCreating = false;
        public bool InCreating
        {
            get
            {
                return mIsCreating;
            }
        }
        GameObject viewGameobject = null;
        private Transform viewTransform = null;
        private void InitBarrageDisplay(object data)
        {
            if (!HasInit)
            {
                // Set before the load starts and cleared in its callback; this method itself tests
                // only HasInit.
                mIsCreating = true;
                DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "InitBarrageDisplay() Load prefab and Init");

                ScriptManager.GetInstance().ResMgr.LoadPrefab(this.AbName, this.AssetName, delegate (UnityEngine.Object obj)
                {
                    mIsCreating = false;

                    if (obj != null)
                    {
                        viewGameobject = UnityEngine.Object.Instantiate(obj) as GameObject;
                        viewTransform = viewGameobject.transform;
                        viewTransform.SetParent(YKRootReference.Ins.mUIWidgetLayer);
                        viewTransform.localPosition = Vector3.zero;
                        viewTransform.localScale = Vector3.one;
                        // OnCreate adds the widget view that OnShow needs, so it must run before
                        // mHasInit is set and before the data is shown.
                        this.OnCreate();
                        mHasInit = true;

                        // Calls back into ShowBarrageDisplay now that mHasInit is true, so the
                        // data passed before loading gets shown; the nested InitBarrageDisplay
                        // call does nothing.
                        this.ShowBarrageDisplay(data);

                        DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "InitBarrageDisplay() Load prefab and Init Success");
                    }
                    else
                    {
                        DordatorLog.LogError(YKDebugLogPrefix.s_barrageModule, "InitBarrageDisplay() Load prefab and Init Fail", false);
                    }
                });
            }
        }

        public void ShowBarrageDisplay(object data)
        {
            this.InitBarrageDisplay(data);
            // While the load is pending this is skipped, and the load callback calls back into
            // this method to show the data.
            if (mHasInit)
            {
                OnActive();
                this.OnShow(data);
            }

            if (this.viewTransform != null && this.viewTransform.GetSiblingIndex() != 0)
            {
                // Keeps the barrage view first among its siblings, so other widgets under the same
                // layer draw over it.
                this.viewTransform.SetAsFirstSibling();
            }
        }

        public void HideBarrageDisplay()
        {
            if (mHasInit)
            {
                this.OnHide();
            }
        }

        public void DealMessage(UIMessageData md)
        {
            if (mHasInit)
            {
                this.OnMessage(md);
            }
        }

        public string AbName
        {
            get
            {
                return "barrage";
            }
        }

        public string AssetName
        {
            get
            {
                return "BarrageDisplayAsset";
            }
        }

        private void OnCreate()
        {
            if (_widgetView == null)
            {
                _widgetView = viewGameobject.AddComponent<BarrageDisplayWidgetView>();
            }
            barrageItemDatasList = new List<BarrageItemData>();
        }

        private void OnKill()
        {
            UnityEngine.Object.Destroy(viewGameobject);
            viewGameobject = null;
            viewTransform = null;

            m_IsSave = false;
            mHasInit = false;
            // DoStop runs while _widgetView is still set, so it can stop the coroutines and
            // release the pools before the reference is cleared.
            this.DoStop();

            _ReqParam = null;

            _widgetView = null;
            barrageDisplayBase = null;
            barrageDisplaylocatio = null;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "OnKill()");
        }

        public void OnActive()
        {
            viewGameobject.SetActive(true);
        }

        private void OnHide()
        {
            if (viewGameobject != null)
            {
                viewGameobject.SetActive(false);
            }

            // Saved before DoStop clears m_showingBarrage.
            m_IsSave = this.m_showingBarrage;
            this.DoStop();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "OnHide()");
        }

        public void OnBack()
        {
            viewGameobject.SetActive(true);
            // A restart needs request data from an earlier OnShow as well as a saved running
            // state.
            if (_ReqParam != null)
            {
                if (m_IsSave)
                {
                    this.DoStart();
                }
            }
        }

        private void OnShow(object data)
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "OnShow()");
            if (data != null)
            {
                if (data is YKBarrageManager.BarrageRefreshData)
                {
                    _ReqParam = (YKBarrageManager.BarrageRefreshData)data;
                    // Panorama barrages are scattered over the panorama rect with ShowType
                    // ChangeWithCamera and no mask, while Normal2d barrages run as a masked
                    // marquee inside the node rect. Both displays get the self pool as an extra
                    // pool; any other type leaves barrageDisplayBase unchanged.
                    if (_ReqParam != null && _ReqParam.mBarrageType == YKBarrageType.Panorama)
                    {
                        barrageDisplayBase = new BarrageDisplayRandom(this._widgetView.BarragepoolCommon, this._widgetView.PanoramaBarrageRect);
                        barrageDisplayBase.AddGameObjectPool(this._widgetView.BarragepoolSelf);
                        this._widgetView.ShowType = BarrageShowType.ChangeWithCamera;
                        this._widgetView.BarrageNodeMask.enabled = false;
                    }
                    else if (_ReqParam != null && _ReqParam.mBarrageType == YKBarrageType.Normal2d)
                    {
                        barrageDisplayBase = new BarrageDisplayMarquee(this._widgetView.BarragepoolCommon, this._widgetView.BarrageNodeRectTransform);
                        barrageDisplayBase.AddGameObjectPool(this._widgetView.BarragepoolSelf);
                        this._widgetView.ShowType = BarrageShowType.Fixed;
                        this._widgetView.BarrageNodeMask.enabled = true;
                    }
                }
                else
                {
                    DordatorLog.LogDebug(YKDebugLogPrefix.s_barrageModule + " ------> BarrageDisplayWidget Barrage Display Show:" + data + "nav.param is not BarrageRefreshData.");
                    return;
                }
            }
            else
            {
                DordatorLog.LogError(YKDebugLogPrefix.s_barrageModule + "------> BarrageDisplayWidget Barrage Display Show:" + data + " nav.param is null.");
                return;
            }

            // Without mStartShow, barrages wait for a later ShowBararge message before they start.
            if (_ReqParam != null && _ReqParam.mStartShow == true)
            {
                this.DoStart();
            }

            if (_ReqParam != null && _ReqParam.mLockScreen == true)
            {
                YKViewHelper.SetViewToFollowCameraUIRootAsLastIndex(false, this.viewTransform);
            }

            YKVideoPlayPageData theaterData = (YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData);
            // Applies the current screen size at once instead of waiting for a
            // VideoScreenSizeChanged message.
            if (theaterData != null && theaterData.GetVideo2DScreenScreenWidthAndHeightAndPosition != null)
            {
                AlterArea(theaterData.GetVideo2DScreenScreenWidthAndHeightAndPosition);
            }
        }

        /// <summary>
        /// Requests data for second 0, 1, 2 and so on, one request per second of real time,
        /// regardless of video progress.
        /// </summary>
        IEnumerator TES()
        {
            int i = 0;
            while (true)
            {
                GetBarrageData(i);
                i++;
                yield return this.seconds;
            }
        }

        private Video2DScreenSizeData video2DScreenSizeData = null;
        private void DoStart()
        {
            if (m_showingBarrage)
            {
                return;
            }

            if (_widgetView!=null)
            {
                // Stops any earlier coroutine on the view, including a previous DoShowBarrage, so
                // only one coroutine drains the list.
                _widgetView.StopAllCoroutines();
                m_showingBarrage = true;
                // Cleared so that the next AlterArea call is not skipped as a repeat of the last
                // size.
                video2DScreenSizeData = null;
                this._widgetView.StartCoroutine(this.DoShowBarrage());
            }
        }

        private void DoStop()
        {
            DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "DoStop()");
            if (this._widgetView != null)
            {
                this._widgetView.StopAllCoroutines();
            }
            if (barrageItemDatasList!=null)
            {
                barrageItemDatasList.Clear();
            }
            
            // Reset so that, after a restart, the next progress message fetches again even within
            // the same second.
            _VideoPosition = -1;
            m_showingBarrage = false;
            if (this._widgetView != null)
            {
                // Returns the items allocated by the common, self and location pools.
                this._widgetView.BarragepoolCommon.ReleaseItemsToPool();
                this._widgetView.BarragepoolSelf.ReleaseItemsToPool();
                this._widgetView.LocationBarragePool.ReleaseItemsToPool();
            }
            if (barrageDisplayBase != null)
            {
                barrageDisplayBase.HideBarrage();
            }
        }

        private void OnMessage(UIMessageData messageData)
        {
            if (messageData.messageKey == MessageKey.OnQuitVideoPlayPage)
            {
                if (mHasInit)
                {
                    OnKill();
                }
            }
            else if (messageData.messageKey == MessageKey.OnLockScreen)
            {
                YKViewHelper.SetViewToFollowCameraUIRootAsLastIndex(false, this.viewTransform);
            }
            else if (messageData.messageKey == MessageKey.OnUnLockScreen)
            {
                YKViewHelper.SetViewToOriginParentAsLastIndex(false, this.viewTransform, 0);
            }
            else if (messageData.messageKey == MessageKey.VideoInfoProgress)
            {
                long progress = (long)messageData.messageContent;

                // Converts milliseconds to whole seconds by truncation: 12345 ms becomes second
                // 12, and any further message within that second is ignored.
                int playTimeS = (int)(progress * 0.001f);
                if (playTimeS == this._VideoPosition)
                {
                    return;
                }
                this._VideoPosition = playTimeS;

                GetBarrageData(_VideoPosition);
            }
            else if (messageData.messageKey == MessageKey.ShowBararge)
            {
                this.DoStart();
            }
            else if (messageData.messageKey == MessageKey.CloseBararge)
            {
                this.DoStop();
            }
            else if (messageData.messageKey == MessageKey.VideoScreenBrightnessChanged)
            {
                if (_widgetView == null)
                {
                    return;
                }

                // A brightness b maps to (b - 0.2) / 0.8 and then to the alpha. For example, b =
                // 1.0 gives 1.0, which is above 0.5, so the alpha is 0.9; b = 0.4 gives 0.25, so
                // 0.75; b = 0 gives -0.25, so 0.25.
                float tempAlpha = (float)messageData.messageContent - 0.20f;
                float showAlpha = tempAlpha / 0.80f;
                if (showAlpha > 0.5)
                {
                    this._widgetView.BarrageCanvasGroup.alpha = 0.9f;
                }
                else
                {
                    this._widgetView.BarrageCanvasGroup.alpha = showAlpha + 0.5f;
                }
            }
            else if (messageData.messageKey == MessageKey.VideoScreenSizeChanged)
            {
                Video2DScreenSizeData barrageSizeData = (Video2DScreenSizeData)messageData.messageContent;
                AlterArea(barrageSizeData);
            }
            else if (messageData.messageKey == MessageKey.SendBararge)
            {
                BarrageSendData.BarrageSendInfo temp = (BarrageSendData.BarrageSendInfo)messageData.messageContent;
                BarrageDisplayBase.BarrageDisplayInfo display = new BarrageDisplayBase.BarrageDisplayInfo();
                display.color = temp.sendColor;
                display.str = temp.sendInputString;
                // The user's own text skips the data list and goes straight to the display with
                // pool index 1.
                barrageDisplayBase.ShowSelfBarrage(display, 1);
                DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, "OnMessage() MessageKey.SendBararge FakeWriteBarrage()");
            }
        }

        private Vector3 GetLocation(string x, string y, string z)
        {
            double result = 0;
            double result1 = 0;
            double result2 = 0;
            // A string that fails to parse leaves its coordinate at 0, because TryParse sets the
            // out value to 0 on failure.
            if (Double.TryParse(x, out result))
            {
            }
            if (Double.TryParse(y, out result1))
            {
            }
            if (Double.TryParse(z, out result2))
            {
            }
            return new Vector3((float)result, (float)result1, (float)result2);
        }

        private bool IsLocateBarrage(string contentType)
        {
            // Items whose contentType equals "9" go to the location display instead of the main
            // one.
            return contentType.Equals("9");
        }

        Color ParseColor(string color)
        {
            // The input is lowercased first, so any casing of this one value is replaced by a
            // fixed colour; every other value is read as hex with a '#' prefix.
            if (color.ToLower().Equals("20fff3"))
            {
                return ColorUtil.ParseColor("#DAB071FF");
            }
            else
            {
                return ColorUtil.ParseColor("#" + color);
            }
        }

        private void AlterArea(Video2DScreenSizeData barrageSizeData)
        {
            // Skips a repeat of the size last applied. The field is updated before the view check,
            // so a size first seen before the view exists is also skipped later, unless DoStart
            // clears the field.
            if (video2DScreenSizeData==barrageSizeData)
            {
                return;
            }
            video2DScreenSizeData = barrageSizeData;
            DordatorLog.LogInfo(YKDebugLogPrefix.s_barrageModule, string.Format("AlterArea:width:{0}, height {1}",barrageSizeData.width,barrageSizeData.height));
            if (_widgetView == null)
            {
                return;
            }
            // The node gets the full width and 0.3864 of the screen height, and the pool gets 0.96
            // of the width while keeping its height. A 1000 x 600 screen gives a 1000 x 231.84
            // node and a pool 960 wide.
            _widgetView.BarrageNodeRectTransform.sizeDelta = new Vector2(barrageSizeData.width, barrageSizeData.height * 0.3864f);
            _widgetView.BarragePoolTransform.sizeDelta = new Vector2(barrageSizeData.width * 0.96f, _widgetView.BarragePoolTransform.rect.height);
            // top is taken as a world point and moved into ScaleNode space; the display sits 60
            // units below it, scaled by ScaleNode's y scale.
            Vector3 temp = _widgetView.ScaleNode.InverseTransformPoint(barrageSizeData.top);
            _widgetView.BarrageDisplay.localPosition = new Vector3(temp.x, temp.y - 60f * _widgetView.ScaleNode.localScale.y, _widgetView.BarrageDisplay.localPosition.z);
            barrageDisplayBase.AlterArea(barrageSizeData.width, barrageSizeData.height);
        }


        BarrageDisplayBase barrageDisplaylocatio;
        private void ShowlocationBarrage(string str, Color color, Vector3 dir)
        {
            // Created on first use and kept until OnKill; it shares the node rect with the marquee
            // display.
            if (barrageDisplaylocatio == null)
            {
                barrageDisplaylocatio = new BarrageDiplayLocation(_widgetView.LocationBarragePool, this._widgetView.BarrageNodeRectTransform);
            }
            BarrageDisplayBase.BarrageDisplayInfo itemTemp = new BarrageDisplayBase.BarrageDisplayInfo();
            itemTemp.color = color;
            itemTemp.str = str;
            itemTemp.dir = dir;
            barrageDisplaylocatio.ShowBarrage(itemTemp);
        }


        IEnumerator DoShowBarrage()
        {
            while (true) 
            {
                if (barrageItemDatasList != null)
                {
                    // When barrages are not running, this yields one frame and then still goes on
                    // to process the list.
                    if (!m_showingBarrage)
                    {
                        yield return null;
                    }
                    List<BarrageItemData> itemDatas = new List<BarrageItemData>();
                    // The pending list is copied and then cleared, so items added after this point
                    // fall into the next batch.
                    itemDatas.AddRange(this.barrageItemDatasList);

                    barrageItemDatasList.Clear();
                    if (itemDatas != null)
                    {
                        int normalCnt = 0;
                        for (int i = 0; i < itemDatas.Count; i++)
                            {
                            if (i < MAXBARRAGE_PERSECOND)
                            {
                                BarrageItemData itemData = itemDatas[i];
                                if (IsLocateBarrage(itemData.contentType))
                                {
                                    ShowlocationBarrage(itemData.content, ParseColor(itemData.color), GetLocation(itemData.vrx, itemData.vry, itemData.vrz));
                                }
                                else
                                {
                                    // Only the first two non-location items of a batch are shown
                                    // (normalCnt 0 and 1), while every location item among the
                                    // first six is shown. A batch of six normal items shows two.
                                    if (normalCnt++ <= 1)
                                    {
                                        BarrageDisplayBase.BarrageDisplayInfo display = new BarrageDisplayBase.BarrageDisplayInfo();
                                        display.color = ParseColor(itemData.color);
                                        display.str = itemData.content;
                                        barrageDisplayBase.ShowBarrage(display);
                                    }
                                }
                                // Each of the first six items takes two frames and each later item
                                // takes one, so a batch is spread across frames.
                                yield return null;
                            }
                            yield return null;
                        }
                    }
                    else
                    {
                        yield return null;
                    }
                }
                else
                {
                    yield return null;
                }
                yield return null;
            }
        }

        /// <summary>
        /// 获取指定时间的弹幕数据
        /// </summary>
        /// <param name="qpid"></param>
        /// <param name="playtime"></param>
        private void GetBarrageData(long qpid, int playtime)
        {
            VRServiceManager.GetDeCompressDanmuService().PrepareBarrageList(qpid, playtime, SetCallBack);
        }

        /// <summary>
        /// 弹幕设置回调
        /// </summary>
        /// <param name="playtime"></param>
        private void SetCallBack(long qpid, int playtime)
        {
            // The result is appended to the pending list that DoShowBarrage drains; a null result
            // adds nothing.
            List<BarrageItemData> tempbarrageItemDatasList = VRServiceManager.GetDeCompressDanmuService().GetBarrageItemDataList(playtime);
            if (tempbarrageItemDatasList != null)
            {
                barrageItemDatasList.AddRange(tempbarrageItemDatasList);
            }
        }

        /// <summary>
        /// 获取指定时间的弹幕数据
        /// </summary>
        /// <param name="playtime"></param>
        private void GetBarrageData(int playtime)
        {
            // Uses the video id from the current request data, so OnShow must have set _ReqParam.
            VRServiceManager.GetDeCompressDanmuService().PrepareBarrageList(_ReqParam.mQpId, playtime, SetCallBack);
        }
    }
}
