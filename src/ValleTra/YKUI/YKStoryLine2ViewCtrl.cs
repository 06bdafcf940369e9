/*
 * Shows the linear storyline graph for the interactive video being played. OnShow turns the view
 * to the rotation in the page info and calls PrepareData. PrepareData requests the storyline from
 * the interactive user service, sending a token and the viewport size. The callback goes on to
 * RefreshData only when its token matches the one sent. On success, RefreshData creates one node
 * per graph node, laid out left to right and alternating above and below the centre. It also
 * builds two polylines, activated and locked, for a single line item and reports show statistics
 * with the collected tvids. On failure it shows the no-network panel, whose button runs
 * PrepareData again. Closing the view, by button or joystick, reports a click statistic.
 */
using System.Collections.Generic;
using IVG;
using DORDATOR.Interactive;
using static ValleTra.DordatorVideo;
using UnityEngine;
using VRStandardAssets.Menu;


namespace ValleTra.YKUI
{
    public class YKStoryLine2ViewCtrl : YKBaseView
    {
        /// <summary>
        /// Points to prefab children and templates; OnCreate takes it from the view root.
        /// </summary>
        private YKStoryLine2Behaviour _storyLine2Behaviour;
        /// <summary>
        /// A comma-separated list of the positive tvids found during the latest refresh, sent with
        /// the show statistic.
        /// </summary>
        private string mQpIds;
        private readonly List<YKStoryLine2_Node> _nodeList = new List<YKStoryLine2_Node>();
        private readonly List<YKStoryLine2_Line> _lineList = new List<YKStoryLine2_Line>();

        public YKStoryLine2ViewCtrl()
        {
        }

        public override void OnCreate()
        {
            OnCreateWithUIAlign();
            // The prefab root must carry a YKStoryLine2Behaviour, otherwise every later access
            // fails.
            _storyLine2Behaviour = viewGameobject.GetComponent<YKStoryLine2Behaviour>();
            _storyLine2Behaviour.mCloseBtn.SetOnSelected(_storyLine2Behaviour.mCloseBtn, OnClickClose);
            _storyLine2Behaviour.mNetBtn.SetOnSelected(_storyLine2Behaviour.mCloseBtn, OnClickNet);
        }

        public override void OnShow(ViewData data)
        {
            // data.content must be a YKStoryLinePageInfo whose rotation orients the world-space
            // view.
            YKStoryLinePageInfo current = data.content as YKStoryLinePageInfo;
            if (viewTransform != null)
            {
                viewTransform.rotation = current.quaternion;
            }

            PrepareData();
        }

        void PrepareData()
        {
            ScriptManager.GetInstance().OpeningController.StartLoadingAnimation(false);

            // The token is captured in the callback so that a reply to an older request, for
            // example one sent before a retry, is ignored.
            uint token = ProxyServer.Inst.GetToken();
            // Sent as "width*height" in whole pixels of the viewport rect, for example "1280*720".
            string resolution = ((int)_storyLine2Behaviour.mViewport.rect.width + "*" + (int)_storyLine2Behaviour.mViewport.rect.height);
            YKVideoPlayPageData ykVideoPlayPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            var ivgMainVideoId = ykVideoPlayPageData.GetIVGMainVideoId;
            var ivgFileName = ykVideoPlayPageData.GetIVGFileName;
            var ivgProtocolVersion = ykVideoPlayPageData.GetIVGProtocolVersion;
            var fileVersion = ykVideoPlayPageData.GetIVGFileVersion;
            
            // The no-network panel is hidden while the request is pending.
            _storyLine2Behaviour.m_noNet.SetActive(false);

            VRServiceManager.GetLoginService().GetInteractiveUser().PrepareLinearStoryLine(token, ivgMainVideoId, ivgFileName, fileVersion, ivgProtocolVersion, resolution, delegate(uint tk, int ret, object param)
            {
                if (tk == token)
                {
                    RefreshData(ret, param);
                }
            });
        }

