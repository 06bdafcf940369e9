/*
 * Drives a light panel shown during video playback. Init takes the first record from ProxyServer,
 * loads its image into a RawImage, and sets the image alpha from the record's light flags and
 * timer. Update fades the image to the record's alpha once the timer reports true, and fires a
 * popblock statistic once per qualifying page after PopBlock arms it. Selecting the panel logs a
 * click, stops barrage sending if that view is shown, opens the cashier chosen by the record's
 * jump target, and tells the video page to open its view. Show hides the panel by layer, while
 * UnInit deactivates it and releases the texture.
 */
using System.Collections.Generic;

namespace ValleTra
{
    using ValleTra.YKUI;
    using static ValleTra.DordatorVideo;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using VRStandardAssets.Menu;

    public class MovieLightsManager : MonoBehaviour
    {
        //影效图容器
        public RawImage mLightPhoto;
        //影效图盒子
        public BoxCollider mLightBoxCollider;
        //影效图段落触发点
        public MenuButton mLightMenuButton;
        //影效模块物体
        public GameObject mGameObject;
        //影效片段标记标题数据信息
        protected HuDongYingXiaoWeiProto proto;

        //当前暂停状态
        private bool pause;
        //暂停时保存的透明度
        private float transparent = 1;

        //影效图颜色透明度
        public Color mLightPhotoColor;
        //影效贴图关闭标志 default open
        private bool show = true;
        //popBlock标志
        private bool popBlock;
        //行为打点
        private string block = string.Empty;
        private string rseat = string.Empty;
        private string rpage = string.Empty;
        //计时器
        TimeScript time1 = new TimeScript();
        #region   影效图
        public void Init(bool _pause)
        {
            // Needs a non-empty list whose first record has at least one image URL. Anything else
            // hides the panel through UnInit.
            if (ProxyServer.Inst.GetHuDongYingXiaoWeiYingYuanDengPai(out List<HuDongYingXiaoWeiProto> hyxwl) && hyxwl != null &&  hyxwl.Count > 0 && hyxwl[0].imgUrlList.Count > 0)
            {
                proto = hyxwl[0];

                // Arms the popblock statistic before showing, so Update reports the first
                // qualifying page.
                PopBlock();

                Dispaly(_pause);

                // Only the two cashier jump targets keep the collider enabled, so records with
                // other targets cannot be hit.
                switch (proto.jump)
                {
                    case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
                        mLightBoxCollider.enabled=true;
                        break;
                    case HuDongYingXiaoWeiProto.JumpTo.VrVip:
                        mLightBoxCollider.enabled = true;
                        break;          
                    default:
                        mLightBoxCollider.enabled = false;
                        break;
                }
                mLightMenuButton.SetOnSelected(null, new MenuButton.HandleCallBack(OnSelected));
                mLightMenuButton.SetOnOver(null, new MenuButton.HandleCallBack(OnOver));
                mLightMenuButton.SetOnOut(null, new MenuButton.HandleCallBack(OnOut));
            }
            else
            {
                DordatorLog.LogInfo("MovieLightsManager", "MovieLightsManager():failed");
                UnInit();
            }
        }

