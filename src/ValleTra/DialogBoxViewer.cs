/*
 * Gives lazy, cached access to parts of a sign-out dialog hierarchy under this object: the head
 * icon image and the cancel and confirm buttons, each found by a fixed child path on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using ValleTra.YKUI;
namespace ValleTra
{
	public class DialogBoxViewer : MonoBehaviour
	{
		
		//头像
		private Image mHeadIcon;
		public Image HeadIcon
		{
			get
			{
				if(mHeadIcon == null)
				{
					mHeadIcon = gameObject.transform.Find ("SignOutAlertDialog/SignOutAlertDlg/signInPhotoBg/signInPhoto").GetComponent<Image>();
                    if (mHeadIcon.material != null)
                    {
                        // Gives this image its own copy of the material, so changes to it leave
                        // other users of the shared material untouched.
                        mHeadIcon.material = Instantiate(mHeadIcon.material);
                    }
				}
					
				return mHeadIcon;
			}
		}
		//取消弹框
		private GameObject mCancelButton;
		public GameObject CancelButton
		{
			get
			{
				if(mCancelButton == null)	
				{
					mCancelButton = gameObject.transform.Find("SignOutAlertDialog/SignOutAlertDlg/cancelBtn").gameObject;
				}
				return mCancelButton;
			}
		}
		//确认按钮
		private GameObject mConfirmButton;
		public GameObject ConfirmButton
		{
			get
			{
				if(mConfirmButton == null) {
					mConfirmButton = gameObject.transform.Find("SignOutAlertDialog/SignOutAlertDlg/quitBtn").gameObject;
				}
				return mConfirmButton;
			}
		}

	}
}