        private void RefreshData(int ret, object param)
        {       
            ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
            
            // Cleared first so ids from an earlier refresh do not pile up across retries.
            mQpIds = string.Empty;
            if (ret == 0)
            {
                _storyLine2Behaviour.mScrollView.SetActive(true);
                _storyLine2Behaviour.m_noNet.SetActive(false);
                InteractiveLinearStoryInfoProto infoProto = param as InteractiveLinearStoryInfoProto;
                if (infoProto != null && infoProto.graph != null)
                {
                    // Both polylines start as two points at x = 0, half the content height up; the
                    // loop below then fills in their x values.
                    float lineY = _storyLine2Behaviour.mContent.GetComponent<RectTransform>().rect.height * 0.5000f;
                    Dictionary<int,InteractiveStoryGraphLines> pointDic = new Dictionary<int, InteractiveStoryGraphLines>();
                    // Key 1 is the activated line and key 0 the locked line; RefreshLineByData
                    // receives both.
                    pointDic.Add(1, new InteractiveStoryGraphLines() { activated = 1, points = new List<InteractiveStoryGraphNodesPos>(new InteractiveStoryGraphNodesPos[2] { new InteractiveStoryGraphNodesPos() { x = 0f, y = lineY }, new InteractiveStoryGraphNodesPos() { x = 0f, y = lineY } }) });
                    pointDic.Add(0, new InteractiveStoryGraphLines() { activated = 0, points = new List<InteractiveStoryGraphNodesPos>(new InteractiveStoryGraphNodesPos[2] { new InteractiveStoryGraphNodesPos() { x = 0f, y = lineY }, new InteractiveStoryGraphNodesPos() { x = 0f, y = lineY } }) });

                    YKVideoPlayPageData ykVideoPlayPageData =
                        YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

                    // offSet is the horizontal gap between nodes and offset1 is the vertical
                    // distance from the centre, a quarter of the content height.
                    float offSet = 10.0f;
                    float offset1 = _storyLine2Behaviour.mContent.GetComponent<RectTransform>().rect.height * 0.25f;
                    float offsetX = 0f;
                    float recordX = 0f;
                    int recordId = 1;

                    _nodeList.Clear();

                    foreach (InteractiveStoryGraphNodes nodes in infoProto.graph.nodes)
                    {
                        YKStoryLine2_Node node =
                            Object.Instantiate(_storyLine2Behaviour.mNodeItem, _storyLine2Behaviour.mContent);
                        if (node != null)
                        {                       
                            // At this point offsetX is still the previous node's x. The locked
                            // line runs from there to this node's x, and the activated line ends
                            // at the previous node. With several LOCK nodes, the last one decides.
                            if (nodes.type.Equals("LOCK"))
                            {
                                pointDic[0].points[0].x = offsetX;
                                pointDic[0].points[1].x = offsetX + offSet + node.GetComponent<RectTransform>().rect.width / 2;
                                pointDic[1].points[1].x = offsetX;
                            }

                            // The proto node is relabelled before RefreshNodeByData, so the node
                            // for the current block is drawn as playing.
                            if (nodes.id.Equals(ykVideoPlayPageData.GetPlayBlockId))
                            {
                                nodes.type = "PLAYING";
                            }

                            _nodeList.Add(node);
                            
                            node.RefreshNodeByData(nodes);

                            node.gameObject.SetActive(true);

                            // Each node sits offSet plus half its width to the right of the one
                            // before. For 100-wide nodes, x runs 60, 120, 180 and so on. recordX
                            // is one further step past the last node and is used as the needed
                            // content width.
                            offsetX = offsetX  + offSet + node.GetComponent<RectTransform>().rect.width/2;
                            recordX = offsetX + offSet + node.GetComponent<RectTransform>().rect.width / 2 ;

                            // recordId starts at 1, so the first node goes up and the next down,
                            // alternately. Everything is then raised by 22. With a content height
                            // of 400, y runs 122, -78, 122.
                            var realOffset1 = ((recordId++ & 1) == 1) ? offset1 : -offset1;
                            realOffset1 += 22;
                            node.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(offsetX, realOffset1);

                            // recordId has already been incremented here, so nodes placed above
                            // get rotation 0 and nodes below get 180.
                            float rotationZ = (recordId & 1) == 1 ? 180 : 0;
                            node.SetLineRotationZ(rotationZ);

                            // Values near zero count as unset, so the activated line starts at the
                            // first node and keeps that position.
                            pointDic[1].points[0].x = (pointDic[1].points[0].x <= 0.000001f) ? offsetX : pointDic[1].points[0].x;
                            // Only positive tvids are collected, each followed by a comma; the
                            // trailing comma is removed before reporting.
                            if (nodes.tvid > 0)
                            {
                                mQpIds += nodes.tvid;
                                mQpIds += ',';
                            }
                            DordatorLog.LogDebug(YKDebugLogPrefix.s_storyline, string.Format("node id={0},type={1},mQpIds={2}", nodes.id, nodes.type, mQpIds));
                        }
                    }

                    // If no LOCK node set the end point, the activated line runs to the last node.
                    pointDic[1].points[1].x = (pointDic[1].points[1].x <= 0.000001f) ? offsetX : pointDic[1].points[1].x;
                    
                    // The content only grows, and only when the nodes reach past its current
                    // width.
                    if (recordX > _storyLine2Behaviour.mContent.rect.width)
                    {
                        _storyLine2Behaviour.mContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                            recordX);
                    }

                    // Runs after the resize so the scroll control picks up the new content width.
                    _storyLine2Behaviour.m_Control_ScrollView.RefreshInit();

                    _lineList.Clear();

                    // One line item draws both polylines; moving it to first sibling renders it
                    // behind the nodes.
                    YKStoryLine2_Line lineNode = Object.Instantiate(_storyLine2Behaviour.mLineItem, _storyLine2Behaviour.mContent);

                    if (lineNode != null)
                    {
                        _lineList.Add(lineNode);
                        lineNode.RefreshLineByData(pointDic); 
                        lineNode.gameObject.SetActive(true);
                        lineNode.transform.SetAsFirstSibling();
                    }
                }

                // Reported on every success, even when the graph is missing and mQpIds stays
                // empty.
                YKVideoPlayPageData YkDetailPageData =
                    YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;

                var statisticInf = YkDetailPageData.GetStatisticInterface;
                if (statisticInf != null)
                {
                    if (!string.IsNullOrEmpty(mQpIds))
                    {
                        // Drops the trailing comma, so "12,34," becomes "12,34".
                        mQpIds = mQpIds.Substring(0, mQpIds.Length-1);
                    }
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("hd_gsx", string.Empty);
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithIVG("single_line", statisticInf.getAid(), mQpIds, statisticInf.getSqpid(), statisticInf.getIamvid(), statisticInf.getHd_type());
                }
            }
            else
            {
                // On a non-zero result the graph is hidden and the no-network panel, with its
                // retry button, is shown.
                _storyLine2Behaviour.mScrollView.SetActive(false);
                _storyLine2Behaviour.m_noNet.SetActive(true);
            }
        }

