/*
 * Radio button that carries one extra object reference, VipTip.
 */
using ValleTra.YKUI;
using UnityEngine;

public class DownLoadDefinationRadioBtn : RadioButton
{
    public GameObject VipTip;
}
