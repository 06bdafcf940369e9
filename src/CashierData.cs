/*
 * Pop-view payload for a cashier dialog: it passes the close callback and param to PopViewData and
 * adds public fields for the dialog to read, such as prices, ids, title and an FC_Type selector.
 */
using ValleTra.YKUI;
using UnityEngine;

public class CashierData : PopViewData
{
    public CashierData(ObjectVoidCallBack closeCallback, object param = null)
        : base(closeCallback, param)
    {
    }

    public CashierType tp;

    public CashierSMSPara.FC_Type fc;

    public int selectedTab;

    public string videoname;

    public string validTime;

    public int commonPrice;

    public int vipPrice;

    public int userPrice;

    public string aid;

    public string pid;

    public string title;

    public bool isLive;

    public bool mDiamondDisabled;

    public CashierAction cashierAction;

    public Quaternion initRotation = Quaternion.identity;

    public string customFC = string.Empty;
}