        /// <summary>
        /// Sets pause to false first so the Pause call below is not skipped by its same-state
        /// check. Alpha then follows the record: light off gives 0, light on gives 1, and a light
        /// that is not permanent also starts a countdown of proto.seconds. When starting paused,
        /// alpha is forced to 1 and 1 is saved for resume.
        /// </summary>
        protected virtual void Dispaly(bool _pause)
        {
            mGameObject.SetActive(true);
            pause = false;
            transparent = 1;
            time1.ResetCountTime();
            {
                // Only the first URL and first unique name are used. The texture arrives later
                // through the loader callback.
                InitUfoPhoto(proto.imgUrlList[0], proto.imgUniqueNameList[0]);
                if (proto.lightOnOff)
                {
                    if (proto.brightForever)
                    {
                        if (_pause)
                        {
                            Pause(_pause, 1);
                        }
                        else
                        {
                            InitUfoPhoto(1f);
                        }
                    }
                    else
                    {
                        time1.StartCountTime(proto.seconds, false);
                        if (_pause)
                        {
                            Pause(_pause, 1);
                        }
                        else
                        {
                            InitUfoPhoto(1f);
                        }
                    }
                }
                else
                {
                    InitUfoPhoto(0);
                }
            }
        }
        /// <summary>
        /// Changes the menu button only when it is not already in the requested state.
        /// </summary>
        public void Effective(bool effective)
        {
            if (effective)
            {
                if (!mLightMenuButton.Enabled)
                {
                    mLightMenuButton.Enabled = true;
                }
            }
            else
            {
                if (mLightMenuButton.Enabled)
                {
                    mLightMenuButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A same-state call returns at once. Pausing saves the current alpha (or the given value,
        /// since -1 means read the current one) and raises the image to full opacity; resuming
        /// restores the saved alpha. Example: at alpha 0.3, Pause(true) saves 0.3 and shows 1, and
        /// Pause(false) returns to 0.3.
        /// </summary>
        public void Pause(bool _pause,float _transparent =-1)
        {
            if (_pause == pause)
                return;
            time1.IsPause = _pause;
            if (_pause)
            {
                if (_transparent == -1)
                {
                    transparent = GetUfoPhoto();
                }
                else
                {
                    transparent = _transparent;
                }
                InitUfoPhoto(1);
            }
            else
            {
                InitUfoPhoto(transparent);
            }
            pause = _pause;
        }

        /// <summary>
        /// True only while the object is active and not hidden by Show(false).
        /// </summary>
        public bool MovieLights => UfoActive && show;
        /// <summary>
        /// Hides by moving the hierarchy to another layer rather than deactivating it, so UfoActive
        /// stays true while hidden. Showing again clears rpage and re-arms PopBlock, so the
        /// statistic can fire again even on the same page.
        /// </summary>
        public void Show(bool _show)
        {
            if (null == mGameObject || _show == show)
                return;
            if (_show)
            {
                rpage = string.Empty;
                YKViewHelper.SetLayerRecursively(mGameObject, "Default");
                PopBlock();
            }
            else
            {
                YKViewHelper.SetLayerRecursively(mGameObject, "UnVisibleLayer");               
            }
            show = _show;                     
        }

        public void UnInit()
        {
            UnDipaly();
        }
        /// <summary>
        /// Does nothing when the object is already inactive. Otherwise it clears rpage, resets the
        /// timer, deactivates the object and drops the texture reference.
        /// </summary>
        protected virtual void UnDipaly()
        {
            if (UfoActive == true)
            {
                DordatorLog.LogInfo("UfoManager", "UnDipaly");
                rpage = string.Empty;
                time1.ResetCountTime();
                mGameObject.SetActive(false);
                ReleaseTextures();
            }
        }

        public bool UfoActive => this.mGameObject.activeSelf;
        private void ReleaseTextures()
        {
            // The reference is released by the texture's name, matching the Ref taken when the
            // image loaded.
            if (this.mLightPhoto.texture != null)
            {
                ImageMgrMono.Inst.UnRef(this.mLightPhoto.texture.name);
            }
        }
        private void InitUfoPhoto(string url, string imgUniqueName)
        {
            ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), imgUniqueName, url, (token, imageRef, flag, obj) =>
            {
                if (mLightPhoto == null)
                    return;
                // A result that is still loading, has no flag, or lacks an image reference counts
                // as failure and hides the whole panel.
                if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null)
                {
                    UnInit();
                    return;
                }
                var texture = imageRef.Ref();
                if (texture != null)
                {
                    mLightPhoto.texture = texture;
                }
            }, null);
        }

        private void InitUfoPhoto(float transparent)
        {
            if (null == mLightPhoto)
                return;
            // Keeps the current RGB and replaces only alpha. mLightPhotoColor mirrors the last
            // color applied.
            mLightPhotoColor = new Color(mLightPhoto.color.r, mLightPhoto.color.g, mLightPhoto.color.b, transparent);
            mLightPhoto.color = mLightPhotoColor;
        }
        private float GetUfoPhoto()
        {
            // Returns 0 when the image is missing, so pausing would then save 0 as the alpha to
            // restore.
            if (null == mLightPhoto)
                return 0;
            return mLightPhoto.color.a;
        }
        #endregion

        /// <summary>
        /// 行为打点
        /// </summary>
        private void OnSelected(System.Object obj)
        {
            if (proto != null)
            {
                // block and rseat are filled only by TriggerPopBlock, so a click before any
                // popblock has fired is not logged.
                if (!string.IsNullOrEmpty(block) && !string.IsNullOrEmpty(rseat))
                {
                    PopRseatClick(block, rseat);
                }

                 if (YKViewManager.GetInstance().GetYKView(YKViewType.BarrageSend).ViewStatus == ViewStatus.Show)
                 {
                     UIMessageData data = new UIMessageData(MessageKey.StopBararge);
                     YKPageManager.GetInstance().GetCurrentBasePage().SendMessageToCacheView(data);
                 }
                switch (proto.jump)
                {
                    case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
                        CashierAgent.instance.OpenDiamondCashier(CashierSMSPara.FC_Type.VIP_VIDEO_SCENE, new ObjectVoidCallBack(OnCashierClose), proto.fc);
                        break;
                    case HuDongYingXiaoWeiProto.JumpTo.VrVip:
                        CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_VIDEO_SCENE, new ObjectVoidCallBack(OnCashierClose), string.Empty,CashierAction.RenewVip, proto.fc);
                        break;                                         
                    default:
                        break;
                }              
                // Sent after the cashier switch whatever the jump target. OnCashierClose later
                // sends the matching close message.
                var page = YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage);
                page.SendMessageToCacheView(new UIMessageData(MessageKey.OpenYingXiao));
            }
        }

