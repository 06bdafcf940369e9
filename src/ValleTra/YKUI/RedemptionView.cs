/*
 * Holds the references that the redemption popups use: menu buttons whose list order gives their
 * select index, the countdown with its resend collider, button, image and label, and the text for
 * the phone number.
 */
using DG.Tweening;
using System.Collections.Generic;

using UnityEngine;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using static ValleTra.DordatorVideo;
using UnityEngine.UI;
using ValleTra.GALDELOR;

namespace ValleTra.YKUI
{
    public class RedemptionView : MonoBehaviour
    {
        public List<MenuButton> menuButtons;
        public CommonCountdown mCommonCountdown;
        public BoxCollider mCommonCountBoxCollider;
        public YKMenuButton mCommonCountYKMenuButton;
        public Image mCommonCountImage;
        public Text mCommonCountText;

        [SerializeField]
        Text showText;

        public string showContent = "激活码兑换短信已发送到手机号{0}，请摘下VR头显使用手机完成操作";

        public string ShowText
        {
            set
            {
                // A null or empty number leaves the text unchanged. Otherwise the number is
                // inserted into the message format written here, and showContent is not used for
                // this.
                if (!string.IsNullOrEmpty(value))
                {
                    showText.text = string.Format("激活码兑换短信已发送到手机号{0}，请点击Home键返回主界面，使用手机投屏查收短信完成操作", value);
                }
            }
        }
    }
}