        /// <summary>
        /// Retrying repeats the whole request with a new token.
        /// </summary>
        private void OnClickNet(object btn)
        {
            PrepareData();
        }

        /// <summary>
        /// Reports the close click, then goes back to the previous page.
        /// </summary>
        private void OnClickClose(object btn)
        {
            YKVideoPlayPageData YkDetailPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
            var statisticInf = YkDetailPageData.GetStatisticInterface;
            if (statisticInf != null)
            {
                YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR("hd_gsx", "single_line", "hd_gb", statisticInf.getAid(), statisticInf.getSqpid(), statisticInf.getIamvid(), statisticInf.getHd_type());
            }
            SwitchToPreviousPage();
        }

        /// <summary>
        /// Only the joystick path reports here, with its own action name, because the close button
        /// reports in OnClickClose; going back is always allowed.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            if (usedJoystick)
            {
                YKVideoPlayPageData YkDetailPageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
                var statisticInf = YkDetailPageData.GetStatisticInterface;
                if (statisticInf != null)
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR("hd_gsx", "single_line", "control_hd_gb", statisticInf.getAid(), statisticInf.getSqpid(), statisticInf.getIamvid(), statisticInf.getHd_type());
                }
            }
            return true;
        }

        /// <summary>
        /// The bundle and asset names the base class requires for loading this view's prefab.
        /// </summary>
        public override string  AbName
        {
            get { return "yk_InteractiveVideo"; }
        }

        public override string AssetName
        {
            get { return "InteractiveVideoStoryline2"; }
        }
    }
}
