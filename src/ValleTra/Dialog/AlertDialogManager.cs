/*
 * Serialises alert dialogs so that only one is shown at a time, holding the rest in a first-in,
 * first-out list. Show either displays a dialog through the DialogBox found in the scene or, while
 * another is up, queues it. Hide closes the current dialog or drops a queued one, and the
 * DialogBox close callback runs OnHiden, which clears the current dialog and shows the head of the
 * queue. Every dialog is tied to a page name, and dialogs whose page no longer matches the current
 * page are rejected or purged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using ValleTra.YKUI;

namespace ValleTra.Dialog
{
    /*
		弹框管理类
	*/
    public class AlertDialogManager
    {
        AlertDialog mCurrentDialog;  //当前弹框对象
		private static AlertDialogManager mDialogManager;
		private bool mIsShowing;    //是否正在展示弹框
		List<AlertDialog> mDialogList = new List<AlertDialog>(); //弹框队列，解决弹框同时触发后面的弹框冲掉前面的问题
        DialogBox mDialogBox; //弹框对象
        public AlertDialogManager()
		{

        }
        /// <summary>
        /// Looks up the scene object named dialog on first use and caches its DialogBox; the result
        /// stays null, and the lookup is retried on the next access, while that object is absent.
        /// </summary>
        DialogBox DialogBox
        {
            get
            {
                if (this.mDialogBox == null && GameObject.Find("dialog") != null)                
                    this.mDialogBox = GameObject.Find("dialog").GetComponent<DialogBox>();
                return this.mDialogBox;
            }
        }
        public static AlertDialogManager GetInstance()
		{
			if(mDialogManager == null){
				mDialogManager = new AlertDialogManager();
			}
			return mDialogManager;
		}
        /*
		### 数据更新通知接口（当数值变化后，可以通过该方法实时更新对话框对应的值）
		*/
		public void NotifyDataHasChanged(AlertDialog dialog){
			// Only the dialog currently on screen is refreshed, and queued or hidden dialogs are
			// ignored; a queued dialog's message is read later, when Show runs for it.
			if(mCurrentDialog == dialog && mIsShowing) {
				switch(dialog.ButtonCount)
				{
				    case 1: 
						this.DialogBox.ChangeDialogDescription(mCurrentDialog.message);
						break;
					case 2: 
						this.DialogBox.ChangeDialogDescription(mCurrentDialog.message);
						break;
					default: 
						OnHiden();  //没有达到预期直接走hiden
						break;
				} //切换对话框中的显示信息
			}
		}

        /*
			### 展示某一对话框dialog
		*/

		public static float defaultDistance = 2.5f;
		public static float defaultScale = 0.5f;
		public void Show(AlertDialog dialog, bool setnewdataEnableCollider = false, float newDistance = 2.5f){
			DordatorLog.LogDebug("UNITY","AlertDialogManager.Show()");
			// A dialog created for another page is discarded outright, not queued.
			if(GetCurrentPageName () != dialog.PageName )
			{
				DordatorLog.LogError("UNITY","AlertDialogManager:Show()->dialog has lost its page,it existed in " +dialog.PageName +", current page is "+GetCurrentPageName());
				return;
			}
			//当已经show的时候，则把要展示的spec添加到队列当中,同时要判断现在弹框展示的页面是否还是存在的，如果不存在，直接隐藏当前弹框，直接展示新要求弹框
			if(mIsShowing ) {
				mDialogList.Add(dialog);
				
				// The new dialog has already passed the page check above, so the purge keeps it
				// and removes only stale entries; OnHiden then replaces the stale current dialog
				// with the head of the queue.
				if(GetCurrentPageName () != mCurrentDialog.PageName )
				{
					// Iterates backwards so that RemoveAt does not shift entries that have not
					// been checked yet.
					for(var i= mDialogList.Count -1 ; i>=0 ; i--)
					{
						if(mDialogList[i].PageName != GetCurrentPageName ())
						{
							DordatorLog.LogError("UNITY","AlertDialogManager:Show()->dialog has lost its page,it belong to " +mCurrentDialog.PageName +", current page is "+GetCurrentPageName());
							mDialogList.RemoveAt(i);
						}
					}
					OnHiden();
				}
				return;
			}
			mIsShowing = true;
			mCurrentDialog = dialog;
            // Buttons are collected in positive, neutral, negative order, so with a positive and a
            // negative button, buttons[0] is the positive one and buttons[1] the negative one.
            ArrayList buttons = new ArrayList();   //收集按钮文字和回调
            
            // 正按钮在最左边
			if(dialog.PositiveButton != null){
				buttons.Add(new ButtonParams(dialog.PositiveButton.text, dialog.PositiveButton.Callback));
			}
			// 中性按钮在中间
			if (dialog.NeutralButton != null) {
                buttons.Add(new ButtonParams(dialog.NeutralButton.text, dialog.NeutralButton.Callback));
			}
			//负按钮在最右边
			if (dialog.NegativeButton != null) {
                buttons.Add(new ButtonParams(dialog.NegativeButton.text, dialog.NegativeButton.Callback));
			}
            // 查找UI 对话框提示窗口参照座标位置
            Transform camTransform = ScriptManager.GetInstance().CameraController.CameraView.MainCameraTf;
            // Without a camera the state set above is rolled back, which leaves the manager free
            // for the next Show.
            if(camTransform==null){
				DordatorLog.LogError("UNITY","AlertDialogManager:can't find camera!");
				mIsShowing = false;
				mCurrentDialog = null;
				return;
			}
            
            // 设置世界UI提示窗口的角度
			float val1 = camTransform.eulerAngles.x;
			float val2 = camTransform.eulerAngles.y;
			Quaternion xrot = Quaternion.identity;
			xrot.eulerAngles = new Vector3(val1 ,val2,0f);
            // 根据按钮数传给dialogbox窗口控制对象。
			switch(dialog.ButtonCount){
				// ButtonCount selects the layout; any count other than 1 or 2 ends the dialog
				// through OnHiden, which moves on to the next queued dialog.
				case 1 : this.DialogBox.ShowDialog(ValleTra.DialogBox.DialogBoxMode.OneButton, DialogBoxConfig.DefaultPos, xrot, dialog.title, dialog.message,((ButtonParams)buttons[0]).text,null,((ButtonParams)buttons[0]).Callback,null,false,2.0f,setnewdataEnableCollider,newDistance);break;
				case 2 : this.DialogBox.ShowDialog(ValleTra.DialogBox.DialogBoxMode.TwoButton, DialogBoxConfig.DefaultPos, xrot, dialog.title, dialog.message,((ButtonParams)buttons[0]).text,((ButtonParams)buttons[1]).text,((ButtonParams)buttons[0]).Callback,((ButtonParams)buttons[1]).Callback,false,2.0f,setnewdataEnableCollider,newDistance);break;
				default: OnHiden();break; //没有达到预期直接走hiden
			}
		}

        /*
		###  隐藏某一具体弹框
		*/
        public void Hide(AlertDialog dialog){
			DordatorLog.LogDebug("UNITY","AlertDialogManager.Hide()");
			// A dialog that is not current is only removed from the queue if it is there, and
			// nothing on screen changes.
			if( mCurrentDialog != dialog ) { 
				//移除掉排队的
				if(mDialogList.Contains(dialog))
				{
					mDialogList.Remove(dialog);
				}
				return; 
			}

			// With zero buttons nothing is closed, and mIsShowing stays set.
			switch(dialog.ButtonCount){
				case 0 : break;  //不需要hide
				case 1 : this.DialogBox.CloseDialog(()=>{OnHiden();} );break;
				case 2 : this.DialogBox.CloseDialog(()=>{OnHiden();} );break;
				default: break;
			}
		}
		//弹框隐藏的时候进行的操作
		public void OnHiden(){
			mIsShowing = false;
			mCurrentDialog = null;
			// Show is called for the next item with its default arguments, so a queued dialog gets
			// no collider flag and a distance of 2.5 whatever its original request passed. If its
			// page check fails, the rest of the queue waits for the next Show or OnHiden.
			if(mDialogList.Count>0){
				// The head is taken out of the queue before Show runs, because Show can call
				// back into OnHiden.
				AlertDialog next = mDialogList[0];
				mDialogList.RemoveAt(0);
				Show(next);
			}
		}
		///判断弹框是否正在展示
		public bool IsShowing(AlertDialog dialog){
			// True only for the current dialog, never for queued ones.
			if(mCurrentDialog == dialog) {
				return true;
			}
			return false;
		}
        /// <summary>
        /// 获取当前页面的名称
        /// </summary>
        /// <returns></returns>
		public string GetCurrentPageName(){
            string pageName = YKPageManager.GetInstance ().GetCurrentPageType ().ToString ();
            return pageName;
        }
    }

    /// <summary>
    /// Pairs a button label with its click callback.
    /// </summary>
    public class ButtonParams {
		public string text;
		public Action Callback;

        public ButtonParams (string text, Action callback) {
			this.text = text;
			Callback = callback;
		}
	}
    /// <summary>
    /// Bundles a dialog with its collected list of ButtonParams.
    /// </summary>
    public class AlertDialogShowParams {
		public AlertDialog dialog;
		public ArrayList buttonParams;

		public AlertDialogShowParams(AlertDialog dialog,ArrayList buttonParams) {
			this.dialog = dialog;
			this.buttonParams = buttonParams;
		}
	}
}
