/*
 * One key of a VR keyboard. Initialize attaches the gaze and press components, the pop-up effect
 * and a MenuButton, and wires focus, select and long-press callbacks into this class;
 * AddClickEvent supplies the handlers that receive key presses. A select sends the key type and
 * its text to the press handler, switches keyboards for the Symbol, ToLower and ToUpper keys, and
 * records a statistics click. Holding Delete repeats the long-press handler every half second
 * until the hold ends or focus leaves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using System;
using System.Collections.Generic;
using ValleTra.YKUI;
using VRStandardAssets.Menu;
namespace ValleTra
{
	public class KeyboardItem : BaseController {

		private KeyboardType mKeyboardType = KeyboardType.KeyboardLowerLetter;//字母键盘类型

		public KeyboardType KeyboardType
		{
			get
			{
				return this.mKeyboardType;
			}
			set 
			{
				this.mKeyboardType = value;
			}
		}

        /* 键盘文字Text(小写) */
		public Text mText;
        /*按键类型*/
        public KeyType mKeyType;
        //控制按键高亮的Effect
        // Control the Effect of keyboard button
        private FollowAnimationEffect yKButtonPopUpEffect;

		private MenuButton mMB;  
		Image mImage;

		private VRInteractiveItem vRInteractiveItem;
		private UIEffectTools_QY.UIGradientAdvantance effect;
		/// <summary>
		/// Looked up lazily on the key image, so Initialize must have found an Image first.
		/// </summary>
		public UIEffectTools_QY.UIGradientAdvantance Effect{ get{
                if (this.effect == null)
                    this.effect = mImage.GetComponent<UIEffectTools_QY.UIGradientAdvantance>();
                return this.effect; }
		}
		bool isRegister = false;
		Coroutine tempCoroutine;
		private Action<KeyType,string> OnKeyPressEvent   ;//按下事件
		private Action<KeyType,string> OnKeyLongPressEvent;//长按事件
        private Action<KeyboardType> ShowKeyboard;
		/// <summary>
		/// Cached so that the Delete repeat loop does not allocate a new wait on each cycle.
		/// </summary>
		WaitForSeconds seconds = new WaitForSeconds (0.5f);

		//key初始化
		public void Initialize(){
			vRInteractiveItem = gameObject.AddComponent<VRInteractiveItem>();
			mImage = gameObject.GetComponent<Image>();
			if(mImage != null)
            {
				// The image stays disabled while the collider and effects are added and is enabled
				// again at the end.
				mImage.enabled = false;
				YK_VideoMoudleTools.AddBoxColliderToUGUI(gameObject,-0.08f, -0.08f);
				vRInteractiveItem.BlockRay = true;
                vRInteractiveItem.OnDown += Mousedown;

                yKButtonPopUpEffect = this.mImage.gameObject.AddComponent<FollowAnimationEffect>();
                yKButtonPopUpEffect.ScaleFactor = 1.06f;
                mMB = this.mImage.gameObject.AddComponent<MenuButton>();
                mMB.enabled = true;
                mMB.OverDuration = 1f;
                mMB.SetOnOut(null, this.OnFocusOut);
                mMB.SetOnOver(null, this.OnFocusOver);
                mImage.enabled = true;
				
			}
			mMB.SetOnSelected(null, AddSpecialSelected);
			mMB.SetLongClickEnter(null, OnLongStart);
			mMB.SetLongClickEnd(null, OnLongEnd);
		}
		void Start () {
			SetText (mText);
            OnFocusOut(null);
		}
		private void SetText(Text textTrs){
           
            if (textTrs != null)
            {
                mText = textTrs;
                yKButtonPopUpEffect.AddFollowAnimation(mText.transform);
                // Removes the two-character sequences backslash-t, backslash-n and backslash-r and
                // all spaces, then trims; a label written as a, backslash, n, space, b becomes ab.
                string[] keyupStringToEmpty = new string[] { "\\t", "\\n", "\\r", " " };
                foreach (var item in keyupStringToEmpty)
                {
                    mText.text = mText.text.Replace(item, string.Empty);
                }
                if (mText != null)
                {
                    mText.text = mText.text.Trim();
                    // Spaces were stripped above, so this one key gets its single-space label set
                    // afterwards.
                    if (mText.transform.name.Equals("keyboardSymbolText30"))
                    {
                        mText.text = " ";
                    }
                } 
            }
        }

		void OnLongStart(object param)
		{
			// Only Delete repeats, and isRegister stops a second coroutine from starting while one
			// is running; other keys treat a long press as a single select.
			if (mKeyType == KeyType.Delete) 
			{
				if (!isRegister) 
				{
					tempCoroutine = StartCoroutine (OnLongEvent());
				}
			} else 
			{
				OnSelected (null);
			}
		}
		void OnLongEnd(object param)
		{
            if (Effect != null)
                Effect.enabled = false;
            mImage.color = YKCommonUISetting.GetKeyboardBgColor(YKCommonUISetting.Status.Focused);
            yKButtonPopUpEffect.EffectTime = 0.15f;
            yKButtonPopUpEffect.OnOverButtonEvent();
			CloseLongEvent ();
		}
		void CloseLongEvent()
		{
			// The statistic is recorded only when a repeat loop was actually running, so it counts
			// finished delete holds.
			if (isRegister && tempCoroutine != null)
			{
				StopCoroutine (tempCoroutine);
				isRegister = false;
				
				YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardDel","");
				
			}
		}

		IEnumerator OnLongEvent()
		{
			isRegister = true;
			// Fires immediately on start and then every 0.5 seconds; the loop ends only through
			// StopCoroutine in CloseLongEvent.
			while (true) 
			{
				OnLongSelected (null);
				yield return  seconds;
			}
		}
		//绑定响应事件 包含 提升、按下、长按
		public void AddClickEvent(Action<KeyType,string> TempOnKeyPressEvent   , Action<KeyType,string> TempOnKeyLongPressEvent , Action<KeyboardType> TempShowKeyboard ){
			// Replaces any earlier handlers instead of adding to them.
			OnKeyPressEvent     = TempOnKeyPressEvent   ;
			OnKeyLongPressEvent = TempOnKeyLongPressEvent ;
			ShowKeyboard = TempShowKeyboard;
		}
		//任意按键在获取焦点下被按下
        public void Mousedown()
        {
            if (Effect != null)
                Effect.enabled = true;
            mImage.color = YKCommonUISetting.GetKeyboardBgColor(YKCommonUISetting.Status.Selected);
			yKButtonPopUpEffect.EffectTime = 0.1f;
			yKButtonPopUpEffect.OnOutButtonEvent();
		}

		//拖动到按钮不在范围内
		private  void OnFocusOut(object param){
			// Leaving focus also ends any Delete repeat, so moving the gaze off the key stops the
			// deletion.
			CloseLongEvent ();
            if (Effect != null)
                Effect.enabled = false;
            mImage.color = YKCommonUISetting.GetKeyboardBgColor(YKCommonUISetting.Status.Normal);
            yKButtonPopUpEffect.OnOutButtonEvent();
		}

        //设置为未选中
        //When keyboard hide, reset state to OUT
        public void ResetToNormal()
        {
            OnFocusOut(null);
        }
        //拖动到按钮在范围内
        private  void OnFocusOver(object param){
            if (Effect != null)
                Effect.enabled = false;
            mImage.color = YKCommonUISetting.GetKeyboardBgColor(YKCommonUISetting.Status.Focused);
            yKButtonPopUpEffect.OnOverButtonEvent();
			
        }

		/// <summary>
		/// 点选
		/// </summary>
		/// <param name="param">Parameter.</param>
		private  void AddSpecialSelected(object param)
		{
			if (Effect != null)
				Effect.enabled = false;
			mImage.color = YKCommonUISetting.GetKeyboardBgColor(YKCommonUISetting.Status.Focused);
			OnSelected (param);
			yKButtonPopUpEffect.EffectTime = 0.15f;
			yKButtonPopUpEffect.OnOverButtonEvent();

		}

		//点击事件
		private void OnSelected(object param){
            // Without a bound keyboard switcher nothing is sent, not even the press event, so
            // AddClickEvent must be called before use.
            if (ShowKeyboard == null)
            {
                DordatorLog.LogInfo("UNITY", "keyboard:先绑定方法");
                return;
            }
            // Switch keys still go on to send the press event below.
            switch (mKeyType)
            {
                case KeyType.Symbol: ShowKeyboard(KeyboardType.KeyboardSymbol); break;
                case KeyType.ToLower: ShowKeyboard(KeyboardType.KeyboardLowerLetter); break;
                case KeyType.ToUpper: ShowKeyboard(KeyboardType.KeyboardUpperLetter); break;
            }
			
			if(OnKeyPressEvent != null)
            {
                OnKeyPressEvent (mKeyType, mText==null?string.Empty:mText.text);
				// Statistics depend on the panel type first; the Delete and Enter branches are
				// reached only when the type is none of the letter, symbol or number keyboards.
				if (mKeyboardType == KeyboardType.KeyboardLowerLetter || mKeyboardType == KeyboardType.KeyboardUpperLetter)
				{
					if (mText != null)
					{
						if(DistinguishHotkey(mText.text))
						{
							YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardCut","");
						}
						else
						{
							YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardMain","");
						}
					}
					else
					{
						YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardMain","");
					}
				}
				else if (mKeyboardType == KeyboardType.KeyboardSymbol)
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardSymbol","");
				}
				else if (mKeyboardType == KeyboardType.KeyboardNumber)
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardNum","");
				}
				else if (mKeyType == KeyType.Delete)
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardDel","");
				}
				else if (mKeyType == KeyType.Enter)
				{
					YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg","Keyboard","keyboardEnt","");
				}
			}                  
		}

		private void OnLongSelected(object param){
			// Repeats are dropped while the MenuButton is inactive or disabled.
			if (!mMB.isActiveAndEnabled) {return;}

            if (OnKeyLongPressEvent != null) {
                OnKeyLongPressEvent (mKeyType,mText==null?string.Empty:mText.text);
            }
        }

		/// <summary>
		/// 判断是否有梯形键上的热点词
		/// </summary>
		/// <param name="temp"></param>
		/// <returns></returns>
		private bool DistinguishHotkey(string temp)
		{
			bool isHotkey = false;

			// An exact match against five fixed suffix strings, so text that merely contains one
			// of them returns false.
			switch (temp)                                                                          
			{
			case "@163.com":
				isHotkey = true;
				break;
			case "@qq.com":
				isHotkey = true;
				break;      
			case "@sina.com":
				isHotkey = true;
				break;    
			case ".com":
				isHotkey = true;
				break;     
			case ".cn":
				isHotkey = true;
				break;    	

			default:
				isHotkey = false;
				break;	

			}

			return isHotkey;
		}
	}
}
