/*
 * Pairs a MessageKey with an optional payload, null when omitted, so a UI message travels as one
 * object.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
    public class UIMessageData
    {
        public MessageKey messageKey;
        public object messageContent;
        public UIMessageData(MessageKey key, object content = null)
        {
            messageKey = key;
            messageContent = content;
        }
    }
}
