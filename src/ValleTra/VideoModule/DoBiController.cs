/*
 * Drives one console button that switches the source's local Dolby status on and off, and keeps
 * the button's icon, hover text, colors and VIP corner badge in step with that status. OnInit
 * loads two sprites through callbacks and subscribes to audio-language changes. BindSource and the
 * three-argument BindUI must both run before Refresh, clicks or language changes can update the
 * widgets. Setting Interactable, a direct toggle and a paid authorization all end in Refresh,
 * which sets the icon state first and the enabled look second. VIP users who are logged in toggle
 * directly; all others go through the source's authorization flow.
 */
using ValleTra;
using static brariVio.VideoStream;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.VideoModule
{
    public class DoBiController : IFunctionController
    {
        /// <summary>
        /// Set by BindSource; null when the source does not implement IVideoDoBiSource, and null
        /// again after ShutDown. Refresh, clicks and IsOpenDoBi then do nothing or report false.
        /// </summary>
        private IVideoDoBiSource mSource;

        /// <summary>
        /// Master gate for Refresh: while false, the icon shows the off state and the button is
        /// disabled, whatever the source reports.
        /// </summary>
        private bool _interactable = true;

        /// <summary>
        /// The setter calls Refresh even when the new value equals the old one.
        /// </summary>
        public bool Interactable
        {
            set
            {
                _interactable = value;
                Refresh();
            }
            get { return _interactable; }
        }

        public bool IsOpenDoBi
        {
            get { return mSource == null ? false : mSource.GetLocalDolbyStatus(); }
        }

        private YK_BtnConsoleWidget mBtn;
        private Image mPlayIcon, mVipCornerIcon;
        /// <summary>
        /// Filled by BindUI only when the widget's UIGameObjectList holds exactly two objects: the
        /// corner graphic first, then its text. EnableButton fades both.
        /// </summary>
        Graphic m_vip_conner, txt_vip_conner;

        /// <summary>
        /// Both stay null until the load callbacks in OnInit assign them, and a failed load leaves
        /// them null.
        /// </summary>
        private Sprite consoleIconDubi = null;
        private Sprite consoleBtnDubiIconDisable = null;

        public void OnInit()
        {
            // Each load assigns its field in a callback, and only when it returns a non-null
            // asset.
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleIconDubi", ps =>
            {
                if (ps != null)
                {
                    consoleIconDubi = ps as Sprite;
                }
            });
            ScriptManager.GetInstance().ResMgr.LoadSprite("yk_common", "consoleBtnDubiIconDisable", ps =>
            {
                if (ps != null)
                {
                    consoleBtnDubiIconDisable = ps as Sprite;
                }
            });

            // The handler checks mSource, so it does nothing once ShutDown has cleared the source.
            EventMgr.OnChangedAudioLanguage += OnChangedAudioLanguage;
        }
        //语言切换之后按钮状态变更
        private void OnChangedAudioLanguage()
        {
            // Acts only while the button is bound and visible. Support for the switch becomes the
            // new Interactable value: for example, if _interactable is true and the source now
            // reports false, the setter runs and Refresh disables the button.
            if (mBtn && mBtn.gameObject.activeSelf && mSource != null)
            {
                bool newstate = mSource.IfSupportDolbySwitch();
                // The comparison skips a Refresh when support has not changed.
                if (_interactable != newstate)
                {
                    Interactable = newstate;
                }
            }
        }

        public void BindSource(IFunctionSource source)
        {
            mSource = source as IVideoDoBiSource;
        }

        public bool IfSupportDolbySwitch()
        {
            if (mSource == null)
            {
                return false;
            }
            return mSource.IfSupportDolbySwitch();
        }

        public void BindUI(YK_BaseConsoleWidget ui)
        {
            this.mBtn = ui as YK_BtnConsoleWidget;
            mBtn.InitWidget(0, 0, true);
            this.mBtn.onBtnClick = OnClickPlay;
            mBtn.onBtnMoveOut = OnBtnMoveOut;
            UIGameObjectList gameObjectList = mBtn.GetComponent<UIGameObjectList>();
            // Any other object count leaves both VIP corner graphics null.
            if (gameObjectList.objects.Length == 2)
            {
                m_vip_conner = gameObjectList.objects[0].GetComponent<Graphic>();
                txt_vip_conner = gameObjectList.objects[1].GetComponent<Graphic>();
            }
        }

        /// <summary>
        /// UpdateIcon and EnableButton use mPlayIcon and mVipCornerIcon, so Refresh needs this
        /// overload and not the one-argument BindUI alone.
        /// </summary>
        public void BindUI(YK_BaseConsoleWidget ui, Image playIcon, Image cornerIcon)
        {
            BindUI(ui);
            this.mPlayIcon = playIcon;
            this.mVipCornerIcon = cornerIcon;
        }

        /// <summary>
        /// While the status is on, sets the widget icon back to full opacity when the pointer
        /// leaves and keeps its RGB.
        /// </summary>
        private void OnBtnMoveOut(YK_BtnConsoleWidget widget, object param)
        {
            if (IsOpenDoBi && widget.m_icon != null)
            {
                Color col = widget.m_icon.color;
                col.a = 1f;
                widget.m_icon.color = col;
            }
        }

        public void ShutDown()
        {
            mSource = null;
        }

        /// <summary>
        /// When disabled, shows the disabled sprite and fades both VIP corner graphics to 0.4
        /// alpha. When enabled, both go back to 1.
        /// </summary>
        public void EnableButton(bool enable)
        {
            this.mBtn.EnableBtn(enable);

            this.mPlayIcon.sprite = enable ? consoleIconDubi : consoleBtnDubiIconDisable;

            Color col = m_vip_conner.color;
            col.a = enable ? 1f : 0.4f;
            m_vip_conner.color = col;

            col = txt_vip_conner.color;
            col.a = enable ? 1f : 0.4f;
            this.txt_vip_conner.color = col;

            // Refresh calls this after UpdateIcon, so a disabled button replaces the status tint
            // with white at 0.15 alpha.
            if (!enable)
            {
                Color c = new Color(1f, 1f, 1f , 0.15f);
                mPlayIcon.color = c;
            }
        }

        private void OnClickPlay(YK_BtnConsoleWidget widget, object obj)
        {
            if (mSource == null)
            {
                return;
            }
            // Clicks are ignored unless the video is playing and no ad is running.
            if (mSource.IsPlaying() && !mSource.IsAding())
            {
                // The statistic records the action about to happen: dolbyOff when the status is
                // currently on, dolbyOn when it is off.
                if (mSource.GetLocalDolbyStatus())
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.dolbyOff);
                }
                else
                {
                    YKStatisticMgr.GetInstance().GetVideoPlayPageStatistic().ClickConsolePlayControl(YKVideoPlayStatistic.ConsoleWidgetType.dolbyOn);
                }
               
                // VIP and logged in: the status flips, with true as the second argument. Otherwise
                // the authorization callback only turns the status on, with false, and only when
                // it reports VIP_PAID.
                if (IsVip && IsLogin)
                {
                    bool b = mSource.GetLocalDolbyStatus();
                    mSource.SetLocalDolbyStatus(!b, true);
                    Refresh();
                }
                else
                {
                    mSource.DoVideoModuleAuthByType((bt) =>
                    {
                        if (bt == ECashierStep.VIP_PAID)
                        {
                            mSource.SetLocalDolbyStatus(true,false);
                            Refresh();
                        }
                    }, AuthenButtonsType.ConsoleDolbyVip);
                }
            }
        }

        public bool IsVip
        {
            get
            {
                return Passport.PassportUtil.IsVipUser();
            }
        }

        public bool IsLogin
        {
            get
            {
                return VRServiceManager.GetLoginService().IsLogin();
            }
        }

        /// <summary>
        /// Logs the inputs, sets the VIP corner kind (SportVip for sport videos, None otherwise),
        /// then applies the icon state and the enabled state. While _interactable is false, both
        /// receive false.
        /// </summary>
        public void Refresh()
        {
            if (mSource == null)
            {
                return;
            }
        
            DordatorLog.LogInfo(string.Format("[mira] BindUI mSource.IfEnableDolbyControl():{0},_interactable:{1},GetLocalDolbyStatus:{2}",
                mSource.IfEnableDolbyControl(),_interactable
                ,mSource.GetLocalDolbyStatus()));
            
            // m_vip_conner is passed through an `as Image` cast, so a graphic that is not an Image
            // reaches SetVipConner as null.
            ViewUtil.SetVipConner(ViewUtil.PageData.IsSportVideoNow
                ? AppCtrlType.SportVip
                : AppCtrlType.None, m_vip_conner as Image);

            UpdateIcon(_interactable ? mSource.GetLocalDolbyStatus() : false);
            EnableButton(_interactable ? mSource.IfEnableDolbyControl() : false);
        }

        /// <summary>
        /// Open: hover text offers closing, the icon is tinted gold at full opacity and the VIP
        /// corner icon is hidden. Closed: hover text offers opening, the icon is white at 0.6 alpha
        /// and the corner icon is shown.
        /// </summary>
        private void UpdateIcon(bool isOpen)
        {
            string hoverText = (isOpen ? YK_VideoMoudleConfig.DoBiCloseVideoText: YK_VideoMoudleConfig.DoBiOpenVideoText);
            mBtn.m_hoverText.text = hoverText;
            Color c = (isOpen ? new Color(0.835f, 0.655f, 0.412f, 1): new Color(1f, 1f, 1f, 0.6f));
            mPlayIcon.color = c;
            mVipCornerIcon.gameObject.SetActive(!isOpen);
        }
    }


}