        private void OnOver(System.Object obj) { }
        private void OnOut(System.Object obj) { }

        private void OnCashierClose(System.Object obj)
        {
            var page = YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage);
            page.SendMessageToCacheView(new UIMessageData(MessageKey.CloseYingXiao));
        }

        private void PopRseatClick(string block, string rseat)
        {
            YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithCustomAndBSTP(block, rseat, YkStatisticConfig.custom, "56");
        }

        //设置popBlock标志和获取popBlock参数
        public void PopBlock()
        {
            popBlock = true;
        }
        //打点：popblock
        private void TriggerPopBlock()
        {
            if (proto == null)
            {
                return;
            }
            // Recording the current page stops Update from firing again on the same page. Clearing
            // popBlock stops further reports until PopBlock is called again.
            rpage = RPAGE.Current_RPAGE;
            popBlock = false;
            // block and rseat share one prefix built by StringUtil.JonitWithNull from the
            // interface, strategy and cover codes.
            string prefix = StringUtil.JonitWithNull(proto.interfaceCode, "_", proto.strategyCode, "_", proto.coverCode);
            block = StringUtil.JonitWithNull(prefix, "_block");
            rseat = StringUtil.JonitWithNull(prefix, "_rseat");
            YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlockWithCustomAndBSTP(block, YkStatisticConfig.custom, "56", "bt_Marketing_");
        }
        private void Update()
        {
            // The fade runs only while the panel is shown, but the popblock check below runs
            // regardless.
            if (show)
            {
                if (time1.CountTime(Time.deltaTime))
                {
                    //显示durationTime时间
                    if (proto == null)
                    {
                        return;
                    }
                    //结束
                    InitUfoPhoto(proto.alpha * 0.01f);
                }
            }
            // Fires when the flag is armed, the current page is in the list below, and that page
            // differs from the one last reported.
            if (popBlock && MovieLightPop(RPAGE.Current_RPAGE ))
            {
                if (!string.Equals(rpage, RPAGE.Current_RPAGE))
                {
                    TriggerPopBlock();
                }             
            }
        }
        /// <summary>
        /// 影效 放置popBlock 打点位置
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private bool MovieLightPop(string page)
        {
            //3D/360P切换放置绿灯popBlock打点，
            bool b = false;
            // Null or empty page names never qualify, and only the listed names do.
            if (string.IsNullOrEmpty(page))
            {
                return false;
            }
            switch (page)
            {
                case "login_pg":
                case "2D_3D_barrage":
                case "sport_barrage":
                case "hd_vr_multiView":
                case "hd_full_ply":
                case "2D_3D_play":
                case "hd_gsx":
                    b = true;
                    break;
                default:
                    b = false;
                    break;
            }
            return b;
        }
    }
}
