/*
 * Drives one row of a task list. Widgets are located once through the row's ItemView, and
 * RefreshItemData then rebinds them to whatever task data it is handed. The task's rewardStatus
 * decides the label, the button sprite and whether the button's collider is enabled. Selecting the
 * button passes the current task, plus a completion callback, to a handler supplied with the data,
 * and a success report disables the collider. Hover handlers swap sprites from the TaskIcoTable
 * carried by the data and do nothing until a refresh has supplied one.
 */
using ValleTra.GALDELOR;
namespace ValleTra.YKUI
{
    using static ValleTra.DordatorVideo;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;
    using VRStandardAssets.Menu;
    using VRStandardAssets.Utils;
    using YKLoopScrollRectFrameWork;

    public class YKTaskNormalItem : YKLoopBaseItem
    {
        private ItemView itemView;
        private Text nameTask;
        private Text num;
        private BoxCollider mTaskListBoxCollider;
        private Image mTaskListChangeBtn;
        private Image mTaskListChangeIcon;
        private Image mBeautyliveTaskListChangeBg;
        private VRInteractiveItem mTaskListChangeVR;
        /// <summary>
        /// _SelectedColor keeps white but lowers alpha to 0x63, which is 99 of 255 or about 39
        /// percent opacity, dimming the icon while the button is hovered.
        /// </summary>
        private Color32 _NormalColor = new Color32(0xff, 0xff, 0xff, 0xff);
        private Color32 _SelectedColor = new Color32(0xff, 0xff, 0xff, 0x63);
        /// <summary>
        /// Handler taken from the data. It receives the bound task and an Action&lt;bool&gt; that
        /// routes to CallBack.
        /// </summary>
        private Action<LanlarioTaskListInfo, Action<bool>> itemSelectCall;
        private LanlarioTaskListInfo tempqv_Lanlario_Task_Info;
        /// <summary>
        /// Stays null until the first RefreshItemData with a task id, which is why every hover
        /// method checks it before use.
        /// </summary>
        private TaskIcoTable giftBagSpriteTable;

        /// <summary>
        /// One child object, ...ChangeBtnDisabled1, supplies the Image, BoxCollider,
        /// VRInteractiveItem and MenuButton, so it must carry all of them; without a MenuButton the
        /// SetOnSelected call throws. The select and hover callbacks are registered here once
        /// rather than on each refresh.
        /// </summary>
        protected override void FindWidgets()
        {
            this.itemView = base.m_GameObject.GetComponent<ItemView>();
            this.mTaskListChangeBtn = this.itemView.Item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1.GetComponent<Image>();
            this.mTaskListBoxCollider = this.itemView.Item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1.GetComponent<BoxCollider>();
            this.mBeautyliveTaskListChangeBg = this.itemView.Item_showTaskTexture_showTaskBeautyliveTaskListChangeBgNormal1.GetComponent<Image>();
            this.mTaskListChangeIcon = this.itemView.Item_showTaskTexture_showTaskBeautyliveTaskListChangeIcon1.GetComponent<Image>();
            this.mTaskListChangeVR = this.itemView.Item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1.GetComponent<VRInteractiveItem>();
            this.num = this.itemView.Item_showTaskText_showTaskBeautyliveTaskListText2.GetComponent<Text>();
            this.nameTask = this.itemView.Item_showTaskText_showTaskBeautyliveTaskListText1.GetComponent<Text>();
            MenuButton menuButton = this.itemView.Item_showTaskTexture_showTaskBeautyliveTaskListChangeBtnDisabled1.GetComponent<MenuButton>();
            menuButton.SetOnSelected(null, new MenuButton.HandleCallBack(this.BtnClick));

            menuButton.SetOnOut(null, new MenuButton.HandleCallBack(this.ChangeBtnOnHoverOut));
            menuButton.SetOnOver(null, new MenuButton.HandleCallBack(this.ChangeBtnOnHover));
        }

        /// <summary>
        /// Row-level hover swaps only the background sprite. This is separate from the button-level
        /// hover handlers further down, which swap the button sprite and the icon colour.
        /// </summary>
        protected override void OnHover(object param)
        {
            if (this.giftBagSpriteTable != null)
            {
                this.mBeautyliveTaskListChangeBg.sprite = this.giftBagSpriteTable.TaskBackgroundSelect;
            }
        }

