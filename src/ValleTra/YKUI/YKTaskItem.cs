/*
 * Carries one task, the sprite table and the claim callback into a task list cell. TaskDataSource
 * is the list source that YKScrollTask fills with these entries.
 */
using static ValleTra.DordatorVideo;
using System;
using UnityEngine;
using UnityEngine.UI;
using YKLoopScrollRectFrameWork;

namespace ValleTra.YKUI
{
    public class TaskItemData
    {
        public LanlarioTaskListInfo mqv_Lanlario_Task_Info;
        public TaskIcoTable giftBagSpriteTable;
        /// <summary>
        /// Null when the list was filled after a failed request, so those cells carry no claim
        /// action.
        /// </summary>
        public Action<LanlarioTaskListInfo, Action<bool>> itemSelectCall;

        public TaskItemData(LanlarioTaskListInfo mqv_Lanlario_Task_Info, TaskIcoTable giftBagSpriteTable, Action<LanlarioTaskListInfo, Action<bool>> itemSelectCall)
        {
            this.mqv_Lanlario_Task_Info = mqv_Lanlario_Task_Info;
            this.giftBagSpriteTable = giftBagSpriteTable;
            this.itemSelectCall = itemSelectCall;
        }
    }

    public class TaskDataSource : YKGenericDataLitSource<TaskItemData>
    {
        public TaskDataSource()
            : base()
        {
        }
    }
}
