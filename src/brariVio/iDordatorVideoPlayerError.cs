/*
 * Defines error-code classes for playback and download on top of a shared SDK error-code base
 * class, plus string constants for errors the app defines itself. The module, serverCode and code
 * fields come from the base class, and the checks here treat the text "N" in them as an absent
 * value.
 */
using System;

using UnityEngine;


namespace brariVio
{
    public  class  VideoError : ValleTra.CommonSDKErrorCode
    {
        public string     errorType;
        public string     errorCode;
        public string     errorDetail;

        protected override string ErrorTag
        {
            get
            {             
                return "VideoPlayError";
            }
        }

        /// <summary>
        /// Uses the server code as the error code, and falls back to the main code when the server
        /// code is "N".
        /// </summary>
        protected override void AfterParseMainCode()
        {
            if (!serverCode.Equals("N"))
            {
                errorCode = serverCode;
            }
            else
            {
                errorCode = code;
            }
        }
    }

    public class DownloadError : ValleTra.CommonSDKErrorCode
    {


        protected override string ErrorTag
        {
            get
            {
                return "yk download";
            }
        }

        /// <summary>
        /// Returns false when the module is "N". Any other module value must be numeric, because
        /// int.Parse is used. Example: both "206" and "0206" return true.
        /// </summary>
        public bool IsCubeModule()
        {
            if (module.Equals("N"))
            {
                return false;
            }

            int modIntValue = int.Parse(module);
            return modIntValue == 206;
        }

        public bool IsBossModule()
        {
            if (module.Equals("N"))
            {
                return false;
            }

            int modIntValue = int.Parse(module);
            return modIntValue == 201;
        }

        /// <summary>
        /// Uses TryParse, so a non-numeric server code returns false instead of throwing. Returns
        /// true only for the fixed set of negative codes listed below.
        /// </summary>
        public bool IsCSBError()
        {
            if (serverCode.Equals("N"))
            {
                return false;
            }
            int iCode;
            if (!int.TryParse(serverCode, out iCode))
            {
                return false;
            }
            return iCode == -8493 || iCode == -8478 || iCode == -8479 ||
             iCode == -8480 || iCode == -8481 || iCode == -8482 || iCode == -8476 || iCode == -8477 || iCode == -9025 || iCode == -9078;
        }

        /// <summary>
        /// Compares the module as text, so "0201" passes IsBossModule but fails this check. Returns
        /// true only for the five listed server codes under module "201".
        /// </summary>
        public bool IsBossError()
        {
            if (module.Equals("201"))
            {
                if (serverCode.Equals("Q00505") || serverCode.Equals("Q00506") || serverCode.Equals("Q00504") || serverCode.Equals("Q00503") || serverCode.Equals("Q00501"))
                {
                    return true;
                }
            }
            return false;
        }


    };



    /// <summary>
    /// App-level error names kept as constants, so every caller compares against one spelling.
    /// </summary>
    public class AppDefinedVideoError
    {
        public const string ErrorUserDefinePlayErrorToRetry = "PlayErrorToRetry";
        public const string ErrorUserDefineLiveHasEnd = "LiveHasEnd";
        public const string ErrorUserDefineLiveNotStart = "LiveNotStart";
        public const string ErrorUserDefineLiveChatHasEnd = "LiveChatHasEnd";
        public const string ErrorUserDefinePayViewPreviewOver = "PreviewOver";
        public const string ErrorInteralNNN = "InternalError";
        public const string ErrorUserDefineInteractRequestError = "ErrorUserDefineInteractRequestError";
        public const string ErrorUserDefineInteractNeedCustomer = "ErrorUserDefineInteractNeedCustomer";
        public const string ErrorUserDefineInteractVersionError = "ErrorUserDefineInteractVersionError";
        public const string ErrorUserDefineInteractDiskFullError = "ErrorUserDefineInteractDiskFullError";

    }


}