        protected override void OnHoverOut(object param)
        {
            if (this.giftBagSpriteTable != null)
            {
                this.mBeautyliveTaskListChangeBg.sprite = this.giftBagSpriteTable.TaskBackgroundNormal;
            }
        }

        public override void RefreshItemData(object data, int dataIndex, int dataCount)
        {
            base.RefreshItemData(data, dataIndex, dataCount);
            // Data of any other type, or a task whose taskId is null, gets only the base refresh
            // and keeps the widgets, table and callback from the previous binding.
            if (data is TaskItemData)
            {
                TaskItemData data2 = (TaskItemData) data;
                if ((data2 != null) && (data2.mqv_Lanlario_Task_Info.taskId != null))
                {
                    this.giftBagSpriteTable = data2.giftBagSpriteTable;
                    this.tempqv_Lanlario_Task_Info = data2.mqv_Lanlario_Task_Info;
                    this.nameTask.text = this.tempqv_Lanlario_Task_Info.desc;
                    this.itemSelectCall = data2.itemSelectCall;
                    // Only status 1 enables the collider and shows TaskGotedNormal; status 0 and
                    // any other value disable it and show TaskNoGoted. The label shows 领取 for
                    // statuses 0 and 1 and 已领 for anything else. For example, status 2 with 50
                    // credits gives "已领 50".
                    if (this.tempqv_Lanlario_Task_Info.rewardStatus == 0)
                    {
                        this.mTaskListBoxCollider.enabled = false;
                        this.num.text = string.Format("领取 {0}", this.tempqv_Lanlario_Task_Info.credits.ToString());
                        this.mTaskListChangeBtn.sprite = data2.giftBagSpriteTable.TaskNoGoted;
                    }
                    else if (this.tempqv_Lanlario_Task_Info.rewardStatus == 1)
                    {
                        this.mTaskListBoxCollider.enabled = true;
                        this.num.text = string.Format("领取 {0}", this.tempqv_Lanlario_Task_Info.credits.ToString());
                        this.mTaskListChangeBtn.sprite = data2.giftBagSpriteTable.TaskGotedNormal;
                    }
                    else
                    {
                        this.mTaskListBoxCollider.enabled = false;
                        this.num.text = string.Format("已领 {0}", this.tempqv_Lanlario_Task_Info.credits.ToString());
                        this.mTaskListChangeBtn.sprite = data2.giftBagSpriteTable.TaskNoGoted;
                    }
                }
            }
        }

        /// <summary>
        /// The null check covers a button without a VRInteractiveItem, or a call made before
        /// FindWidgets has assigned one.
        /// </summary>
        public override void SetRelyArea(VRRelyInteractiveArea area)
        {
            base.SetRelyArea(area);
            if (this.mTaskListChangeVR != null)
            {
                this.mTaskListChangeVR.SetRelyArea(area);
            }
        }

        /// <summary>
        /// Does nothing until a refresh has supplied itemSelectCall. The task passed is the one
        /// from the latest accepted refresh.
        /// </summary>
        private void BtnClick(object param)
        {
            if (this.itemSelectCall != null)
            {
                this.itemSelectCall(this.tempqv_Lanlario_Task_Info, new Action<bool>(this.CallBack));
            }
        }

        /// <summary>
        /// Only success disables the collider; on failure the button stays clickable so the handler
        /// can be invoked again. The sprite and label are not changed here; only the next
        /// RefreshItemData updates them.
        /// </summary>
        private void CallBack(bool isSucess)
        {
            if (isSucess)
            {
                this.mTaskListBoxCollider.enabled = false;
            }
        }

        /// <summary>
        /// Shows TaskGotedSelect and dims the icon. Neither button hover handler reads
        /// rewardStatus; both depend only on the sprite table being set.
        /// </summary>
        private void ChangeBtnOnHover(object param)
        {
            if (this.giftBagSpriteTable != null)
            {
                this.mTaskListChangeBtn.sprite = this.giftBagSpriteTable.TaskGotedSelect;
                this.mTaskListChangeIcon.color = this._SelectedColor;
            }
        }

        /// <summary>
        /// Restores TaskGotedNormal and the full-opacity icon colour set by _NormalColor.
        /// </summary>
        private void ChangeBtnOnHoverOut(object param)
        {
            if (this.giftBagSpriteTable != null)
            {
                this.mTaskListChangeBtn.sprite = this.giftBagSpriteTable.TaskGotedNormal;
                this.mTaskListChangeIcon.color = this._NormalColor;
            }
        }
    }
}
