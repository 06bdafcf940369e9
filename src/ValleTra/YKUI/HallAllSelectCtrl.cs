/*
 * Controls the full menu page. Each show fills sixteen pooled HallPrefabItem slots from a PsPage
 * list, leaving slots past the list's end blank, and a hide returns them to the pool. is_AutoBtn
 * records whether leaving the page was started by this page's own buttons. It decides whether the
 * exit statistic is sent as shutdown or as control_shutdown, so that only one of them is sent.
 */
using System;
using System.Collections.Generic;
using static ValleTra.DordatorVideo;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ValleTra.YKUI
{
    //总菜单页面类
    public class HallAllSelectCtrl : YKBaseView
    {
        private HallAllSelectView mView;
        List<PsPage> psPages;
        bool is_AutoBtn;
        public override void OnCreate()
        {
            mView = viewGameobject.GetComponent<HallAllSelectView>();
            mView.exitButton.SetOnSelected(null, OnDropOut);
        }

        /// <summary>
        /// 退出打点
        /// </summary>
        /// <param name="param"></param>
        void OnDropOut(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("channel_pg", "function", "shutdown");
            is_AutoBtn = true;
            SwitchToPreviousPage();
        }

        public override void OnKill()
        {
            base.OnKill();
        }

        public override void OnHide()
        {
            mView._gameObjectPool.ReleaseItemsToPool();
            base.OnHide();
        }

        /// <summary>
        /// Passing null keeps the page list from the last show, because OnShow only replaces
        /// psPages when data is non-null, so returning rebuilds the same slots.
        /// </summary>
        public override void OnBack()
        {
            OnShow(null);
            base.OnBack();
        }

        public override void OnShow(ViewData data)
        {
            is_AutoBtn = false;
            base.OnShow(data);
            if (data != null)
            {
                psPages = data.content as List<PsPage>;
            }

            // Sixteen slots are allocated on every show, and OnHide releases them together;
            // SetAsLastSibling keeps sibling order matching menuIndex.
            for (int i = 0; i < 16; i++)
            {
                HallPrefabItem mallPrefabItem = mView._gameObjectPool.AllocateItem().GetComponent<HallPrefabItem>();

                mallPrefabItem.transform.SetAsLastSibling();
                mallPrefabItem.menuIndex = i;

                if (psPages != null && i < psPages.Count)
                {
                    mallPrefabItem.Initialize(psPages[i]);
                    // A chosen page marks the coming page switch as started by this page.
                    mallPrefabItem.ClickMenuButton(obj => {
                        is_AutoBtn = true;
                    });
                }
                else
                {
                    mallPrefabItem.Initialize(null);
                }
            }
            MyStatistics();
        }
        /// <summary>
        /// Always allows going back, and logs control_shutdown only when none of this page's own
        /// buttons set is_AutoBtn.
        /// </summary>
        public override bool CanSwitchToPreviousPage(bool usedJoystick)
        {
            if (!is_AutoBtn)
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("channel_pg", "function", "control_shutdown");
            return true;
        }

        #region 曝光打点和方向键打点
        private void MyStatistics()
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowPage("channel_pg");
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("channel_select");
            YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("function");
            ScriptManager.GetInstance().PanoramaFilterlMgr.TriggerShowUFOBlock();
        }

        #endregion

        public override string AbName
        {
            get
            {
                return "yk_menu";
            }
        }
        public override string AssetName
        {
            get { return "menu"; }
        }
    }
}
