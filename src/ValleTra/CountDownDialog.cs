/*
 * Shows a dialog that counts down from five and then runs a follow-up action, unless a button
 * closes it first. ShowDialog builds a one- or two-button AlertDialog, then registers a timer
 * whose callback rewrites the message on each tick and, at zero, hides the dialog and calls
 * nextAction. The dialog, the timer and the pause flag are static, so only one countdown is
 * tracked at a time. Pausing arrives as a bool message routed to PauseTimer, and HideDialog
 * removes the timer and that receiver from outside.
 */
using System;
using UnityEngine;
using ValleTra;

namespace ValleTra
{
	/*
		倒计时对话框，将要退出VR模式时弹出
	*/
	public class CountDownDialog
	{
		static TimerInterval mExitDlgTimer = null;
		static AlertDialog mDelayDialog = null;
		static bool bPauseTimer = false;
		public static bool mDialogVisible = false;

		public static void ShowDialog(string pageName, string title, string message, string posButton, string negaButton, Action closeCallback, Action nextAction)
		{
			// A local captured by the timer and button closures, so each ShowDialog call counts
			// with its own value.
			int exitTimerCount = 5; // 5秒
			mDelayDialog = new AlertDialog(pageName, DialogType.Alert);
			if (negaButton != string.Empty )
			{
				//使用自定义的弹框
				mDelayDialog 
				.SetTitle(title).SetMessage(message)
				.AddPositiveButton(posButton, () => {
					exitTimerCount = 5;
					VRServiceManager.GetTimerService().UnregisterTimer(mExitDlgTimer);
					mDelayDialog.Hide();
					mDialogVisible = false;
					mExitDlgTimer = null;
					mDelayDialog = null;
					if(closeCallback != null)
						closeCallback();
				})
				.AddNegativeButton(negaButton, () => {
					exitTimerCount = 5;
					VRServiceManager.GetTimerService().UnregisterTimer(mExitDlgTimer);
					mDelayDialog.Hide();
					mDialogVisible = false;
					mExitDlgTimer = null;
					mDelayDialog = null;
					if(nextAction != null)
						nextAction();
				}).Create().Show();
		
			}
			else
			{
				//使用自定义的弹框
				mDelayDialog 
				.SetTitle(title).SetMessage(message)
				.AddPositiveButton(posButton, () => {
					exitTimerCount = 5;
					VRServiceManager.GetTimerService().UnregisterTimer(mExitDlgTimer);
					mDelayDialog.Hide();
					mDialogVisible = false;
					mExitDlgTimer = null;
					mDelayDialog = null;
					if(closeCallback != null)
						closeCallback();
				}).Create().Show();
			}
			mDialogVisible = true;
			mExitDlgTimer = new TimerInterval(() => {
				// While paused the tick returns before decrementing, so the countdown resumes from
				// the same value.
				if(bPauseTimer)
					return;
				exitTimerCount--;
				// Starting at 5, the ticks give 4, 3, 2 and 1, and the fifth tick reaches 0, so
				// nextAction runs after five timer intervals.
				if(exitTimerCount == 0) {
					mDelayDialog.Hide();
					mDialogVisible = false;
					VRServiceManager.GetTimerService().UnregisterTimer(mExitDlgTimer);
					mExitDlgTimer = null;
					if(nextAction != null)
						nextAction();
				} else {
					// Swaps the leading digit for the remaining count; a count of 3 gives the same
					// text starting with 3.
					string msg = "5秒将退出VR模式，请将手机拿出".Replace("5",Convert.ToString(exitTimerCount));
					mDelayDialog.SetMessage(msg); // 刷新倒计时文字
				}
			}, 1000);
			VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.OnCountdownDialogPause, PauseTimer);
			VRServiceManager.GetTimerService().RegisterTimer(mExitDlgTimer);
		}
		//隐藏弹框
		public static void HideDialog()
		{
			if(mExitDlgTimer != null)
				VRServiceManager.GetTimerService().UnregisterTimer(mExitDlgTimer);
			if(mDelayDialog != null)	{
				mDelayDialog.Hide();
				mDialogVisible = false;
			}
			VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.OnCountdownDialogPause, PauseTimer);
		}
		private static void PauseTimer(object pause){
			// The message payload must be a bool, because any other type makes this cast throw.
			bPauseTimer = (bool) pause;
		}
	}
}
