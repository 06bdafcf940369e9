/*
 * Shows the login keyboard view, attaches it under a caller-supplied parent, and routes key
 * presses, long presses and the close button to the caller through an IncomingEvent. OnCreate must
 * run before OnShow. OnShow reads the IncomingEvent from the view data, places the view, then
 * initializes the keyboards. The first initialization maps each panel by type and shows lowercase
 * letters, and later shows only rebind the callbacks. OnKill resets that state, so the next show
 * builds the map again.
 */
using System;
using System.Collections.Generic;
using ValleTra;
using UnityEngine;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Carries the callbacks and placement for one keyboard session. The constructor does not set
    /// parentTransform, which must be assigned before OnShow uses it.
    /// </summary>
    public class IncomingEvent
    {
        public Action<KeyType, string> OnKeyPressEvent;
        public Action<KeyType, string> OnKeyLongPressEvent;
        public Action<object> OnExitaction;
        public Vector3 pos;
        public Vector3 rotation;
        public Transform parentTransform;
        /// <summary>
        /// pos and rotation default to zero vectors.
        /// </summary>
        public IncomingEvent(Action<object> OnExitaction, Action<KeyType, string> OnKeyPressEvent, Action<KeyType, string> OnKeyLongPressEvent, Vector3 pos = default(Vector3), Vector3 rotation = default(Vector3)){
            this.OnKeyPressEvent = OnKeyPressEvent;
            this.OnKeyLongPressEvent = OnKeyLongPressEvent;
            this.pos = pos;
            this.rotation = rotation;
            this.OnExitaction = OnExitaction;
        }
    }
    public class YK_keyboardCtrl : YKBaseView
    {
        public override string AbName => "yk_login";
        public override string AssetName => "yk_keyboard";
        public IncomingEvent incomingEvent;
        private KeyboardView mKeyboardView;
        /// <summary>
        /// False until the panel map is built; OnKill resets it.
        /// </summary>
        private bool is_Inital = false;
        private Dictionary<KeyboardType, Keyboard> keyValuePairs;

        public override void OnActive()
        {
            this.viewGameobject.SetActive(true);
        }

        public override void OnBack()
        {
            base.OnBack();
        }

        public override void OnCreate()
        {
            mKeyboardView = this.viewGameobject.GetComponent<KeyboardView>();
            // The close button routes to OnExit.
            mKeyboardView.KeyboardBtnClose.SetOnSelected(null, OnExit);
        }

        public override void OnHide()
        {
            this.viewGameobject.SetActive(false);
        }

        public override void OnKill()
        {
            is_Inital = false;
            incomingEvent = null;
            base.OnKill();
        }

        public override void OnMessage(UIMessageData msg)
        {
            base.OnMessage(msg);
        }

        public override void OnShow(ViewData data)
        {
            base.OnShow(data);
            if (data!=null)
            {
                if (data.content is IncomingEvent)
                {
                    incomingEvent = (IncomingEvent)data.content;
                    // The parent moves to the end of its siblings. The view is then reparented
                    // while keeping its world pose, passed to SetObjectSelfInit, and given the
                    // caller's local position and rotation.
                    incomingEvent.parentTransform.SetAsLastSibling();
                    this.viewTransform.SetParent(incomingEvent.parentTransform,true);
                    YKViewHelper.SetObjectSelfInit(this.viewTransform);
                    // An Index of -1 on the parent's LoginModuleCtrl puts the view first among
                    // siblings; any other value puts it right after that index, so Index 2 gives
                    // sibling index 3.
                    int index = incomingEvent.parentTransform.GetComponent<LoginModuleCtrl>().Index;
                    if(index == -1)
                    {
                        this.viewTransform.SetAsFirstSibling();
                    }
                    else
                    {
                        this.viewTransform.SetSiblingIndex(index+1);
                    }
                    this.viewTransform.localPosition = incomingEvent.pos;
                    this.viewTransform.localRotation = Quaternion.Euler(incomingEvent.rotation);
                    
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlock("Keyboard",string.Empty,string.Empty);
                }
            }

			// Runs even without an IncomingEvent; on a first show the panels are then initialized
			// with no key callbacks.
			Initialize();
        }
        void Initialize(){
            if (!is_Inital)
            {
                keyValuePairs = new Dictionary<KeyboardType, Keyboard>();
                for (int i = 0; i < mKeyboardView.keyboards.Count; i++)
                {
                    // Each panel needs a distinct KeyboardType, because Add throws on a duplicate
                    // key.
                    keyValuePairs.Add(mKeyboardView.keyboards[i].KeyboardType, mKeyboardView.keyboards[i]);
                    if(incomingEvent!= null)
                        mKeyboardView.keyboards[i].Initialize(incomingEvent.OnKeyPressEvent, incomingEvent.OnKeyLongPressEvent, ShowKeyboard);
                    else
                        mKeyboardView.keyboards[i].Initialize(null, null, ShowKeyboard);
                }
				FirstShow ();
                is_Inital = true;
            }
            else
            {
                // Later shows rebind callbacks only when an IncomingEvent was supplied, and leave
                // panel visibility as it was.
                if(incomingEvent!= null)
                    foreach (Keyboard keyboard in mKeyboardView.keyboards)
                    {
                        keyboard.InitEvent(incomingEvent.OnKeyPressEvent, incomingEvent.OnKeyLongPressEvent, ShowKeyboard);
                    }
            }
        }

        /// <summary>
        /// 首次显示的键盘
        /// </summary>
        public void FirstShow(){
			// Indexing throws if the view lacks any of these three types.
			keyValuePairs[KeyboardType.KeyboardUpperLetter].Hide ();
			keyValuePairs[KeyboardType.KeyboardLowerLetter].Show ();
			keyValuePairs[KeyboardType.KeyboardSymbol].Hide ();
        }
        public void OnExit(object param)
        {
            // Logs the close click, then passes null to the caller's exit action, which must be
            // set.
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "function", "shutdown", string.Empty);
            incomingEvent.OnExitaction.Invoke(null);
        }
        /// <summary>
        /// 切换键盘
        /// </summary>
        /// <param name="type">想要切换成的键盘类型</param>
		public void ShowKeyboard(KeyboardType type){
			// Hides the upper, lower and symbol panels, shows the requested one, then always shows
			// the number and button panels. For KeyboardSymbol, the symbol, number and button
			// panels are shown; any other type shows no letter or symbol panel.
			HideKeyboard ();

			switch(type){
			case KeyboardType.KeyboardLowerLetter:
				keyValuePairs [KeyboardType.KeyboardLowerLetter].Show ();
				break;
			case KeyboardType.KeyboardUpperLetter:
				keyValuePairs [KeyboardType.KeyboardUpperLetter].Show ();
				break;
			case KeyboardType.KeyboardSymbol:
				keyValuePairs [KeyboardType.KeyboardSymbol].Show ();
				break;
			default:
				break;
			}
			keyValuePairs [KeyboardType.KeyboardNumber].Show ();

                keyValuePairs[KeyboardType.keyboardBtn].Show();
            }

		private void HideKeyboard(){
			// Leaves the number and button panels untouched.
			keyValuePairs [KeyboardType.KeyboardUpperLetter].Hide ();
			keyValuePairs [KeyboardType.KeyboardLowerLetter].Hide ();
			keyValuePairs [KeyboardType.KeyboardSymbol].Hide ();
        }

    }
}
