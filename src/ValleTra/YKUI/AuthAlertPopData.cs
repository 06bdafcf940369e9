/*
 * Carries an authentication alert's content text plus up to three button labels and actions, on
 * top of the close callback, joystick callback and data that go to the PopViewData base.
 */
using System;

namespace ValleTra.YKUI
{
    public class AuthAlertPopData : PopViewData
    {
        public string mContent;
        public string mBtn1Text;
        /// <summary>
        /// Any of the three actions may be null; YKAuthCommonAlert checks each one before calling
        /// it.
        /// </summary>
        public Action mBtn1Call;
        public string mBtn2Text;
        public Action mBtn2Call;
        public string mBtn3Text;
        public Action mBtn3Call;

        public AuthAlertPopData(ObjectVoidCallBack onClose, object param, string content, VoidCallBack joyStickCall,
            string btn1, Action btn1Call, string btn2, Action btn2Call, string btn3, Action btn3Call, object data = null) :
            base(onClose, joyStickCall, data)
        {
            mContent = content;
            mBtn1Call = btn1Call;
            mBtn2Call = btn2Call;
            mBtn3Call = btn3Call;

            mBtn1Text = btn1;
            mBtn2Text = btn2;
            mBtn3Text = btn3;
        }
    }
}
