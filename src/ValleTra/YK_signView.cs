/*
 * Gives the sign-in panel typed access to the widgets under its "yk_signInBg" child, which hold an
 * account form and a phone form behind two tabs. Each property finds its widget by a fixed child
 * path the first time it is read and caches it in a private field, so later reads skip the search.
 * Many lookups go through other properties (Mtransform, AccountNumberTextures, PhoneTransform, the
 * button properties), so the first read of a leaf resolves its parents too. If a path is missing,
 * Find returns null and the chained GetComponent or gameObject call throws. If only the component
 * is missing, the getter returns null and searches again on the next read.
 */
using Newtonsoft.Json;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;
using ValleTra.GALDELOR;

namespace ValleTra
{
	public class YK_signView : MonoBehaviour
	{
		
		/// <summary>
		/// Root of every other lookup in this class; a plain name is searched only among direct
		/// children, so "yk_signInBg" must stay directly under this object.
		/// </summary>
		public Transform Mtransform
		{
			get
			{
				if (this.mtransform == null)
				{
					this.mtransform = base.transform.Find("yk_signInBg");
				}
				return this.mtransform;
			}
		}

		
		public Text ErrorTips
		{
			get
			{
				if (this.mErrorTips == null)
				{
					this.mErrorTips = this.Mtransform.Find("errorText").GetComponent<Text>();
				}
				return this.mErrorTips;
			}
		}

		
		/// <summary>
		/// ToggleGroup on the "signInTab" node, which also parents both tab buttons and both tab
		/// labels.
		/// </summary>
		public ToggleGroup SignInTabGroup
		{
			get
			{
				if (this.signInTabGroup == null)
				{
					this.signInTabGroup = this.Mtransform.Find("signInTab").GetComponent<ToggleGroup>();
				}
				return this.signInTabGroup;
			}
		}

		
		/// <summary>
		/// The account tab resolves to "signInTab2Bg" and is cached in signInTab1; SignPhone does
		/// the reverse, so field numbers and child names do not line up.
		/// </summary>
		public YKButton SignAccount
		{
			get
			{
				if (this.signInTab1 == null)
				{
					this.signInTab1 = this.Mtransform.Find("signInTab/signInTab2Bg").GetComponent<YKButton>();
				}
				return this.signInTab1;
			}
		}

		
		/// <summary>
		/// Read through SignAccount, so the tab button is resolved first and the Image comes from
		/// that same object.
		/// </summary>
		public Image AccountImage
		{
			get
			{
				if (this.accountImage == null)
				{
					this.accountImage = this.SignAccount.GetComponent<Image>();
				}
				return this.accountImage;
			}
		}

		
		/// <summary>
		/// Account tab label at "signInTab2Text", the partner of the "signInTab2Bg" button.
		/// </summary>
		public Text AccountText
		{
			get
			{
				if (this.accountText == null)
				{
					this.accountText = this.Mtransform.Find("signInTab/signInTab2Text").GetComponent<Text>();
				}
				return this.accountText;
			}
		}

		
		/// <summary>
		/// Phone tab button at "signInTab1Bg", cached in signInTab2.
		/// </summary>
		public YKButton SignPhone
		{
			get
			{
				if (this.signInTab2 == null)
				{
					this.signInTab2 = this.Mtransform.Find("signInTab/signInTab1Bg").GetComponent<YKButton>();
				}
				return this.signInTab2;
			}
		}

		
		public Image SignImage
		{
			get
			{
				if (this.signImage == null)
				{
					this.signImage = this.SignPhone.GetComponent<Image>();
				}
				return this.signImage;
			}
		}

		
		/// <summary>
		/// Phone tab label at "signInTab1Text".
		/// </summary>
		public Text PhoneText
		{
			get
			{
				if (this.phoneText == null)
				{
					this.phoneText = this.Mtransform.Find("signInTab/signInTab1Text").GetComponent<Text>();
				}
				return this.phoneText;
			}
		}

		
		/// <summary>
		/// Container of the account form; AccountNumberTextures and AccountNumberText search under
		/// the same "accountNumber" path but do not go through this property.
		/// </summary>
		public GameObject AccountNumber
		{
			get
			{
				if (this.accountNumber == null)
				{
					this.accountNumber = this.Mtransform.Find("accountNumber").gameObject;
				}
				return this.accountNumber;
			}
		}

		
		/// <summary>
		/// Subtree with the account form's graphics, buttons and inputs; most account lookups start
		/// here, so renaming it breaks all of them.
		/// </summary>
		public Transform AccountNumberTextures
		{
			get
			{
				if (this.accountNumberTextures == null)
				{
					this.accountNumberTextures = this.Mtransform.Find("accountNumber/accountNumberTextures");
				}
				return this.accountNumberTextures;
			}
		}

		
		/// <summary>
		/// Separate subtree with the account form's labels, searched by SignInBtn_Text and
		/// AccountNumberVerificationText.
		/// </summary>
		public Transform AccountNumberText
		{
			get
			{
				if (this.accountNumberText == null)
				{
					this.accountNumberText = this.Mtransform.Find("accountNumber/accountNumberText");
				}
				return this.accountNumberText;
			}
		}

		
		/// <summary>
		/// Background image "accountNumberBg" under AccountNumberTextures.
		/// </summary>
		public Image SignBg
		{
			get
			{
				if (this.m_signBg == null)
				{
					this.m_signBg = this.AccountNumberTextures.Find("accountNumberBg").GetComponent<Image>();
				}
				return this.m_signBg;
			}
		}

		
		/// <summary>
		/// Taken from SignBg, so the first read resolves Mtransform, then AccountNumberTextures,
		/// then SignBg.
		/// </summary>
		public RectTransform SignRectTransform
		{
			get
			{
				if (this.m_signRectTransform == null)
				{
					this.m_signRectTransform = this.SignBg.GetComponent<RectTransform>();
				}
				return this.m_signRectTransform;
			}
		}

		
		/// <summary>
		/// Account sign-in button; LoginInEnable, LoginInUI and LoginInImage are components read
		/// from this same object.
		/// </summary>
		public YKButton LoginInBtn
		{
			get
			{
				if (this.mLoginInBtn == null)
				{
					this.mLoginInBtn = this.AccountNumberTextures.Find("accountNumberSignInBtnBg").GetComponent<YKButton>();
				}
				return this.mLoginInBtn;
			}
		}

		
		/// <summary>
		/// BoxCollider on the account sign-in button; if the object has none, null is returned and
		/// the search repeats on every read.
		/// </summary>
		public BoxCollider LoginInEnable
		{
			get
			{
				if (this.mLoginInEnable == null)
				{
					this.mLoginInEnable = this.LoginInBtn.GetComponent<BoxCollider>();
				}
				return this.mLoginInEnable;
			}
		}

		
		public UIEffectTools_QY.UIGradientAdvantance LoginInUI
		{
			get
			{
				if (this.mLoginInUI == null)
				{
					this.mLoginInUI = this.LoginInBtn.GetComponent<UIEffectTools_QY.UIGradientAdvantance>();
				}
				return this.mLoginInUI;
			}
		}

		
		public Image LoginInImage
		{
			get
			{
				if (this.mLoginInImage == null)
				{
					this.mLoginInImage = this.LoginInBtn.GetComponent<Image>();
				}
				return this.mLoginInImage;
			}
		}

		
		/// <summary>
		/// Caption of the account sign-in button, kept in the text subtree rather than beside the
		/// button.
		/// </summary>
		public Text SignInBtn_Text
		{
			get
			{
				if (this.signInBtn_Text == null)
				{
					this.signInBtn_Text = this.AccountNumberText.Find("accountNumberSignInBtnText").GetComponent<Text>();
				}
				return this.signInBtn_Text;
			}
		}

		
		/// <summary>
		/// Verification group under the graphics subtree; its label is the separate
		/// AccountNumberVerificationText object.
		/// </summary>
		public GameObject VerificationPanel
		{
			get
			{
				if (this.mVerificationPanel == null)
				{
					this.mVerificationPanel = this.AccountNumberTextures.Find("accountNumberVerification").gameObject;
				}
				return this.mVerificationPanel;
			}
		}

		
		public GameObject AccountNumberVerificationText
		{
			get
			{
				if (this.accountNumberVerificationText == null)
				{
					this.accountNumberVerificationText = this.AccountNumberText.Find("accountNumberVerificationText").gameObject;
				}
				return this.accountNumberVerificationText;
			}
		}

		
		/// <summary>
		/// Delete icon inside the account field's background, a sibling of the AccountInput object.
		/// </summary>
		public MenuButton ClearNameBtn
		{
			get
			{
				if (this.mClearNameBtn == null)
				{
					this.mClearNameBtn = this.AccountNumberTextures.Find("accountNumberAccountBg/accountNumberAccounDeleteIcon").GetComponent<MenuButton>();
				}
				return this.mClearNameBtn;
			}
		}

		
		/// <summary>
		/// Delete icon inside the password field's background, a sibling of the PSWDInput object.
		/// </summary>
		public MenuButton ClearPSWDBtn
		{
			get
			{
				if (this.mClearPSWDBtn == null)
				{
					this.mClearPSWDBtn = this.AccountNumberTextures.Find("accountNumberPasswordBg/accountNumberPasswordDeleteIcon").GetComponent<MenuButton>();
				}
				return this.mClearPSWDBtn;
			}
		}

		
		/// <summary>
		/// Icon in the verification group, next to the image behind GifImageComponent.
		/// </summary>
		public MenuButton RefreshVerficationCode
		{
			get
			{
				if (this.mRefreshVerCode == null)
				{
					this.mRefreshVerCode = this.AccountNumberTextures.Find("accountNumberVerification/accountNumberVerificationIcon").GetComponent<MenuButton>();
				}
				return this.mRefreshVerCode;
			}
		}

		
		/// <summary>
		/// Nested one level deeper than the icon above, inside "accountNumberVerificationBg1"
		/// together with VerificationInput.
		/// </summary>
		public MenuButton ClearVerCode
		{
			get
			{
				if (this.mClearVerCode == null)
				{
					this.mClearVerCode = this.AccountNumberTextures.Find("accountNumberVerification/accountNumberVerificationBg1/accountNumberVerificationDeleteIcon").GetComponent<MenuButton>();
				}
				return this.mClearVerCode;
			}
		}

		
		/// <summary>
		/// Account input field; AccountBtn reads a MenuButton from this same GameObject.
		/// </summary>
		public InputFieldThreeD AccountInput
		{
			get
			{
				if (this.mAccountInput == null)
				{
					this.mAccountInput = this.AccountNumberTextures.Find("accountNumberAccountBg/accountNumberAccountInput").GetComponent<InputFieldThreeD>();
				}
				return this.mAccountInput;
			}
		}

		
		/// <summary>
		/// Password input field; PSWDBtn reads a MenuButton from this same GameObject.
		/// </summary>
		public InputFieldThreeD PSWDInput
		{
			get
			{
				if (this.mPSWDInput == null)
				{
					this.mPSWDInput = this.AccountNumberTextures.Find("accountNumberPasswordBg/accountNumberPasswordInput").GetComponent<InputFieldThreeD>();
				}
				return this.mPSWDInput;
			}
		}

		
		public InputFieldThreeD VerificationInput
		{
			get
			{
				if (this.mVerificationInput == null)
				{
					this.mVerificationInput = this.AccountNumberTextures.Find("accountNumberVerification/accountNumberVerificationBg1/accountNumberVerificationInput").GetComponent<InputFieldThreeD>();
				}
				return this.mVerificationInput;
			}
		}

		
		/// <summary>
		/// Reached through AccountInput, so the input and its MenuButton always come from one
		/// GameObject; PSWDBtn and VerificationBtn follow the same pattern.
		/// </summary>
		public MenuButton AccountBtn
		{
			get
			{
				if (this.mAccountBtn == null)
				{
					this.mAccountBtn = this.AccountInput.gameObject.GetComponent<MenuButton>();
				}
				return this.mAccountBtn;
			}
		}

		
		public MenuButton PSWDBtn
		{
			get
			{
				if (this.mPSWDBtn == null)
				{
					this.mPSWDBtn = this.PSWDInput.gameObject.GetComponent<MenuButton>();
				}
				return this.mPSWDBtn;
			}
		}

		
		public MenuButton VerificationBtn
		{
			get
			{
				if (this.mVerificationBtn == null)
				{
					this.mVerificationBtn = this.VerificationInput.gameObject.GetComponent<MenuButton>();
				}
				return this.mVerificationBtn;
			}
		}

		
		/// <summary>
		/// GifImage at "accountNumberVerificationIPhoto" inside the verification group.
		/// </summary>
		public GifImage GifImageComponent
		{
			get
			{
				if (this.mGifImageComponent == null)
				{
					this.mGifImageComponent = this.AccountNumberTextures.Find("accountNumberVerification/accountNumberVerificationIPhoto").GetComponent<GifImage>();
				}
				return this.mGifImageComponent;
			}
		}

		
		/// <summary>
		/// Text at "labelText" directly under Mtransform, outside both forms.
		/// </summary>
		public Text DORDATORTips
		{
			get
			{
				if (this.mDORDATORTips == null)
				{
					this.mDORDATORTips = this.Mtransform.Find("labelText").GetComponent<Text>();
				}
				return this.mDORDATORTips;
			}
		}

		
		/// <summary>
		/// Root of the phone form, a direct child of Mtransform; every phone lookup below searches
		/// under it.
		/// </summary>
		public Transform PhoneTransform
		{
			get
			{
				if (this.phoneTransform == null)
				{
					this.phoneTransform = this.Mtransform.Find("telephoneNumber");
				}
				return this.phoneTransform;
			}
		}

		
		/// <summary>
		/// Despite its name, this is the Image on the area-code button from TelephoneAreaBtnBg, not
		/// on the "telephoneNumberTelephoneAreaTips" object behind TelephoneLoginArea.
		/// </summary>
		public Image TelephoneNumberTelephoneAreaTipsImage
		{
			get
			{
				if (this.telephoneNumberTelephoneAreaTipsImage == null)
				{
					this.telephoneNumberTelephoneAreaTipsImage = this.TelephoneAreaBtnBg.GetComponent<Image>();
				}
				return this.telephoneNumberTelephoneAreaTipsImage;
			}
		}

		
		public MenuButton TelephoneAreaBtnBg
		{
			get
			{
				if (this.telephoneAreaBtnBg == null)
				{
					this.telephoneAreaBtnBg = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberTelephoneAreaBtnBg").GetComponent<MenuButton>();
				}
				return this.telephoneAreaBtnBg;
			}
		}

		
		/// <summary>
		/// MenuButton on the phone-number input object; TelephoneInput reads the InputFieldThreeD
		/// from the same path.
		/// </summary>
		public MenuButton TelephoneNumberTelephoneBgInput
		{
			get
			{
				if (this.telephoneNumberTelephoneBgInput == null)
				{
					this.telephoneNumberTelephoneBgInput = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberTelephoneBg/telephoneNumberTelephoneBgInput").GetComponent<MenuButton>();
				}
				return this.telephoneNumberTelephoneBgInput;
			}
		}

		
		/// <summary>
		/// Delete icon beside the phone-number input inside "telephoneNumberTelephoneBg".
		/// </summary>
		public MenuButton TelephoneDeleteIcon
		{
			get
			{
				if (this.telephoneDeleteIcon == null)
				{
					this.telephoneDeleteIcon = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberTelephoneBg/telephoneNumberTelephoneDeleteIcon").GetComponent<MenuButton>();
				}
				return this.telephoneDeleteIcon;
			}
		}

		
		/// <summary>
		/// MenuButton on the phone verification input; TelephoneVerificationt reads the
		/// InputFieldThreeD from the same path.
		/// </summary>
		public MenuButton TelephoneVerificationBgInput
		{
			get
			{
				if (this.telephoneVerificationBgInput == null)
				{
					this.telephoneVerificationBgInput = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberVerificationBg/telephoneNumberVerificationBgInput").GetComponent<MenuButton>();
				}
				return this.telephoneVerificationBgInput;
			}
		}

		
		/// <summary>
		/// Verification button of the phone form; MCommonCountdown, TelephoneVerificationImage and
		/// TelephoneVerificationUI all come from this same object.
		/// </summary>
		public MenuButton TelephoneVerificationBtnBg
		{
			get
			{
				if (this.telephoneVerificationBtnBg == null)
				{
					this.telephoneVerificationBtnBg = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberVerificationBtnBg").GetComponent<MenuButton>();
				}
				return this.telephoneVerificationBtnBg;
			}
		}

		
		/// <summary>
		/// Searches the same path as TelephoneVerificationBtnBg instead of reusing it, so the two
		/// caches fill on their own.
		/// </summary>
		public CommonCountdown MCommonCountdown
		{
			get
			{
				if (this.mCommonCountdown == null)
				{
					this.mCommonCountdown = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberVerificationBtnBg").GetComponent<CommonCountdown>();
				}
				return this.mCommonCountdown;
			}
		}

		
		public Image TelephoneVerificationImage
		{
			get
			{
				if (this.telephoneVerificationImage == null)
				{
					this.telephoneVerificationImage = this.TelephoneVerificationBtnBg.GetComponent<Image>();
				}
				return this.telephoneVerificationImage;
			}
		}

		
		public UIEffectTools_QY.UIGradientAdvantance TelephoneVerificationUI
		{
			get
			{
				if (this.telephoneVerificationUI == null)
				{
					this.telephoneVerificationUI = this.TelephoneVerificationBtnBg.GetComponent<UIEffectTools_QY.UIGradientAdvantance>();
				}
				return this.telephoneVerificationUI;
			}
		}

		
		/// <summary>
		/// Delete icon beside the phone verification input inside "telephoneNumberVerificationBg".
		/// </summary>
		public MenuButton TelephoneVerificationDeleteIcon
		{
			get
			{
				if (this.telephoneVerificationDeleteIcon == null)
				{
					this.telephoneVerificationDeleteIcon = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberVerificationBg/telephoneNumberVerificationDeleteIcon").GetComponent<MenuButton>();
				}
				return this.telephoneVerificationDeleteIcon;
			}
		}

		
		/// <summary>
		/// Phone sign-in button; TelephoneSignInEnable, TelephoneSignInImage and TelephoneInUI are
		/// read from this object.
		/// </summary>
		public YKButton TelephoneSignInBtnBg
		{
			get
			{
				if (this.telephoneSignInBtnBg == null)
				{
					this.telephoneSignInBtnBg = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberSignInBtnBg").GetComponent<YKButton>();
				}
				return this.telephoneSignInBtnBg;
			}
		}

		
		public BoxCollider TelephoneSignInEnable
		{
			get
			{
				if (this.telephoneSignInEnable == null)
				{
					this.telephoneSignInEnable = this.TelephoneSignInBtnBg.GetComponent<BoxCollider>();
				}
				return this.telephoneSignInEnable;
			}
		}

		
		public Image TelephoneSignInImage
		{
			get
			{
				if (this.telephoneSignInImage == null)
				{
					this.telephoneSignInImage = this.TelephoneSignInBtnBg.GetComponent<Image>();
				}
				return this.telephoneSignInImage;
			}
		}

		
		public UIEffectTools_QY.UIGradientAdvantance TelephoneInUI
		{
			get
			{
				if (this.mTelephoneInUI == null)
				{
					this.mTelephoneInUI = this.TelephoneSignInBtnBg.GetComponent<UIEffectTools_QY.UIGradientAdvantance>();
				}
				return this.mTelephoneInUI;
			}
		}

		
		/// <summary>
		/// Phone form labels sit under "telephoneNumberText", apart from the
		/// "telephoneNumberTextures" subtree holding its buttons and inputs.
		/// </summary>
		public Text TelephoneNumberTelephoneAreaBtnText
		{
			get
			{
				if (this.telephoneNumberTelephoneAreaBtnText == null)
				{
					this.telephoneNumberTelephoneAreaBtnText = this.PhoneTransform.Find("telephoneNumberText/telephoneNumberTelephoneAreaBtnText").GetComponent<Text>();
				}
				return this.telephoneNumberTelephoneAreaBtnText;
			}
		}

		
		public Text TelephoneSignInBtnText
		{
			get
			{
				if (this.telephoneSignInBtnText == null)
				{
					this.telephoneSignInBtnText = this.PhoneTransform.Find("telephoneNumberText/telephoneNumberSignInBtnText").GetComponent<Text>();
				}
				return this.telephoneSignInBtnText;
			}
		}

		
		public Text TelephoneNumberVerificationBtnText
		{
			get
			{
				if (this.telephoneNumberVerificationBtnText == null)
				{
					this.telephoneNumberVerificationBtnText = this.PhoneTransform.Find("telephoneNumberText/telephoneNumberVerificationBtnText").GetComponent<Text>();
				}
				return this.telephoneNumberVerificationBtnText;
			}
		}

		
		/// <summary>
		/// Same GameObject as TelephoneNumberTelephoneBgInput, read here as InputFieldThreeD.
		/// </summary>
		public InputFieldThreeD TelephoneInput
		{
			get
			{
				if (this.mTelephoneInput == null)
				{
					this.mTelephoneInput = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberTelephoneBg/telephoneNumberTelephoneBgInput").GetComponent<InputFieldThreeD>();
				}
				return this.mTelephoneInput;
			}
		}

		
		/// <summary>
		/// Same GameObject as TelephoneVerificationBgInput, read here as InputFieldThreeD.
		/// </summary>
		public InputFieldThreeD TelephoneVerificationt
		{
			get
			{
				if (this.mTelephoneVerification == null)
				{
					this.mTelephoneVerification = this.PhoneTransform.Find("telephoneNumberTextures/telephoneNumberVerificationBg/telephoneNumberVerificationBgInput").GetComponent<InputFieldThreeD>();
				}
				return this.mTelephoneVerification;
			}
		}

		
		/// <summary>
		/// BoxCollider of the phone verification input, reached through TelephoneVerificationt.
		/// </summary>
		public BoxCollider TelephoneBoxCollider
		{
			get
			{
				if (this.mTelephoneBoxCollider == null)
				{
					this.mTelephoneBoxCollider = this.TelephoneVerificationt.GetComponent<BoxCollider>();
				}
				return this.mTelephoneBoxCollider;
			}
		}

		
		/// <summary>
		/// LoginAreaView on "telephoneNumberTelephoneAreaTips", a direct child of Mtransform rather
		/// than part of the phone form.
		/// </summary>
		public LoginAreaView TelephoneLoginArea
		{
			get
			{
				if (this.telephoneLoginArea == null)
				{
					this.telephoneLoginArea = this.Mtransform.Find("telephoneNumberTelephoneAreaTips").GetComponent<LoginAreaView>();
				}
				return this.telephoneLoginArea;
			}
		}

		
		/// <summary>
		/// Each cache below starts null and is filled by its property on first read; nothing here
		/// clears them, so a target is searched again only after Unity reports it destroyed.
		/// </summary>
		private Transform mtransform;

		
		private Text mErrorTips;

		
		private ToggleGroup signInTabGroup;

		
		/// <summary>
		/// Holds the account tab button (SignAccount), not the phone one.
		/// </summary>
		private YKButton signInTab1;

		
		private Image accountImage;

		
		private Text accountText;

		
		/// <summary>
		/// Holds the phone tab button (SignPhone).
		/// </summary>
		private YKButton signInTab2;

		
		private Image signImage;

		
		private Text phoneText;

		
		private GameObject accountNumber;

		
		private Transform accountNumberTextures;

		
		private Transform accountNumberText;

		
		private Image m_signBg;

		
		private RectTransform m_signRectTransform;

		
		private YKButton mLoginInBtn;

		
		private BoxCollider mLoginInEnable;

		
		private UIEffectTools_QY.UIGradientAdvantance mLoginInUI;

		
		private Image mLoginInImage;

		
		private Text signInBtn_Text;

		
		private GameObject mVerificationPanel;

		
		private GameObject accountNumberVerificationText;

		
		private MenuButton mClearNameBtn;

		
		private MenuButton mClearPSWDBtn;

		
		private MenuButton mRefreshVerCode;

		
		private MenuButton mClearVerCode;

		
		private InputFieldThreeD mAccountInput;

		
		private InputFieldThreeD mPSWDInput;

		
		private InputFieldThreeD mVerificationInput;

		
		private MenuButton mAccountBtn;

		
		private MenuButton mPSWDBtn;

		
		private MenuButton mVerificationBtn;

		
		private GifImage mGifImageComponent;

		
		private Text mDORDATORTips;

		
		private Transform phoneTransform;

		
		private Image telephoneNumberTelephoneAreaTipsImage;

		
		private MenuButton telephoneAreaBtnBg;

		
		/// <summary>
		/// Shares its GameObject with mTelephoneInput through a different component.
		/// </summary>
		private MenuButton telephoneNumberTelephoneBgInput;

		
		private MenuButton telephoneDeleteIcon;

		
		private MenuButton telephoneVerificationBgInput;

		
		/// <summary>
		/// Shares its GameObject with mCommonCountdown, which is searched and cached separately.
		/// </summary>
		private MenuButton telephoneVerificationBtnBg;

		
		private CommonCountdown mCommonCountdown;

		
		private Image telephoneVerificationImage;

		
		private UIEffectTools_QY.UIGradientAdvantance telephoneVerificationUI;

		
		private MenuButton telephoneVerificationDeleteIcon;

		
		private YKButton telephoneSignInBtnBg;

		
		private BoxCollider telephoneSignInEnable;

		
		private Image telephoneSignInImage;

		
		private UIEffectTools_QY.UIGradientAdvantance mTelephoneInUI;

		
		private Text telephoneNumberTelephoneAreaBtnText;

		
		private Text telephoneSignInBtnText;

		
		private Text telephoneNumberVerificationBtnText;

		
		private InputFieldThreeD mTelephoneInput;

		
		private InputFieldThreeD mTelephoneVerification;

		
		private BoxCollider mTelephoneBoxCollider;

		
		private LoginAreaView telephoneLoginArea;
	}
}
