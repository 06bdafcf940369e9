/*
 * Holds the view-side parts of an interactive video's story line: component holders whose fields
 * reference the page widgets, a connector piece, and the node card. A node card is filled from one
 * story graph node. It picks its colours, state badge and connector from the node's type string,
 * then widens its collider to its laid-out width. Hover unfolds and folds the text and swaps BLOCK
 * and VIDEO to their focus styles. Selection reports statistics, then either returns from the
 * playing node or asks for confirmation before sending the back-to-past message to the video play
 * page. Connector pieces are shown and sized from the graph's line points.
 */
using static ValleTra.DordatorVideo;
using System.Collections;
using System.Collections.Generic;
using UIEffectTools_QY;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Holds only references: title, close button, content area, and the node and line templates.
    /// </summary>
    public class YKStoryLine1Behaviour : MonoBehaviour
    {
        public Text mTitle;
        public MenuButton mCloseBtn;
        public RectTransform mContent;
        public YKStoryLine2_Node mNodeItem;
        public YKStoryLine2_Line mLineItem;
    }
    public class YKStoryLine2_Line : MonoBehaviour
    {
        /// <summary>
        /// Two segment objects; the keys of the dictionary passed to RefreshLineByData index into
        /// this array, so only 0 and 1 fit.
        /// </summary>
        public GameObject[] mLine = new GameObject[2];

        public void RefreshLineByData(Dictionary<int, InteractiveStoryGraphLines> info)
        {
            // Both segments are hidden first, so a segment with no entry, or with too short a
            // span, stays hidden.
            foreach (var a in mLine)
            {
                a.SetActive(false);
            }
            foreach (var a in info)
            {
                // Only the first two points of each line are read: the segment is placed at the
                // first and its height is the distance to the second; for example (0,0) and (0,30)
                // give a segment at (0,0) that is 30 high.
                var pMask = new Vector2(a.Value.points[0].x, a.Value.points[0].y);
                var pEnd = new Vector2(a.Value.points[1].x, a.Value.points[1].y);
                // Spans of 0.01 or less count as empty and leave the segment hidden.
                if (Vector2.Distance(pMask, pEnd) > 0.01)
                {
                    mLine[a.Key].SetActive(true);
                    RectTransform line = mLine[a.Key].transform.GetComponent<RectTransform>();
                    line.anchoredPosition = pMask;
                    line.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Vector2.Distance(pMask, pEnd));
                }
            }
        }
    }
    public class YKStoryLine2_Node : MonoBehaviour
    {
        public Image mBgImage;
        public UIGradientAdvantance mBgAdvantance;
        public Image mLineImage;
        public UIGradientAdvantance mLineAdvantance;
        public OverFlowText mText;
        public MenuButton mMenuButton;
        public BoxCollider mBoxCollider;
        public LayoutElement mNodeElement;
        [Header("节点的线")]
        public Transform mLineNode;
        public GameObject mBlockLine;
        public GameObject mLockLine;
        public GameObject mLockIcon;
        public GameObject mPlayingLine;
        [Header("节点状态")]
        public GameObject mCardStateNode;
        [SerializeField]
        public GameObject mCardStateBlock;
        public GameObject mCardStateVideo;
        public GameObject mCardStatePlay;
        [Header("VIP")]
        public GameObject mVipIcon;
        /// <summary>
        /// Colours are HTML hex strings with alpha, parsed into Color when a state is applied.
        /// </summary>
        private const string TextSelected = "#449EF8FF";
        private const string TextNormal = "#FFFFFFCC";
        private const string TextDisable = "#53535EFF";
        private const string LineDisable = "#53535EFF";
        private const string LineNormal = "#FFFFFF80";
        private const string BGSelected = "#00000080";
        /// <summary>
        /// Node type strings from the graph data; the _FOCUS ones are display states used only on
        /// hover.
        /// </summary>
        public const string S_BLOCK = "BLOCK";
        public const string S_VIDEO = "VIDEO";
        public const string S_LOCK = "LOCK";
        public const string S_BLOCK_FOCUS = "BLOCK_FOCUS";
        public const string S_VIDEO_FOCUS = "VIDEO_FOCUS";
        public const string S_PLAYING = "PLAYING";

        /// <summary>
        /// Kept for OnSelect and SetOver, which read the node's type, description, ids and tvid.
        /// </summary>
        private InteractiveStoryGraphNodes mInfo;//节点信息

        /// <summary>
        /// Statistic fields filled in OnSelect and read again inside the confirm callback when it
        /// runs.
        /// </summary>
        private string toplayrpage = string.Empty;
        private string toplayrseat = string.Empty;
        private string toplayblock = string.Empty;
        public void RefreshNodeByData(InteractiveStoryGraphNodes info)
        {
            mInfo = info;
            mText.text = info.desc;
            // Bit 0 of mark shows the VIP icon: mark 3 shows it, and mark 2 hides it.
            mVipIcon.SetActive((info.mark & 1) != 0);
            RefreshByState(info.type);
            RefreshLineByState(info.type);
            // Layout is forced here so the rect width read next already reflects the new text; the
            // collider then spans the card's full width.
            GetComponent<ContentSizeFitter>().SetLayoutVertical();
            Vector3 size = mBoxCollider.size;
            size.x = transform.GetComponent<RectTransform>().rect.width;
            mBoxCollider.size = size;
            // Over and out share SetOver and pass true or false as its argument; selection passes
            // the button itself.
            mMenuButton.SetOnOver(true, SetOver);
            mMenuButton.SetOnOut(false, SetOver);
            mMenuButton.SetOnSelected(mMenuButton, OnSelect);
        }

        public void RefreshByState(string _state)
        {
            // Every effect and badge is switched off and the colours set to normal first, so each
            // case turns on only what it needs; an unknown type ends in this plain state.
            mLineAdvantance.enabled = false;
            mBgAdvantance.enabled = false;
            mBgImage.enabled = false;
            mCardStateNode.SetActive(false);
            mCardStateBlock.SetActive(false);
            mCardStateVideo.SetActive(false);
            mCardStatePlay.SetActive(false);
            Color textColor = Color.white;
            ColorUtility.TryParseHtmlString(TextNormal, out textColor);
            Color lineColor = Color.white;
            ColorUtility.TryParseHtmlString(LineNormal, out lineColor);
            switch (_state)
            {
                case S_BLOCK:
                    mCardStateNode.SetActive(true);
                    mCardStateBlock.SetActive(true);
                    break;
                case S_VIDEO:
                    mCardStateNode.SetActive(true);
                    mCardStateVideo.SetActive(true);
                    break;
                // The two focus states share one highlight, with gradients, background, and white
                // text and line, plus the badge of their base type.
                case S_BLOCK_FOCUS:
                case S_VIDEO_FOCUS:

                    switch (_state)
                    {
                        case S_BLOCK_FOCUS:
                            mCardStateBlock.SetActive(true);
                            break;
                        case S_VIDEO_FOCUS:
                            mCardStateVideo.SetActive(true);
                            break;
                    }
                    mCardStateNode.SetActive(true);
                    mBgImage.enabled = true;
                    mLineAdvantance.enabled = true;
                    mBgAdvantance.enabled = true;
                    lineColor = Color.white;
                    textColor = Color.white;
                    break;
                // PLAYING gets the dark background colour, the play badge and the selected text
                // colour; only the line gradient is on.
                case S_PLAYING:
                    mLineAdvantance.enabled = true;
                    mBgImage.enabled = true;
                    Color bgColor = Color.white;
                    ColorUtility.TryParseHtmlString(BGSelected, out bgColor);
                    mBgImage.color = bgColor;
                    mCardStateNode.SetActive(true);
                    mCardStatePlay.SetActive(true);
                    ColorUtility.TryParseHtmlString(TextSelected, out textColor);
                    lineColor = Color.white;
                    break;
                // LOCK shows no badge and dims both text and line.
                case S_LOCK:
                    ColorUtility.TryParseHtmlString(TextDisable, out textColor);
                    ColorUtility.TryParseHtmlString(LineDisable, out lineColor);
                    break;
            }
            // The colours are applied after the switch so every case goes through the same two
            // assignments.
            mLineImage.color = lineColor;
            mText.color = textColor;
        }

        public void RefreshLineByState(string _state)
        {
            // At most one connector style is visible: BLOCK and VIDEO share the block line, and
            // focus states show none.
            mBlockLine.SetActive(false);
            mLockLine.SetActive(false);
            mPlayingLine.SetActive(false);
            switch (_state)
            {
                case S_BLOCK:
                case S_VIDEO:
                    mBlockLine.SetActive(true);
                    break;
                case S_LOCK:
                    mLockLine.SetActive(true);
                    // A locked node loses its BoxCollider, so pointer events stop reaching it;
                    // OnSelect also returns early for LOCK.
                    GetComponent<BoxCollider>().enabled = false;
                    break;
                case S_PLAYING:
                    mPlayingLine.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// The lock icon turns by the same angle as the line node, so it follows the connector's
        /// direction.
        /// </summary>
        public void SetLineRotationZ(float z)
        {
            mLineNode.localEulerAngles = new Vector3(0, 0, z);
            mLockIcon.transform.localEulerAngles = new Vector3(0, 0, z);
        }

        private void OnSelect(object _obj)
        {
            if (string.Equals(mInfo.type, S_LOCK)) return;
            toplayblock = toplayrpage = toplayrseat = string.Empty;

            // These values are kept in fields so the confirm callback below sends the same rpage,
            // block and seat in its message.
            toplayrpage = "hd_gsx";
            toplayblock = "single_line";

            YKVideoPlayPageData playpageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            var inter = playpageData.GetStatisticInterface;
            if (inter != null)
            {
                // Seat names differ by type: BLOCK nodes get hd_gsx_jh_ plus the description, and
                // every other unlocked type gets hd_gsx_sp_ plus it.
                if (string.Equals(mInfo.type, S_BLOCK))
                {
                    toplayrseat = "hd_gsx_jh_" + mInfo.desc;
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_gsx",
                        "single_line",
                        toplayrseat,
                        inter.getAid(), mInfo.tvid.ToString(), inter.getSqpid(), inter.getIamvid(), inter.getHd_type());
                }
                else
                {
                    toplayrseat = "hd_gsx_sp_" + mInfo.desc;
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_gsx",
                        "single_line",
                        toplayrseat,
                        inter.getAid(), mInfo.tvid.ToString(), inter.getSqpid(), inter.getIamvid(), inter.getHd_type());
                }
            }

            // Selecting the node that is already playing just returns to the previous page,
            // without the alert.
            if (mCardStatePlay.activeSelf)
            {
                YKPageManager.GetInstance().SwitchToPreviousPage();
                return;
            }

            YKViewHelper.ShowCommonAlert(
            (obj) =>
            {
                // The alert passes its result as a boxed bool, and true is the confirm button.
                bool confirm = (bool)obj;
                if (confirm == true)
                {
                    // The message carries the node id, type and playBlockId, together with the
                    // statistic fields, to the play page's cached view.
                    var _msg = new IVG.QYIVGUIMessageDefine.StoryGraphNodeUIMsg();
                    _msg.rpage = toplayrpage;
                    _msg.rblock = toplayblock;
                    _msg.rseat = toplayrseat;
                    _msg.id = mInfo.id;
                    _msg.type = mInfo.type;
                    _msg.playBlockId = mInfo.playBlockId;
                    var msg = new UIMessageData(MessageKey.InteractiveBackToPast, _msg);
                    YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(msg);
                    //头次切换摘要页会生成播放页顶层页面，所以监听到播放器回去后再返回
                    YKRootReference.Ins.StartCoroutine(GoBackPage());
                    if (inter != null)
                    {
                        //回到过去 【确认】
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick("hd_gsx"
                            , "single_line"
                            , "hd_tc_yes"
                            , inter.getAid(), mInfo.tvid.ToString(), inter.getSqpid(), inter.getIamvid(),inter.getHd_type());
                    }

                }
                else
                {
                    // Cancel is only reported, and nothing else changes.
                    if (inter != null)
                    {
                        //回到过去 【取消】
                        YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR("hd_gsx"
                            , "single_line"
                            , "hd_tc_no"
                            , inter.getAid(), inter.getSqpid(), inter.getIamvid(), inter.getHd_type());
                    }
                }
            },
            "忘掉现在，回到过去？", "是", "否");

        }

        /// <summary>
        /// over is the boxed bool bound in RefreshNodeByData.
        /// </summary>
        private void SetOver(object over)
        {
            bool isOver = (bool)over;
            if (isOver)
            {
                // Hovering grows a folded text's element to 69 high; leaving sets the preferred
                // height back to 0, whether the text is folded or not.
                if (mText.IsFold)
                {
                    mNodeElement.preferredHeight = 69;
                }
            }
            else
            {
                mNodeElement.preferredHeight = 0;
            }
            // The playing node keeps its PLAYING look during hover.
            if (mCardStatePlay.activeSelf) return;

            if (isOver)
            {
                // Only BLOCK and VIDEO have focus styles; other types keep their look on hover,
                // and leaving restores the node's own type.
                if (mInfo.type.Equals(S_BLOCK))
                {
                    RefreshByState(S_BLOCK_FOCUS);
                }
                if (mInfo.type.Equals(S_VIDEO))
                {
                    RefreshByState(S_VIDEO_FOCUS);
                }
            }
            else
            {
                RefreshByState(mInfo.type);
            }
        }
        IEnumerator GoBackPage()
        {
            // Waits one frame for the page switch to settle, then leaves only if the story line
            // page is still the current one.
            yield return null;
            if (YKPageManager.GetInstance().GetCurrentPageType() == YKPageType.StoryLine2Page)
            {
                YKPageManager.GetInstance().SwitchToPreviousPage();
            }
        }
    }
    /// <summary>
    /// References for the second story line page: scroll view and its control, content and
    /// viewport, node and line templates, and a no-network panel with its button.
    /// </summary>
    public class YKStoryLine2Behaviour : MonoBehaviour
    {
        public Text mTitle;
        public MenuButton mCloseBtn;
        public GameObject mScrollView;
        public YKControl_ScrollView m_Control_ScrollView;
        public RectTransform mContent;
        public RectTransform mViewport;
        public YKStoryLine2_Node mNodeItem;
        public YKStoryLine2_Line mLineItem;
        public GameObject m_noNet;
        public MenuButton mNetBtn;
    }
}
