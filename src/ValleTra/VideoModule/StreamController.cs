/*
 * Drives the stream-quality menu of a video console. A button shows the current stream's label,
 * and a pool of YKStreamItem rows under a root lets the user pick another stream from an
 * IStreamSource. BindUI, BindStreamRoot and BindSource must all run before Refresh. Refresh reads
 * the source, grows the row pool by cloning the first row, fills and colours each row, marks the
 * selected one, sizes the focus collider and sets the button text. Clicks go back to the source
 * through TrySelectVideoBitStream, sometimes after a VIP payment flow, and a download-completed
 * message re-marks the row whose definition matches an offline copy.
 */
namespace ValleTra.VideoModule
{
    using brariVio;
    using ValleTra.YKUI;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class StreamController : IFunctionController
    {
        private IStreamSource mSource;
        private YK_BtnConsoleWidget mBtn;
        private YK_FocusWidget mFocusCollider;
        private GameObject mFocusObject;
        private GameObject mStreamRoot;
        /// <summary>
        /// Set only by SetConsoleBitStreamBtn and cleared at the start of each refresh; while it is
        /// null, the hover and move-out handlers leave the label's alpha alone.
        /// </summary>
        private VideoStreamData mCurStreamData;
        /// <summary>
        /// A value of -1 means no selection. It is read from the source on each refresh and
        /// compared with each row's ItemIndex in the click and hover handlers.
        /// </summary>
        private int mCurStreamIndex = -1;
        /// <summary>
        /// Row pool seeded in BindStreamRoot and only ever grown in RefreshStreamItem; the row at
        /// list index j is given stream j through PutToUse, so list order must match stream order.
        /// </summary>
        private List<YKStreamItem> mCurrentItems = new List<YKStreamItem>();

        public void BindSource(IFunctionSource source)
        {
            // The cast yields null when the source is not an IStreamSource, and RefreshStreamItem
            // then treats that as having no source.
            this.mSource = source as IStreamSource;
            // After each completed download task, RefreshStreamDownloadState re-checks which row
            // should show the download marker.
            VRServiceManager.GetMessageService().RegisterMessageReceiver("OnDownloadTaskCompleted", new MessageService.MessageReceiver(this.RefreshStreamDownloadState));
        }

        public void ShutDown()
        {
            // Paired with the registration in BindSource. With mSource null afterwards, a later
            // Refresh only resets the rows.
            VRServiceManager.GetMessageService().UnregisterMessageReceiver("OnDownloadTaskCompleted", new MessageService.MessageReceiver(this.RefreshStreamDownloadState));
            this.mSource = null;
        }

        public void EnableButton(bool enable)
        {
            this.mBtn.EnableBtn(enable);
            // Color is a struct, so it is copied out, changed and written back. A disabled button
            // dims its label to alpha 0.2, and an enabled one gets full alpha.
            Color color = this.mBtn.m_btnText.color;
            color.a = enable ? 1f : 0.2f;
            this.mBtn.m_btnText.color = color;
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget)
        {
            this.mBtn = uiWidget as YK_BtnConsoleWidget;
            this.mBtn.InitWidget(0f, 0f, true);
            this.mBtn.onBtnClick = new YKButtonEvent(this.OnBtnClick);
            this.mBtn.onBtnHover = new YKButtonEvent(this.OnBtnHover);
            this.mBtn.onBtnMoveOut = new YKButtonEvent(this.OnBtnMoveOut);
        }

        public void BindUI(YK_BaseConsoleWidget uiWidget, GameObject focusObject, YK_FocusWidget focusCollider)
        {
            this.BindUI(uiWidget);
            this.mFocusCollider = focusCollider;
            this.mFocusCollider.InitWidget(0f, 0f, false);
            this.mFocusCollider.SetCallBack(new OnInputCallBack(this.OnSubPanelHoverOn), new OnInputCallBack(this.OnSubPanelMoveOut));
            this.mFocusObject = focusObject;
            // The sub-panel starts hidden; hovering the button or the panel collider shows it.
            this.mFocusObject.SetActive(false);
        }

        public void BindStreamRoot(GameObject root)
        {
            this.mStreamRoot = root;
            // Passing true also collects inactive rows, so hidden template rows join the pool too.
            YKStreamItem[] componentsInChildren = root.GetComponentsInChildren<YKStreamItem>(true);
            DordatorLog.LogDebug("UNITY", $"StreamController BindStreamRoot pre stream item count={componentsInChildren.Length}");
            this.mCurrentItems.AddRange(componentsInChildren);
            foreach (YKStreamItem item in this.mCurrentItems)
            {
                item.InitWidget(0f, 0f, true);
                item.onBtnClick = new YKButtonEvent(this.OnClickItem);
                item.onBtnHover = new YKButtonEvent(this.OnHoverItem);
                item.onBtnMoveOut = new YKButtonEvent(this.OnMoveOutItem);
                // Each row is reset so none shows content until Refresh fills it.
                item.ResetStreamItem();
            }
        }

        public void Refresh()
        {
            this.RefreshStreamItem();
            // The layout is rebuilt right away so the root's positions match the rows that were
            // just filled or reset in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.mStreamRoot.GetComponent<RectTransform>());
        }

        private void RefreshStreamItem()
        {
            bool selectionFound = false;
            this.mCurStreamData = null;
            // With no source, every row is reset and the method returns early; the collider, the
            // button text and mCurStreamIndex are left as they were.
            if (this.mSource == null)
            {
                foreach (YKStreamItem item in this.mCurrentItems)
                {
                    item.ResetStreamItem();
                }
                return;
            }
            int streamCount = this.mSource.BitStreamCount();
            this.mCurStreamIndex = (this.mSource == null) ? -1 : this.mSource.GetSelectionBitStream();
            DordatorLog.LogInfo(YKDebugLogPrefix.s_refactorConsoleUI, $"RefreshStreamItem() refresh BitStreamIndex={this.mCurStreamIndex} source={this.mSource == null} streamCount={streamCount}");
            // The pool grows to streamCount by cloning row 0 under the root, so BindStreamRoot
            // must have supplied at least one row; it never shrinks. Example: 3 rows and 5 streams
            // clone rows for indices 3 and 4.
            if (streamCount > this.mCurrentItems.Count)
            {
                for (int i = this.mCurrentItems.Count; i < streamCount; i++)
                {
                    DordatorLog.LogDebug(YKDebugLogPrefix.s_refactorConsoleUI, "Need Create New Stream UI Item");
                    GameObject target = Object.Instantiate<GameObject>(this.mCurrentItems[0].gameObject, this.mStreamRoot.transform);
                    YKStreamItem component = target.GetComponent<YKStreamItem>();
                    component.InitWidget(0f, 0f, true);
                    component.ResetStreamItem();
                    component.onBtnClick = new YKButtonEvent(this.OnClickItem);
                    component.onBtnHover = new YKButtonEvent(this.OnHoverItem);
                    component.onBtnMoveOut = new YKButtonEvent(this.OnMoveOutItem);
                    this.mCurrentItems.Add(component);
                }
            }
            // Counts only rows given a non-empty name; it sets the collider height below.
            int shownCount = 0;
            for (int j = 0; j < this.mCurrentItems.Count; j++)
            {
                // Every pooled item is asked for content, even past the stream count, and the j <
                // streamCount check makes those surplus ones reset.
                VideoStreamData bitStreamContent = this.mSource.GetBitStreamContent(j) as VideoStreamData;
                if ((j < streamCount) && (bitStreamContent != null))
                {
                    string sName = bitStreamContent.mShowName;
                    // A stream with an empty show name leaves its row reset, yet it can still be
                    // marked selected below.
                    if (string.IsNullOrEmpty(sName))
                    {
                        this.mCurrentItems[j].ResetStreamItem();
                    }
                    else
                    {
                        this.mCurrentItems[j].PutToUse(bitStreamContent, sName, j);
                        shownCount++;
                    }
                    if (this.mCurStreamIndex == j)
                    {
                        selectionFound = true;
                        this.ChangeToSelected(this.mCurrentItems[j]);
                        this.SetConsoleBitStreamBtn(bitStreamContent);
                    }
                    else
                    {
                        this.ChangeToNormal(this.mCurrentItems[j]);
                    }
                }
                else
                {
                    this.mCurrentItems[j].ResetStreamItem();
                    this.ChangeToNormal(this.mCurrentItems[j]);
                }
            }
            // Runs after the rows are filled so the download marker lands on their current
            // contents.
            this.RefreshStreamDownloadState(null);
            // The collider is as wide as the root and row height × shownCount + 10 tall, with its
            // centre raised by half of that height minus 10. Example: 40-unit rows and 3 shown
            // give height 130 and centre y 60.
            Vector3 v = new Vector3(this.mStreamRoot.GetComponent<RectTransform>().rect.width, (this.mCurrentItems[0].GetComponent<RectTransform>().rect.height * shownCount) + 10f, 0.01f);
            Vector3 center = new Vector3(0f, (v.y - 10f) * 0.5f, 0.01f);
            this.mFocusCollider.SetBoxCollider(center, v);
            // When no row matched the selection, the button gets one fixed label if the source has
            // no streams, and another if it has streams but the index matched none.
            if (!selectionFound)
            {
                if (streamCount <= 0)
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorConsoleUI, "mSource.BitStreamCount() == 0", true);
                    this.SetConsoleBitStreamBtnForError("超清");
                }
                else
                {
                    DordatorLog.LogError(YKDebugLogPrefix.s_refactorConsoleUI, "mSource.BitStreamCount() > 0 , But cant find current stream", true);
                    this.SetConsoleBitStreamBtnForError("默认");
                }
            }
        }

        private void RefreshStreamDownloadState(object obj = null)
        {
            // Acts only when play-page data exists and an offline copy of the current album and
            // video is found. It then marks the first row whose mDefinition equals the task's
            // bitStream and stops.
            YKVideoPlayPageData data = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            if (data != null)
            {
                VideoDownloadService.VideoDownloadTaskInfo info = YKVideoPlayBoot.Ins.CheckIfHaveOffLine(data.CurPlayAlbumQpid, data.CurPlayVideoQpid);
                if (info != null)
                {
                    for (int i = 0; i < this.mCurrentItems.Count; i++)
                    {
                        VideoStreamData bitStreamContent = this.mSource.GetBitStreamContent(i) as VideoStreamData;
                        if ((bitStreamContent != null) && (bitStreamContent.mDefinition == info.bitStream))
                        {
                            this.mCurrentItems[i].DownloadConner.SetActiveBetter(true);
                            break;
                        }
                    }
                }
            }
        }

        private void SetConsoleBitStreamBtn(VideoStreamData data)
        {
            this.mCurStreamData = data;
            this.mBtn.m_btnText.text = data.mShowName;
            // Long stream names are shortened to fit the button; for example, both the 1080P and
            // 4K variants of that label become the same shorter one.
            if (this.mBtn.m_btnText.text.Equals("蓝光1080P-FPS"))
            {
                this.mBtn.m_btnText.text = "蓝光-FPS";
            }
            else if (this.mBtn.m_btnText.text.Equals("蓝光1080P") || this.mBtn.m_btnText.text.Equals("蓝光4K"))
            {
                this.mBtn.m_btnText.text = "蓝光";
            }
            // An empty show name is replaced by the fallback label.
            if (string.IsNullOrEmpty(data.mShowName))
            {
                this.SetConsoleBitStreamBtnForError("超清");
            }
            // The base colour is white with hex alpha 99 (153/255 ≈ 0.6), the same alpha that
            // move-out restores. VIP streams are recoloured, and EnableButton then sets the alpha
            // to 1 or 0.2.
            Color color = Color.white;
            ColorUtility.TryParseHtmlString("#FFFFFF99", out color);
            this.mBtn.m_btnText.color = color;
            if (data.mIsVip)
            {
                ViewUtil.SetVipStreamTextColor(data.mAppStreamCtrlType, this.mBtn.m_btnText);
            }
            this.EnableButton(this.mSource.IfEnableStreamSet());
        }

        private void SetConsoleBitStreamBtnForError(string sName)
        {
            this.mBtn.m_btnText.text = sName;
            DordatorLog.LogError(YKDebugLogPrefix.s_refactorConsoleUI, "SetConsoleBitStreamBtnForError", true);
        }

        /// <summary>
        /// Left empty: the menu opens on hover, not on click.
        /// </summary>
        private void OnBtnClick(YK_BtnConsoleWidget btn, object param)
        {
        }

        private void OnBtnHover(YK_BtnConsoleWidget btn, object param)
        {
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.stream);
            YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ShowConsoleStreamListBlock();
            // Hovering records statistics, opens the panel and raises a non-VIP label to full
            // alpha.
            this.mFocusObject.SetActive(true);
            if ((this.mCurStreamData != null) && !this.mCurStreamData.mIsVip)
            {
                Color color = this.mBtn.m_btnText.color;
                color.a = 1f;
                this.mBtn.m_btnText.color = color;
            }
        }

        private void OnBtnMoveOut(YK_BtnConsoleWidget btn, object param)
        {
            // The panel stays open when the pointer has moved onto the panel collider; a non-VIP
            // label drops back to alpha 0.6.
            if (!this.mFocusCollider.Focus)
            {
                this.mFocusObject.SetActive(false);
            }
            if ((this.mCurStreamData != null) && !this.mCurStreamData.mIsVip)
            {
                Color color = this.mBtn.m_btnText.color;
                color.a = 0.6f;
                this.mBtn.m_btnText.color = color;
            }
        }

        private void OnSubPanelHoverOn(object obj)
        {
            this.mFocusObject.SetActive(true);
        }

        private void OnSubPanelMoveOut(object obj)
        {
            // Mirrors OnBtnMoveOut: the panel closes only if the pointer has not returned to the
            // button.
            if (!this.mBtn.Focus)
            {
                this.mFocusObject.SetActive(false);
            }
        }

        private void OnClickItem(YK_BtnConsoleWidget widget, object obj)
        {
            YKStreamItem item = widget as YKStreamItem;
            if ((item != null) && (this.mSource != null))
            {
                // Clicking the row that is already selected only logs a warning.
                if (item.ItemIndex != this.mCurStreamIndex)
                {
                    VideoStreamData bitStreamContent = this.mSource.GetBitStreamContent(item.ItemIndex) as VideoStreamData;
                    if (bitStreamContent.mIsVip)
                    {
                        // The stream is selected at once for a logged-in VIP, or for a logged-in
                        // non-VIP when the video has authentication and is not free. Otherwise the
                        // payment flow runs, and the selection happens only on VIP_PAID;
                        // VIP_CANCEL and other steps do nothing.
                        if ((ViewUtil.IsVip && ViewUtil.IsLogin) || (((!ViewUtil.IsVip && ViewUtil.IsLogin) && this.mSource.HasVideoAuthen()) && !this.mSource.IsFreeVideo()))
                        {
                            this.mSource.TrySelectVideoBitStream(item.ItemIndex, true, false);
                        }
                        else
                        {
                            this.mSource.DoVideoModuleAuthByType(delegate (ECashierStep bt) {
                                if (bt != ECashierStep.VIP_CANCEL)
                                {
                                    if (bt == ECashierStep.VIP_PAID)
                                    {
                                        this.mSource.TrySelectVideoBitStream(item.ItemIndex, false, true);
                                    }
                                }
                            }, AuthenButtonsType.ConsoleBitStreamVip);
                        }
                    }
                    else
                    {
                        this.mSource.TrySelectVideoBitStream(item.ItemIndex, true, false);
                    }
                    // The statistic key comes from the row's label text and is sent as soon as the
                    // row is clicked, even while a payment step is pending. Two labels share the
                    // 1080P_FPS key, and labels not listed send nothing.
                    string str = string.Empty;
                    if (item.m_btnText.text.Equals("高清"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_HD;
                    }
                    else if (item.m_btnText.text.Equals("超清"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_SD;
                    }
                    else if (item.m_btnText.text.Equals("蓝光1080P-FPS"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_1080P_FPS;
                    }
                    else if (item.m_btnText.text.Equals("超清FPS"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_1080P_FPS;
                    }
                    else if (item.m_btnText.text.Equals("4K") || item.m_btnText.text.Equals("蓝光4K"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_4K;
                    }
                    else if (item.m_btnText.text.Equals("6K"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_6K;
                    }
                    else if (item.m_btnText.text.Equals("8K"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_8K;
                    }
                    else if (item.m_btnText.text.Equals("蓝光2K"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_2K;
                    }
                    else if (item.m_btnText.text.Equals("蓝光1080P"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_1080P;
                    }
                    else if (item.m_btnText.text.Equals("流畅"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_LD;
                    }
                    else if (item.m_btnText.text.Equals("急速"))
                    {
                        str = YKVideoPlayStatistic.ConsoleWidgetType.clarify_RD;
                    }
                    if (!string.IsNullOrEmpty(str))
                    {
                        YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsoleStreamControl(str);
                    }
                }
                else
                {
                    DordatorLog.LogWarning(YKDebugLogPrefix.s_refactorConsoleUI, "Same Stream Index");
                }
            }
        }

        private void OnHoverItem(YK_BtnConsoleWidget widget, object obj)
        {
            YKStreamItem item = widget as YKStreamItem;
            // With no selection (-1), hovering any row shows it as focused; the selected row keeps
            // its selected look on hover and move-out.
            if ((item.ItemIndex == this.mCurStreamIndex) && (this.mCurStreamIndex != -1))
            {
                this.ChangeToSelected(item);
            }
            else
            {
                this.ChangeToFocused(item);
            }
        }

        private void OnMoveOutItem(YK_BtnConsoleWidget widget, object obj)
        {
            YKStreamItem item = widget as YKStreamItem;
            if ((item.ItemIndex == this.mCurStreamIndex) && (this.mCurStreamIndex != -1))
            {
                this.ChangeToSelected(item);
            }
            else
            {
                this.ChangeToNormal(item);
            }
        }

        /// <summary>
        /// The three colour states share one helper, and a null item is ignored.
        /// </summary>
        private void ChangeToFocused(YKStreamItem item)
        {
            if (item != null)
            {
                YKCommonUISetting.SetConsoleDefinitionColorForNew(item, YKCommonUISetting.Status.Focused);
            }
        }

        private void ChangeToSelected(YKStreamItem item)
        {
            if (item != null)
            {
                YKCommonUISetting.SetConsoleDefinitionColorForNew(item, YKCommonUISetting.Status.Selected);
            }
        }

        private void ChangeToNormal(YKStreamItem item)
        {
            if (item != null)
            {
                YKCommonUISetting.SetConsoleDefinitionColorForNew(item, YKCommonUISetting.Status.Normal);
            }
        }
    }
}
