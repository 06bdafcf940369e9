/// <summary>
/// 奇秀送星引导
/// </summary>
using UnityEngine;
namespace ValleTra.YKUI
{
    /// <summary>
    /// A guide view loaded from the yk_showMiHandleGuide bundle. Showing and hiding only switch its
    /// game object on and off, without calling the base versions.
    /// </summary>
    public class YK_StartGuidence : YKBaseView
    {
        public YK_StartGuidence()
        {
        }
        public override string AbName
        {
            get
            {
                return "yk_showMiHandleGuide";
            }
        }
        public override string AssetName
        {
            get
            {
                return "showMiHandleGuide";
            }
        }
        public override void OnActive()
        {
            base.OnActive();
        }
        public override void OnBack()
        {
            base.OnBack();
        }
        public override void OnCreate()
        {
            // A fixed local offset, applied once when the view is created; nothing here moves the
            // view later.
            viewTransform.transform.localPosition = new Vector3(0, 0, 581);
        }
        public override void OnHide()
        {
            viewGameobject.SetActive(false);
        }
        public override void OnInactive()
        {
            base.OnInactive();
        }
        public override void OnKill()
        {
            base.OnKill();
        }
        public override void OnShow(ViewData data)
        {
            viewGameobject.SetActive(true);
        }
    }
}
