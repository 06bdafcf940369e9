/*
 * Hosts the alert box used for in-scene dialogs. StartLoadResource loads the alert prefab
 * asynchronously and parents an inactive instance under this object. Once its CommonDialogAlertBox
 * is found, it moves this object into the dialog layer, adds a DialogBoxViewer and fires the
 * caller's callback. ShowNewAlertBox and AutoBackCloseAlertDialogBox forward to that alert box and
 * then re-apply the rotation from the bound IGetRotation, while CloseDialog and
 * ChangeDialogDescription work from a visibility flag kept in this class.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ValleTra;
using ValleTra.YKUI;
namespace ValleTra
{
    public class DialogBox : MonoBehaviour
    {
		private IGetRotation	mRotationInterface;
		private Transform	mTrs;
		private DialogBoxViewer mViewer;
		private PageVisibleStatus mVisibleStatus;
		private bool mIsInitialized = false;
		//弹框类型
		public enum DialogBoxMode{
			OneButton = 0,
			TwoButton = 1,
		}
		//弹框样式
		private DialogBoxMode 		mMode = DialogBoxMode.OneButton;
		public void BindGetRotationInterface(IGetRotation gr) {mRotationInterface = gr;}
		/// <summary>
		/// Uses the bound rotation source when one is present and otherwise resets to identity;
		/// mTrs is fetched here as well in case Awake has not run yet.
		/// </summary>
		public void RefreshRotation() {
			if (mTrs == null) {  mTrs = transform;  }
			if( mRotationInterface != null) { mTrs.rotation = mRotationInterface.GetUIRotation(); }
			else { mTrs.rotation = Quaternion.identity;	 }
		}
        private YKUI.CommonDialogAlertBox newAlertBox;
		
		/// <summary>
		/// Caches the transform before the load callback needs it as the parent of the prefab
		/// instance.
		/// </summary>
		void Awake() { mTrs = transform;	}
		public bool IsInitialized { get { return mIsInitialized; } }

		//YKDialogBox底层资源加载
        private VoidCallBack _back;
		/// <summary>
		/// Only the latest callback is kept, so a second call made before the first load completes
		/// replaces it.
		/// </summary>
		public void StartLoadResource(VoidCallBack finishBack)
		{
            _back = finishBack;
            /*通用新弹框样式资源预加载*/
            ScriptManager.GetInstance().ResMgr.LoadPrefab(DialogBoxConfig.AssetBundleName, DialogBoxConfig.NewAlertAssetName, (newAlerts) =>
            {
                GameObject obj = newAlerts as GameObject;
                GameObject instance = GameObject.Instantiate(obj);
                instance.transform.SetParent(mTrs);
                instance.name = "NewAlertDialogBox";
                newAlertBox = instance.GetComponent<YKUI.CommonDialogAlertBox>();
                instance.transform.rotation = Quaternion.identity;
                instance.SetActive(false);

                LoadResourceDone();
            });
			
		}
        //加载控制完成之后的处理
        private void LoadResourceDone()
        {
            // If the prefab has no CommonDialogAlertBox, the object is not moved or initialised
            // and the callback never fires.
            if (newAlertBox != null)
            {
                // worldPositionStays is false, so the local transform values are kept relative to
                // the dialog layer.
                mTrs.SetParent(YKRootReference.Ins.dialogLayer, false);
                YKRootReference.Ins.popLayer = mTrs;
                Init();
                // 当资源加载完毕的时候，需要处理
                if (this._back != null)
                {
                    this._back();
                }
            }
        }
		/// <summary>
		/// The box starts hidden, and IsInitialized turns true here, only after the viewer exists.
		/// </summary>
		private void Init() {
			mViewer = gameObject.AddComponent<DialogBoxViewer>();
			mIsInitialized = true;
			SetVisible(false);
		}
		/* 通用新弹框接口 */
		public bool AlertVisiable { get { return newAlertBox.GetGameobjVisiable(); } }
		/// <summary>
		/// Needs the alert prefab to be loaded, because newAlertBox is null until then. The
		/// rotation is refreshed after each show so that the box follows the current UI rotation.
		/// </summary>
		public void ShowNewAlertBox(bool show, string content="", string firstBtnText="", System.Action firstAction = null, string secondBtnText="",System.Action secondAction = null)
		{
			newAlertBox.ShowAlertBox(show, content,firstBtnText,firstAction,secondBtnText,secondAction);
			RefreshRotation();
		}
        // 仅仅只有所有自动关闭的弹框支持按返回按键 auto close the alert box by pressing vr back button
        public void AutoBackCloseAlertDialogBox()
        {
            newAlertBox.AutoBackCloseAlertDialogBox();
            RefreshRotation();
        }

		/*
		 * 旧的弹出页面接口，已不再使用，只输出错误日志，请使用ShowNewAlertBox
		 * */
		public UiStatus ShowDialog(DialogBoxMode mode, 
			                       Vector3 pos, 
			                       Quaternion rot, 
			                       string title, 
			                       string description, 
			                       string btnText1, 
			                       string btnText2, 
			                       Action btn1ClickEvent, 
			                       Action btn2ClickEvent, 
			                       bool needDisablePage,
								   float clickActiveTime = 2f, 
								   bool setNewDataEnableCollider = false,
								   float newDistance = 2.5f) 
		{
			Debug.LogError("## Fatal Error Exception Please Use ShowNewAlertBox For Alert Box ##");
			return UiStatus.UiStatusOK;
		}

		/*
		 * 关闭弹出页面
		 */
		public void CloseDialog() {
			
			SetBtnLeftStatus(false);
			SetBtnCenterStatus(false);
			SetBtnRightStatus(false);
			SetVisible(false);
		}
		/// <summary>
		/// Runs the callback synchronously after closing; AlertDialogManager passes OnHiden here.
		/// </summary>
		public void CloseDialog(Action callback) {
			CloseDialog();
			if (callback != null)
				callback();

		}

		/*
		改变文字描述
		*/
		public UiStatus ChangeDialogDescription(string description) {
			// Returns UiStatusOK from both branches; the description is applied only while the
			// status is Visible.
			UiStatus rtn = UiStatus.UiStatusOK;
			if (mVisibleStatus == PageVisibleStatus.Visible) {
				SetDescription(description);
			} else {
				return rtn;
			}
			return rtn;
		}

		/*
		 * 设置说明
		 */
		private void SetDescription(string description)
		{
			Layout(mMode,false);
		}

		/*
		设置中间按钮的显示和隐藏
		*/
		private void SetBtnCenterStatus(bool enable, float time = 2f)
		{
		}

		/*
		设置左边按钮的显示和时间
		*/
        private void SetBtnLeftStatus(bool enable, float time = 2f)
        {
        }

        /*
        设置右边按钮的显示和时间
		*/
		private void SetBtnRightStatus(bool enable, float time = 2f)
		{
		}

		/*
		* 确定是否显示
		*/
		private void SetVisible(bool isVisible)
		{
			mVisibleStatus = isVisible ? PageVisibleStatus.Visible : PageVisibleStatus.Invisible;
		}
		/*
		 * 布局
		 */
		private void Layout(DialogBoxMode mode ,bool needAdjustBg )
		{
		}
    }
}
