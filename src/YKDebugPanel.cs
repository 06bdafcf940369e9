/*
 * A debug panel that shows the server URL, statistics mode, build flag and UUID. It switches
 * backend servers and cycles the stored statistics mode, and it cycles through and plays video ids
 * listed in the debug config. It also toggles a video info panel and shows one button per debug
 * video item. Awake wires every button's click to OnClickButton, which dispatches by comparing the
 * button reference, and most buttons also get hover colouring. OnEnable and OnDisable subscribe to
 * and unsubscribe from video info updates and item-list refreshes. Item buttons send their index
 * through OnDebugSwitchToNextVideo, and Reload sends onDebugReloadVideoData. YKDebugVideoModule
 * handles both events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using System;
using UnityEngine.VR;
using System.Text;
using ValleTra;
using ValleTra.Debuger;
using ValleTra.YKUI;

public class YKDebugPanel : MonoBehaviour
{
    public Text mTextDebugInfo;
    public Text mTextBuildFlag;
    public Text mTextStatistic;
    public Text mTextStatisticTips;
    public MenuButton mServerOnLine;
    public MenuButton mServerQA1;
    public MenuButton mServerStatistic;
    public MenuButton mFitSize;
    public MenuButton mReload;

    public MenuButton mSwitchQPID;
    public MenuButton mPlayQPID;
    public Text mSelectQPID;
    /// <summary>
    /// Set true only once the config is initialised and has the debug_play_qpids key. Until then
    /// InitQpId retries on every QPID button click.
    /// </summary>
    private bool mInitQPIDs = false;
    /// <summary>
    /// -1 means nothing is selected yet. The first Switch press moves it to 0.
    /// </summary>
    private int mCurQpIndex = -1;
    private bool mToggleShowVideoInfo;
    public MenuButton mShowVideoInfo;
    public GameObject mVideoInfoPanel;
    public Text mVideoInfoText;
    public Text mToggleShowBtnText;
    public Transform mVideoItemRoot;
    /// <summary>
    /// Unparseable config entries are kept as 0. For example "123|abc|456" gives [123, 0, 456].
    /// </summary>
    private List<long> mQpIdList = new List<long>();

    void OnEnable()
    {
        EventMgr.OnYKDebugVideoInforChange += RefreshCurrentVideoInfor;
        // Paired with the unsubscribes in OnDisable, so a disabled panel receives no updates.
        EventMgr.onDebubgRefreshVideoItemUI += onRefreshDebugVideoItemData;
    }
    void OnDisable() 
    {
        EventMgr.OnYKDebugVideoInforChange -= RefreshCurrentVideoInfor;
        EventMgr.onDebubgRefreshVideoItemUI -= this.onRefreshDebugVideoItemData;
    }

    void InitQpId()
    {
        if (mInitQPIDs == false)
        {
            mCurQpIndex = -1;
            if (YKDebugerConfig.GetInstance().HasInit() && YKDebugerConfig.GetInstance().GetDebugKey("debug_play_qpids"))
            {
                string valueStr = YKDebugerConfig.GetInstance().GetDebugValue("debug_play_qpids");
                // Splits on '|' and drops empty pieces. For example "1||2|" gives ["1", "2"].
                string[] values = valueStr.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (values.Length > 0)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        string value = values[i];
                        long qpid = 0;
                        // The parse result is not checked. A failed parse leaves qpid at 0, and
                        // that 0 is still added.
                        bool success = long.TryParse(value, out qpid);
                        mQpIdList.Add(qpid);
                    }
                }
                else
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_debugTools, "Has No DEBUG_PLAY_QPIDS List");
                }
                mInitQPIDs = true;
            }
        }
    }

    void Awake()
    {

        // Each button passes itself as the callback parameter, so the handlers can tell buttons
        // apart by reference.
        mServerOnLine.SetOnSelected(mServerOnLine, OnClickButton);
        mServerQA1.SetOnSelected(mServerQA1, OnClickButton);
        mServerStatistic.SetOnSelected(mServerStatistic, OnClickButton);
        mFitSize.SetOnSelected(mFitSize, OnClickButton);

        mServerOnLine.SetOnOver(mServerOnLine, OnHover);
        mServerQA1.SetOnOver(mServerQA1,OnHover);
        mServerStatistic.SetOnOver(mServerStatistic, OnHover);

        mServerOnLine.SetOnOut(mServerOnLine, OnHoverOut);
        mServerQA1.SetOnOut(mServerQA1, OnHoverOut);
        mServerStatistic.SetOnOut(mServerStatistic, OnHoverOut);

        mSwitchQPID.SetOnOut(mSwitchQPID, OnHoverOut);
        mPlayQPID.SetOnOut(mPlayQPID, OnHoverOut);

        mSwitchQPID.SetOnOver(mSwitchQPID, OnHover);
        mPlayQPID.SetOnOver(mPlayQPID, OnHover);

        mPlayQPID.SetOnSelected(mPlayQPID, OnClickButton);
        mSwitchQPID.SetOnSelected(mSwitchQPID, OnClickButton);

        mShowVideoInfo.SetOnSelected(mShowVideoInfo, OnClickButton);
        mShowVideoInfo.SetOnOver(mShowVideoInfo,OnHover);
        mShowVideoInfo.SetOnOut(mShowVideoInfo, OnHoverOut);

        mReload.SetOnSelected(mReload, OnClickButton);
        mReload.SetOnOver(mReload, OnHover);
        mReload.SetOnOut(mReload, OnHoverOut);

        RefreshSelectQPIDText();
    }

    /// <summary>
    /// A coroutine Start, so the panel texts are filled after Awake has already set the QPID hint
    /// text.
    /// </summary>
    IEnumerator Start()
    {
        yield return 3f;
        RefreshDebugPanel();
        mToggleShowBtnText.text = "显示Video信息";
    }

    void RefreshDebugPanel()
    {
        string url = DomainUtils.VrServerUrl;
        string type = string.Empty;
        // The QA tools mode is checked before the debug mode, so it wins if both report true.
        if (BackDoorUtil.IsPingbackQATools())
        {
            type = "QA工具统计";
        }
        else if (BackDoorUtil.IsPingbackDebug())
        {
            type = "测试统计";
        }
        else
        {
            type = "正式统计";
        }
        mTextBuildFlag.text = galriLia.UtilityTools.GetQAFlag();

        string uuid = VrApi.GetVrApi().Uuid;
        StringBuilder sb = new StringBuilder();
        // The info text has three lines: server address, statistics type and UUID.
        sb.AppendFormat(" 服务器地址：{0} \n 统计类型：{1} \n UUID={2}", url, type,uuid);

        mTextDebugInfo.text = sb.ToString();
        RefreshStatistic();
    }

    void OnClickButton(object param)
    {
        MenuButton button = param as MenuButton;
        if (button != null)
        {
            if (button == mServerOnLine)
            {
                // The mServerOnLine button passes 0 and mServerQA1 passes 1 to
                // BackDoorUtil.SwitchServer.
                SwitchBackend(0);
            }
            else if (button == mServerQA1)
            {
                SwitchBackend(1);
            }
            else if (button == mServerStatistic)
            {
                SwitchStatistic();
            }
            else if (button == mFitSize)
            {
            }else if (button == mSwitchQPID)
            {
                // The id list is loaded lazily on the first click of either QPID button.
                InitQpId();
                // change focus.
                RefreshCurSelectQPID();
            }
            else if (button == mPlayQPID)
            {
                InitQpId();
                // Because mCurQpIndex stays -1 until Switch is pressed, Play does nothing before
                // an id has been selected.
                if (mCurQpIndex >= 0 && mCurQpIndex < mQpIdList.Count && mQpIdList.Count > 0)
                {
                    DordatorLog.LogInfo(YKDebugLogPrefix.s_debugTools, "Debug Try Play QPID=" + mQpIdList[mCurQpIndex]);
                    long qpid = mQpIdList[mCurQpIndex];
                    
                    // Builds a playable object from the id. A null result skips playback.
                    SquareInterface tv = YKDebugDataDefine.ModifyInterface(qpid);
                    if (tv != null)
                    {
                        ValleTra.VideoModule.YKVideoPlayBoot.Ins.TryPlayVideo(tv, 0L, string.Empty, ValleTra.VideoModule.VideoWhereSourceType.UnKnown, ValleTra.VideoModule.AutoPlayType.None);
                    }
                }
            }else if(button == mShowVideoInfo)
            {
                // The flag starts false, so the first press shows the panel.
                mToggleShowVideoInfo = !mToggleShowVideoInfo;
                mVideoInfoPanel.SetActive(mToggleShowVideoInfo);
                if (mToggleShowVideoInfo)
                {
                    mToggleShowBtnText.text = "隐藏VideoInfo";
                }
                else
                {
                    mToggleShowBtnText.text = "显示VideoInfo";
                }
            }else if(button == mReload)
            {
                // trigger reload
                EventMgr.TriggerEvent(EventMgr.onDebugReloadVideoData);
            }
        }
    }

    void RefreshCurSelectQPID()
    {
        // Wraps around: with 3 ids, 2 becomes 3 and resets to 0. With an empty list, -1 becomes 0
        // and the text shows the not-configured message instead of indexing.
        mCurQpIndex++;
        if (mCurQpIndex >= mQpIdList.Count)
        {
            mCurQpIndex = 0;
        }
        mSelectQPID.text = "qpId=" + (mQpIdList.Count > 0 ? mQpIdList[mCurQpIndex].ToString() : "未配置qpids");
    }

    void RefreshSelectQPIDText()
    {
        mSelectQPID.text = "点击切换奇谱Id";
    }

    void SwitchStatistic()
    {
        // Reads the stored mode, with 1 as the default, and cycles it through 1 to 6. For example
        // 3 becomes 4, and 6 goes back to 1.
        int type = PlayerPrefs.GetInt("pref_backdoor_pingback", 1);
        if(type == 6)
        {
            type = 1;
        }
        else
        {
            type++;
        }
        BackDoorUtil.SetPingbackMode((BackDoorUtil.PingBackType)type);
        // Redraws the whole panel so that both the type label and the statistics address match the
        // new mode.
        RefreshDebugPanel();
    }

    void RefreshStatistic()
    {
        mTextStatistic.text = BackDoorUtil.GetPingBackTips();
        mTextStatisticTips.text = string.Format("当前统计地址 : {0}", GetBaseUrl());
    }

    string GetBaseUrl()
    {
        // Outside release mode the pingback mode chooses the address. A release build always uses
        // the release address.
        if (!DORDATORReleaseMode.Ins.IsRelease)
        {
            if (BackDoorUtil.IsPingbackQATools())
            {
                return StatisticWorker.DEBUG_QA_MOJING_ADDRESS;
            }
            else if (BackDoorUtil.IsPingbackDebug())
            {
                return StatisticWorker.DEBUG_MOJING_ADDRESS;
            }
            else
            {
                return StatisticWorker.RELEASE_MOJING_ADDRESS;
            }
        }
        else
        {
            return StatisticWorker.RELEASE_MOJING_ADDRESS;
        }
    }

    void SwitchBackend(uint btest)
    {
        BackDoorUtil.SwitchServer(btest);
    }

    void OnHover(object param)
    {
        MenuButton button = param as MenuButton;
        if (button != null)
        {
            // Assumes an Image on the button. Hover turns it red and hover-out turns it white.
            Image image = button.GetComponent<Image>();
            image.color = Color.red;
        }
    }

    void OnHoverOut(object param)
    {
        MenuButton button = param as MenuButton;
        if (button != null)
        {
            Image image = button.GetComponent<Image>();
            image.color = Color.white;
        }
    }

    void RefreshCurrentVideoInfor(DORDATORDebugVideoInfor info)
    {
        if(info == null)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("[videoinfo]\ntvId:{0}", info.tvid); sb.AppendLine();
        sb.AppendFormat("interactmode:{0}", info.interactmode);
        // xvalue is appended right after the mode, with no separator, and only when the mode is
        // not None.
        if (info.interactmode != IVG.Protocol.IXVAFENInteractMode.None)
        {
            sb.Append(info.xvalue);
        }
        sb.AppendLine();
        mVideoInfoText.text = sb.ToString();
    }

    void OnSelectVideoItem(object target)
    {
        // target is the boxed int index that onRefreshDebugVideoItemData passes to SetOnSelected.
        int to = (int)target;
        EventMgr.TriggerEvent<int>(EventMgr.OnDebugSwitchToNextVideo, to);
    }

    void onRefreshDebugVideoItemData()
    {
        DebugVideoModuleData res = YKDebugVideoModule.Ins.Data;
        if(mVideoItemRoot != null)
        {
            int curChildCount = mVideoItemRoot.childCount;
            // Hides every existing row first, so rows beyond the new item count stay hidden.
            for(int i = 0; i < curChildCount; i++)
            {
                mVideoItemRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (res != null)
        {
            int count = res.mItems.Count;
            int curCreateCount = mVideoItemRoot.childCount;
            // Extra rows are cloned from the first child, which acts as the template, so the root
            // needs at least one child. For example, 5 items and 2 children give 3 clones.
            int toCreate = count - curCreateCount;
            Debug.Log("YKDebugVideoModule:" + toCreate + " " + count + " " + curCreateCount);
            if (toCreate > 0)
            {
                // get first child.
                GameObject first = mVideoItemRoot.GetChild(0).gameObject;
                
                for (int i = 0; i < toCreate; i ++ )
                {
                    GameObject duplicate = GameObject.Instantiate(first);
                    // After reparenting, the template's local scale, local position and rotation
                    // are copied onto the clone.
                    duplicate.transform.SetParent(mVideoItemRoot);
                    duplicate.transform.localScale = first.transform.localScale;
                    duplicate.transform.localPosition = first.transform.localPosition;
                    duplicate.transform.rotation = first.transform.rotation;
                }
            }

            // set data.
            for (int i = 0; i < count; i ++)
            {
                VideoDebugItem data = res.mItems[i];
                GameObject child = mVideoItemRoot.GetChild(i).gameObject;
                child.SetActive(true);
                Text text = child.GetComponentInChildren<Text>();
                text.text = data.qpid.ToString();

                // The row is renamed to its index to match the value its button sends.
                child.name = i.ToString();

                MenuButton button = child.GetComponentInChildren<MenuButton>();
                // The index i becomes the click parameter, which OnSelectVideoItem unboxes.
                button.SetOnSelected(i, OnSelectVideoItem);
                button.SetOnOut(null, OnHoverOut);
                button.SetOnOver(null, OnHover);
            }
        }
    }
}
