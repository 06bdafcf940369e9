/*
 * Registers a close control with KeyboardManager while it is enabled and blocks or allows its
 * clicks by disabling or enabling its box collider; disabling the object restores the collider
 * first.
 */
using UnityEngine;
using ValleTra.YKUI;
   
namespace ValleTra.YKUI
{
    public class KeyBoardClose : MonoBehaviour, KeyboardManager.IKeyboard
    {
        public BoxCollider myboxCollider;

		public void AllowKeyboardClick(){
			myboxCollider.enabled =true;
		}

		public void BlockKeyboardClick(){
			myboxCollider.enabled =false;
		}
		void OnEnable(){
            KeyboardManager.AddKeyboards(this);
		}
		void OnDisable(){
			AllowKeyboardClick();
            KeyboardManager.RemoveKeyboards(this);
		}
	} 
}
