/*
 * Drives a row of two area-code entries in a selection list. Init wires each entry's MenuButton so
 * that selecting it turns its Toggle on and hovering shows or hides its highlight Image. Both
 * toggles join a shared ToggleGroup. Each RefreshAreaPrefab call fills the first empty slot with
 * an area's label and a Toggle listener. When a toggle turns on, that listener wraps the toggle
 * and its code in a ClickAreaDate and passes it to the caller's action.
 */
using Newtonsoft.Json;
using static ValleTra.DordatorVideo;
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using VRStandardAssets.Utils;
using static ValleTra.YKUI.YK_LoginWork;

namespace ValleTra.YKUI
{
    public class AreaPrefabView : MonoBehaviour
    {
        /// <summary>
        /// Set once slot 1 has been filled, and nothing in this class clears it, so the slot and
        /// its Toggle listener are set up at most once.
        /// </summary>
        bool is_FinishPrefab1;

        bool is_FinishPrefab2;

        public GameObject AreaPrefab1;
        public Text areaPrefabText1;
        public Image areaPrefabImage1;
        public MenuButton areaMenuButton1;
        public VRInteractiveItem areaVRInteractiv1;
        public Toggle areaPrefabToggle1;
        Action<object> clickAction1;


        public GameObject AreaPrefab2;
        public Text areaPrefabText2;
        public Image areaPrefabImage2;
        public MenuButton areaMenuButton2;
        public VRInteractiveItem areaVRInteractiv2;
        public Toggle areaPrefabToggle2;
        Action<object> clickAction2;

        bool is_OnFoucus;

        /// <summary>
        /// True after two RefreshAreaPrefab calls have filled both slots, which tells the caller
        /// this row is full.
        /// </summary>
        public bool Is_Finish
        {
            get {return is_FinishPrefab1 && is_FinishPrefab2;
            }
        }

        public void Init(ToggleGroup tempToggleGroup, VRRelyInteractiveArea tempInteractiveArea)
        {
            areaMenuButton1.SetOnSelected(areaPrefabToggle1, OnClickArea);
            areaMenuButton1.SetOnOver(areaPrefabImage1, OnOverEvent);
            areaMenuButton1.SetOnOut(areaPrefabImage1, OnOutEvent);
            areaVRInteractiv1.SetRelyArea(tempInteractiveArea);
            areaPrefabToggle1.group = tempToggleGroup;

            areaMenuButton2.SetOnSelected(areaPrefabToggle2, OnClickArea);
            areaMenuButton2.SetOnOver(areaPrefabImage2, OnOverEvent);
            areaMenuButton2.SetOnOut(areaPrefabImage2, OnOutEvent);
            areaVRInteractiv2.SetRelyArea(tempInteractiveArea);
            areaPrefabToggle2.group = tempToggleGroup;
        }

        /// <summary>
        /// Fills slot 1, or else slot 2; once both are filled, a further call changes nothing. The
        /// label is the name, a space, a plus and the code, so name "A" with acode 44 shows "A
        /// +44". Each listener captures temp, so a slot keeps reporting the code it was filled
        /// with.
        /// </summary>
        public void RefreshAreaPrefab(AreaCodeItem temp, Action<object> clickAction)
        {
            if (!is_FinishPrefab1)
            {
                clickAction1 = clickAction;
                is_FinishPrefab1 = true;
                areaPrefabText1.text = string.Format("{0} +{1}", temp.name, temp.acode);
                areaPrefabToggle1.onValueChanged.AddListener(delegate(bool selected)
                {
                    if(selected)
                    {
                        // Only a change to on fires the action. When the ToggleGroup turns the
                        // other toggle off, that raises false and is ignored.
                        ClickAreaDate clickDate = new ClickAreaDate(areaPrefabToggle1, temp.acode);
                        clickAction1(clickDate);
                    }
                }); 
                AreaPrefab1.SetActive(true);
            }
            else if(!is_FinishPrefab2)
            {
                clickAction2 = clickAction;
                is_FinishPrefab2 = true;
                areaPrefabText2.text = string.Format("{0} +{1}", temp.name, temp.acode);
                areaPrefabToggle2.onValueChanged.AddListener(delegate (bool selected)
                {
                    if (selected)
                    {
                        ClickAreaDate clickDate = new ClickAreaDate(areaPrefabToggle2, temp.acode);
                        clickAction2(clickDate);
                    }
                });
                AreaPrefab2.SetActive(true);
            }   
        }

        /// <summary>
        /// 点击区域
        /// </summary>
        public void OnClickArea(object param)
        {
            YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("login_pg", "region", "select", string.Empty);
            // param must be the Toggle passed to SetOnSelected in Init. Setting isOn raises
            // onValueChanged, which reaches the listener added in RefreshAreaPrefab.
            Toggle toggle = param as Toggle;
            toggle.isOn = true;
        }


        /// <summary>
        /// Over and out receive the highlight Image given in Init, switch it on or off, and track
        /// focus in is_OnFoucus.
        /// </summary>
        public void OnOverEvent(object param)
        {
            is_OnFoucus = true;
            Image iamgeEnter = (Image)param;
            iamgeEnter.enabled = true;
        }

        public void OnOutEvent(object param)
        {
            is_OnFoucus = false;
            Image iamgeEnter = (Image)param;
            iamgeEnter.enabled = false;
        }

        /// <summary>
        /// Hides both highlights, so an entry disabled while hovered does not come back highlighted
        /// when it is enabled again.
        /// </summary>
        private void OnDisable()
        {
            if(areaPrefabImage1.enabled)
            {
                areaPrefabImage1.enabled = false;
            }
            if (areaPrefabImage2.enabled)
            {
                areaPrefabImage2.enabled = false;
            }
        }

        /// <summary>
        /// Payload handed to the click action: the toggle that was turned on and its area code.
        /// </summary>
        public class ClickAreaDate
        {
            public Toggle btnClickToggle;
            public int acode;
            public ClickAreaDate() { }
            public ClickAreaDate(Toggle btnClickToggle, int acode)
            {
                this.btnClickToggle = btnClickToggle;
                this.acode = acode;
            }
        }
    }
}
