using System;
using UnityEngine;
using UnityEngine.Events;
using ValleTra.Dialog;

namespace ValleTra {
	/// <summary>
	/// AlertDialog class.It will display as a dialog on view.
	/// </summary>
	public class AlertDialog {
		private string mTitle = string.Empty;
		private string mMessage = string.Empty;
		private DialogType mType = DialogType.Alert;

		private ButtonParams mPositiveButton;
		private ButtonParams mNeutralButton;
		private ButtonParams mNegativeButton;
		private int mButtonCount = 0;
		private string pagename;
		private string mPageName;
		private bool mIsCreated = false;
		private Sprite mTitleSprite = null;
		/// <summary>
		/// 用户输入的文字
		/// </summary>
		private string mInputText;
		/// <summary>
		/// Set by only the first two constructors, so a dialog built with the other two does not
		/// become LastDlg.
		/// </summary>
		public static AlertDialog LastDlg = null;

		/// <summary>
		/// Invoked when the input end.
		/// </summary>
		public UnityAction<string> OnInputEnd;

		/// <summary>
		/// The input style.
		/// </summary>
		public TouchScreenKeyboardType inputType;


		/// <summary>
		/// Initializes a new instance of the <see cref="AlertDialog"/> class.
		/// </summary>
		public AlertDialog( string pageName, DialogType type = DialogType.Alert ) {
			mPageName = pageName;
			mType = type;
			LastDlg = this;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AlertDialog"/> class.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="positiveText">Positive text.</param>
		/// <param name="positiveAction">Positive action.</param>
		public AlertDialog( string pageName, string title, string message, string positiveText, Action positiveAction, DialogType type = DialogType.Alert ) {
			LastDlg = this;
			mPageName = pageName;
			mTitle = title;
			mMessage = message;
			AddPositiveButton( positiveText, positiveAction );
			mType = type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AlertDialog"/> class.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="positiveText">Positive text.</param>
		/// <param name="positiveAction">Positive action.</param>
		/// <param name="negativeText">Negative text.</param>
		/// <param name="negativeTAction">Negative T action.</param>
		public AlertDialog( string pageName, string title, string message, string positiveText, Action positiveAction,
			string negativeText, Action negativeTAction, DialogType type = DialogType.Alert ) {
			mPageName = pageName;
			mTitle = title;
			mMessage = message;
			AddPositiveButton( positiveText, positiveAction );
			AddNegativeButton( negativeText, negativeTAction );
			mType = type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AlertDialog"/> class.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="positiveText">Positive text.</param>
		/// <param name="positiveAction">Positive action.</param>
		/// <param name="neutralText">Neutral text.</param>
		/// <param name="neutralAction">Neutral action.</param>
		/// <param name="negativeText">Negative text.</param>
		/// <param name="negativeTAction">Negative T action.</param>
		public AlertDialog( string pageName, string title, string message, string positiveText, Action positiveAction,
			string neutralText, Action neutralAction, string negativeText, Action negativeTAction, DialogType type = DialogType.Alert ) {
			mPageName = pageName;
			mTitle = title;
			mMessage = message;
			AddPositiveButton( positiveText, positiveAction );
			AddNeutralButton( neutralText, neutralAction );
			AddNegativeButton( negativeText, negativeTAction );
			mType = type;
		}

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public string title {
			get { return mTitle; }
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string message {
			get { return mMessage; }
		}

		public Sprite titleSprite{
			get { return mTitleSprite; }
		}
		public string inputText {
			get { return mInputText; }
		}

		public DialogType type {
			get { return mType; }

		}

		public bool IsShowing {
			get{ return AlertDialogManager.GetInstance().IsShowing( this ); }
		}

		/// <summary>
		/// Set the dialog title.
		/// </summary>
		/// <returns>The title.</returns>
		/// <param name="value">title string.</param>
		public AlertDialog SetTitle( string value ) {
			// Once created, the manager is notified so a dialog already on screen redraws.
			mTitle = value;
			if ( mIsCreated ) {
				AlertDialogManager.GetInstance().NotifyDataHasChanged( this );
			}

			return this;
		}

		public AlertDialog SetInputText( string value ) {
			// Unlike SetTitle, this does not notify the manager, so a dialog already on screen is
			// not refreshed.
			mInputText = value;

			return this;
		}

		/// <summary>
		/// Sets dialog message.
		/// </summary>
		/// <returns>The message.</returns>
		/// <param name="value">message string</param>
		public AlertDialog SetMessage( string value ) {
			mMessage = value;
			if ( mIsCreated ) {
				AlertDialogManager.GetInstance().NotifyDataHasChanged( this );
			}

			return this;
		}

		/// <summary>
		/// set the dialog type.
		/// </summary>
		public AlertDialog SetType( DialogType type, Sprite titleSprite = null ) {
			// Passing no sprite clears any title sprite set earlier.
			mType = type;
			mTitleSprite = titleSprite;
			return this;
		}

		public AlertDialog SetInputType( TouchScreenKeyboardType type ) {
			inputType = type;
			return this;
		}

		public AlertDialog AddInputEndAction( UnityAction<string> inputEndCallback ) {
			OnInputEnd = inputEndCallback;
			return this;
		}

		/// <summary>
		/// Zero until Create runs, then the number of buttons that were added.
		/// </summary>
		public int ButtonCount {
			get{ return mButtonCount; }
		}

		public string PageName {
			get{ return mPageName; }
		}

		public ButtonParams PositiveButton {
			get{ return mPositiveButton; }
		}

		public ButtonParams NegativeButton {
			get{ return mNegativeButton; }
		}

		public ButtonParams NeutralButton {
			get{ return mNeutralButton; }
		}

		/// <summary>
		/// Add dialog positive button
		/// </summary>
		/// <param name="text">button title text</param>
		/// <param name="callbak">button click event callback.</param>
		public AlertDialog AddPositiveButton( string text, Action callbak ) {
			if ( mIsCreated == false ) {
				// Adding the same kind of button again replaces the earlier one, so a dialog has
				// at most one of each.
				mPositiveButton = new ButtonParams( text, callbak );
			} else {
				DordatorLog.LogError( "UNITY", "AlertDialog:you can't add positive button after dialog is created!" );
			}

			return this;
		}

		/// <summary>
		/// Add dialog neutral button
		/// </summary>
		/// <param name="text">button title text.</param>
		/// <param name="callbak">button click event callback.</param>
		public AlertDialog AddNeutralButton( string text, Action callbak ) {
			if ( mIsCreated == false ) {
				mNeutralButton = new ButtonParams( text, callbak );
			} else {
				DordatorLog.LogError( "UNITY", "AlertDialog:you can't add neutral button after dialog is created!" );
			}

			return this;
		}

		/// <summary>
		/// Add dialog negative button.
		/// </summary>
		/// <param name="text">button title text</param>
		/// <param name="callbak">button click event callback.</param>
		public AlertDialog AddNegativeButton( string text, Action callbak ) {
			if ( mIsCreated == false ) {
				mNegativeButton = new ButtonParams( text, callbak );
			} else {
				DordatorLog.LogError( "UNITY", "AlertDialog:you can't add negative button after dialog is created!" );
			}

			return this;
		}

		/// <summary>
		/// Create the dialog.
		/// </summary>
		public AlertDialog Create() {
			// Creation fails with a log when the page name is null or is not the manager's current
			// page; the dialog then stays uncreated and Show only logs.
			if ( mPageName == null ) {
				DordatorLog.LogError( "UNITY", "AlertDialog:you  pagename = null" );
			} else if ( mPageName != AlertDialogManager.GetInstance().GetCurrentPageName() ) {
				DordatorLog.LogError( "UNITY", "AlertDialog:error pagename ,your pagename is" + mPageName + ", but current pagename is" + AlertDialogManager.GetInstance().GetCurrentPageName() );
			} else {
				// Reset and recounted, so calling Create again still counts at most three buttons.
				mButtonCount = 0;
				if ( mPositiveButton != null ) {
					++mButtonCount;
				}
				if ( mNeutralButton != null ) {
					++mButtonCount;
				}
				if ( mNegativeButton != null )
					++mButtonCount;
				mIsCreated = true;
			}
			return this;
		}

		/// <summary>
		/// Display the dialog on view.
		/// </summary>
		public void Show(bool setNewDataEnableCollider = false, float newDistance = 2.5f) {
			if ( mIsCreated ) {
				AlertDialogManager.GetInstance().Show( this, setNewDataEnableCollider, newDistance );
			} else {
				DordatorLog.LogError( "UNITY", "AlertDialog:you must call Create() before Show()!" );
			}
		}

		/// <summary>
		/// Hide the dialog on view if it existed.
		/// </summary>
		public void Hide() {
			// Hiding a dialog that was never created does nothing.
			if ( mIsCreated ) {
				AlertDialogManager.GetInstance().Hide( this );
			}
		}
	}
}
