/*
 * Groups the UI pieces of a VIP purchase view as public inspector fields. These are the avatar,
 * name and tip, a price, menu buttons with matching images, the SMS collider and text, and loading
 * and VIP objects. It has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
	public class VipCashierView : MonoBehaviour
	{
		public RawImage m_userIcon;
		public Texture m_userDefaultTexture;
		public Text m_notLoginHint;
	    public Text m_UserName;
	    public Text m_UserTip;
	    public Text m_ShownPrice;
	    public MenuButton m_Cancel;
	    public MenuButton m_Login;
	    public MenuButton m_BindPhone;
	    public MenuButton m_GetSMS;
		public MenuButton m_Paid;

		public Image m_ImgCancel;
		public Image m_ImgLogin;
		public Image m_ImgBindPhone;
		public Image m_ImgGetSMS;
		public Image m_ImgPaid;

		public BoxCollider m_ColliderSMS;
		public Text m_TxtSMS;
		public GameObject m_Loading;
		public GameObject m_VipLogo;
	}
}
