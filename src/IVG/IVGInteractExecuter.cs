/*
 * Runs interactive buttons and controls. The Find methods pick the countdown or player control out
 * of a mixed list of base controls, and the Execute methods run a button's action or a control.
 */
using IVG.Protocol;
using System.Collections.Generic;

namespace IVG
{
    public interface IVGInteractExecuter
    {
        IXVAFENProtocolInteractCtrlCountDown FindCountDownCtrl(List<IXVAFENProtocolBaseInteractCtrl> src);
        IXVAFENProtocolInteractCtrlPlayer FindPlayerCtrl(List<IXVAFENProtocolBaseInteractCtrl> src);

        void OnCountDownCtrlOver(List<IXVAFENInteractButton> buttons, IXVAFENProtocolInteractCtrlCountDown countDown);
        /// <summary>
        /// autoSelect defaults to false when omitted.
        /// </summary>
        void ExecuteAction(IXVAFENInteractButton button, bool autoSelect = false);
        void ExecuteCtrl(IXVAFENProtocolBaseInteractCtrl ctrl, bool autoSelect = false);

        bool CheckIfButtonMeetShowCondition(IXVAFENInteractButton button);
    }
}
