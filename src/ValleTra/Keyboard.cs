/*
 * One keyboard panel that owns a list of KeyboardItem keys and registers itself with
 * KeyboardManager while it is enabled. Initialize stamps the panel's keyboard type on every key,
 * binds the press, long-press and switch handlers, and sets each key up; InitEvent only rebinds
 * the handlers. Clicks are blocked or allowed by moving the panel's box collider along z.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ValleTra
{
    public class Keyboard : MonoBehaviour, ValleTra.YKUI.KeyboardManager.IKeyboard
	{
		[SerializeField] private KeyboardType mKeyboardType = KeyboardType.KeyboardLowerLetter;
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
		[SerializeField] private GameObject ownGameObject;
		[SerializeField] private BoxCollider ownBoxCollider;
		public List<KeyboardItem> m_items;
		public void Initialize(Action<KeyType, string> TempOnKeyPressEvent, Action<KeyType, string> TempOnKeyLongPressEvent, Action<KeyboardType> TempShowKeyboard)
		{
            // With no key list, both setup methods do nothing; Show, by contrast, needs m_items to
            // be set.
            if (m_items == null)
                return;
            foreach (var item in m_items)
			{
                item.KeyboardType = mKeyboardType;
                item.AddClickEvent(TempOnKeyPressEvent, TempOnKeyLongPressEvent, TempShowKeyboard);
                item.Initialize();
			}
		}
		/// <summary>
		/// Rebinds handlers without calling item.Initialize, which adds components, so it can be
		/// repeated.
		/// </summary>
		public void InitEvent(Action<KeyType, string> TempOnKeyPressEvent, Action<KeyType, string> TempOnKeyLongPressEvent, Action<KeyboardType> TempShowKeyboard)
		{
            if (m_items == null)
                return;
			foreach (var item in m_items)
			{
				item.AddClickEvent(TempOnKeyPressEvent, TempOnKeyLongPressEvent, TempShowKeyboard);
			}
		}
		public void Show()
		{
            ownGameObject.SetActive (true);
			// Every key is reset to its normal look each time the panel is shown.
			foreach (var item in m_items)
			{
                item.ResetToNormal();
			}
		}
        public void Hide()
        {
            ownGameObject.SetActive(false);
        }
        //禁止键盘按键
        public void BlockKeyboardClick()
        {
            if (ownBoxCollider != null)
            {
                ownBoxCollider.center = new Vector3(0f, 0f, -1f);
            }
        }

        public void AllowKeyboardClick()
        {
            if (ownBoxCollider != null)
            {
                ownBoxCollider.center = new Vector3(0f, 0f, 8f);
            }
        }

		void OnEnable(){
            ValleTra.YKUI.KeyboardManager.AddKeyboards(this);
		}
		void OnDisable(){
			// Clicks are restored before unregistering, so a re-enabled panel starts with its
			// collider at the allowed position.
			AllowKeyboardClick();
			ValleTra.YKUI.KeyboardManager.RemoveKeyboards(this);
		}
	}
}
