/// <summary>
/// Holds plain data classes marked [System.Serializable] that mirror the nested payloads of the
/// user-info, VIP-info, login, cookie-renew and logout responses. Each response class wraps its
/// content in its own nested Proto_Data class. UserFullInfo gathers the user record, four VIP
/// records and the sport card list data from ResponseSportCardListProto into one object.
/// PassportDefs exposes the sport AES and RSA keys, chosen by the static sport_beta flag, and the
/// BizSource constant.
/// </summary>
[System.Serializable]
public class UserInfoProto
{
    public Proto_Data data;
    public string msg;
    public string code;

    [System.Serializable]
    public class Proto_Data
    {
        public Proto_Data_UserInfo userinfo;
        public string authcookie;

        [System.Serializable]
        public class Proto_Data_UserInfo
        {
            public string uid;
            public int accountType;
            public string email;
            public int activated;

            /// <summary>
            /// 昵称
            /// </summary>
            public string nickname;
            public int gender;

            /// <summary>
            /// 头像url
            /// </summary>
            public string icon;

            /// <summary>
            /// 手机号码
            /// </summary>
            public string phone;
        }
    }
}


[System.Serializable]
public class VipInfoProto
{
    public string messageId;
    public string code;
    public string message;
    public Proto_Data data;

    [System.Serializable]
    public class Proto_Data
    {
        /// <summary>
        /// The four fields share the Proto_Data_Vip shape, so one parser or display path can handle
        /// every membership kind.
        /// </summary>
        public Proto_Data_Vip vip_info;
        public Proto_Data_Vip vip_vr_vinfo;
        public Proto_Data_Vip sport_vip;
        public Proto_Data_Vip ad_sport_vip;

		[System.Serializable]
		public class Proto_Data_VipInfo_Deadline
		{
			public ulong t;
			public string date;
		}

		[System.Serializable]
		public class Proto_Data_Vip
		{
			public string autoRenew;
			public string level;
			public int paidSign;
			public string vipType;
			public string payType;
			public string status;
			public string type;
            /// <summary>
            /// Unlike the sibling fields, surplus is held as a string, not a number, so callers
            /// must parse it before doing arithmetic.
            /// </summary>
            public string surplus;
            public int yearExpire;
            public Proto_Data_VipInfo_Deadline deadline;

            /// <summary>
            /// 会员角标
            /// </summary>
            public string superscript;
        }
    }
}

/// <summary>
/// Lacks the [System.Serializable] attribute that the proto classes carry. It only holds references
/// to pieces already parsed from separate responses, and a field may stay null if its response was
/// never merged in.
/// </summary>
public class UserFullInfo
{
	public UserInfoProto.Proto_Data.Proto_Data_UserInfo userinfo;
    public VipInfoProto.Proto_Data.Proto_Data_Vip vip_info;
    public VipInfoProto.Proto_Data.Proto_Data_Vip vip_vr_vinfo;
    public VipInfoProto.Proto_Data.Proto_Data_Vip sport_vip;
    public VipInfoProto.Proto_Data.Proto_Data_Vip ad_sport_vip;
    public ResponseSportCardListProto.ResData sportResData;
}

[System.Serializable]
public class UserLoginProto
{
    public string code;
    public Proto_Data data;
    public string msg;

    [System.Serializable]
    public class Proto_Data
    {
        public string authcookie;
    }
}

[System.Serializable]
public class UserAuthcookieRenewProto
{
    public string code;
    public string data;
    public string msg;
}

[System.Serializable]
public class UserLogoutProto
{
    public string code;
    public string msg;
}

public class PassportDefs
{
    /// <summary>
    /// Evaluated on every read and passes the negation of sport_beta. With the default false the
    /// call receives true, and setting sport_beta changes the key returned by the next read.
    /// </summary>
    public static string SportAesKey {
        get {
            return ValleTra.DordatorVideo.GetSportAesKey(!sport_beta);
        }
    }

    public static string SportRsaKey {
        get {
            return ValleTra.DordatorVideo.GetSportRsaPrivateKey(!sport_beta);
        }
    }
    /// <summary>
    /// Static and mutable, and shared by SportAesKey and SportRsaKey, so both keys switch together.
    /// </summary>
    public static bool sport_beta = false;

    /// <summary>
    /// 全部会员信息  userinfo_all	      不包含会员角标及自动续费字段
    /// 金币           userinfo_gold
    /// VIP会员未开通  userinfo_vip_none
    /// VIP会员过期    userinfo_vip_expired
    /// VIP会员生效    userinfo_vip_effect
    /// VR会员未开通   userinfo_vrvip_none
    /// VR会员生效     userinfo_vrvip_effect
    /// VR会员过期     userinfo_vrvip_expired
    /// 体育会员信息  userinfo_sport
    /// 体育会员信息  userinfo_minsport
    /// </summary>
    public static readonly string BizSource = "userinfo_vrvip";
}
