/*
 * Holds the iOS in-app purchase types and one shared IOSIAPService reached through SharedInstance.
 * The nested enums fix the numeric codes for account status and purchase type. The login parameter
 * and user info classes convert to and from flat structs that carry the same strings, with the
 * status as an int. As a VRService, initializing and uninitializing only set mIsInitialized and
 * return 0, and Login forwards to LoginMainAccount.
 */
using System;
using UnityEngine;

namespace ValleTra
{
    public class IOSIAPService: VRService
    {
        public enum QYPayInitMode
        {
            Release,
            Test
        }
        /// <summary>
        /// The explicit values match the index list in the comments on accountStatus below, e.g.
        /// LOGINVIP is 3.
        /// </summary>
        public enum QYPayAccountStatus
        {
            NOLOGIN = 0,
            LOGINUSER = 1,
            LOGINNOCOOKIE = 2,
            LOGINVIP = 3,
            LOGINSTOPVIP = 4,
            LOGINGOLDVIP = 5,
            LOGINSILVERVIP = 6,
            LOGINPLATINUMVIP = 7
        };
        /// <summary>
        /// DordatorCredit takes the implicit value 1.
        /// </summary>
        public enum QYPayPurchaseType
        {
            VIP = 0,
            DordatorCredit,
        };
        /// <summary>
        /// Flat copy of QYPayLoginParam with the status stored as a plain int; ToCWrap fills it.
        /// </summary>
        public struct QYPayLoginParamCWrap
        {
            public String cookieKey;
            public String phoneKey;
            public String userIDKey;
            public String vipDeadlineKey;
            public String vipIconKey;
            public String vipNickKey;
            public String vipLevelKey;
            public int accountStatus;//0.NOLOGIN 1.LOGINUSER 2.LOGINNOCOOKIE 3.LOGINVIP 4.LOGINSTOPVIP 5.LOGINGOLDVIP 6.LOGINSILVERVIP 7.LOGINPLATINUMVIP
        }
        public class QYPayLoginParam
        {
            public string cookieKey;
            public string phoneKey;
            public string userIDKey;
            public string vipDeadlineKey;
            public string vipIconKey;
            public string vipNickKey;
            public string vipLevelKey;
            public QYPayAccountStatus accountStatus;
            //0.NOLOGIN 1.LOGINUSER 2.LOGINNOCOOKIE 3.LOGINVIP 4.LOGINSTOPVIP 5.LOGINGOLDVIP 6.LOGINSILVERVIP 7.LOGINPLATINUMVIP

            public QYPayLoginParamCWrap ToCWrap()
            {
                QYPayLoginParamCWrap cWrap = new QYPayLoginParamCWrap();
                cWrap.cookieKey = this.cookieKey;
                cWrap.phoneKey = this.phoneKey;
                cWrap.userIDKey = this.userIDKey;
                cWrap.vipDeadlineKey = this.vipDeadlineKey;
                cWrap.vipIconKey = this.vipIconKey;
                cWrap.vipNickKey = this.vipNickKey;
                cWrap.vipLevelKey = this.vipLevelKey;
                // Convert.ToInt32 yields the enum's underlying value, e.g. LOGINGOLDVIP becomes 5.
                cWrap.accountStatus = Convert.ToInt32(this.accountStatus);
                return cWrap;
            }
        };
        public struct QYPayUserInfoCWrap
        {
            public String cookieKey;
            public String userIDKey;
        }
        public class QYPayUserInfo
        {
            public string cookieKey;
            public string userIDKey;
            /// <summary>
            /// Copies both strings out of the struct; the class has no other constructor.
            /// </summary>
            public QYPayUserInfo(QYPayUserInfoCWrap userInfoCWrap)
            {
                this.cookieKey = userInfoCWrap.cookieKey;
                this.userIDKey = userInfoCWrap.userIDKey;
            }
        };

        /// <summary>
        /// Created once during type initialization and exposed through SharedInstance; the public
        /// constructor still allows more instances.
        /// </summary>
        private static readonly IOSIAPService mInstance = new IOSIAPService();

        public IOSIAPService()
		{

		}

        public static IOSIAPService SharedInstance
        {
            get { return mInstance; }
        }

        public void StartIAPPurchase(Action<bool, int, string> moduleCallback, Action<bool, int, string> IAPResultCallback)
        {

        }

        public void StartIAPPurchase(QYPayPurchaseType type, Action<bool, int, string> moduleCallback, Action<bool, int, string> IAPResultCallback)
        {

        }

        public void Login(QYPayLoginParam param)
        {
            LoginMainAccount(param);
        }

        public void LoginMainAccount(QYPayLoginParam param)
        {
            
        }

        public void LoginSubAccount(QYPayLoginParam param)
        {
            
        }

        public void Logout()
        {
           
        }

        public QYPayUserInfo GetSubAccountInfo()
        {
            return null;
        }

        public static void UpdateIAPLoginInfoForced(bool force)
        {
        }
       

        public void DeleteSubAccount()
        {

        }

        public void DeleteAllTransaction()
        {

        }

        public void ShowDbgInfo()
        {
        }

        #region Implementation of VRService

        /// <summary>
        /// The parameter is ignored and 0 is returned on every call.
        /// </summary>
        public override int Initialize(object param)
        {
            mIsInitialized = true;
            return 0;
        }

        public override int Uninitialize()
        {
            mIsInitialized = false;
            return 0;
        }

        #endregion
    }
}
