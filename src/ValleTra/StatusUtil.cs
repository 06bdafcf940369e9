/*
 * Maps integer video status codes to `UiStatus`: 0 is OK, 11, 13 and 36 are specific errors, and
 * any other code becomes the generic `UiStatusError`.
 */
using UnityEngine;

namespace ValleTra {
public class StatusUtil {

    public StatusUtil() {
    }

    public static UiStatus DordatorVideoStatus2UiStatus(int status) {
        switch (status) {
            case 0:
                return UiStatus.UiStatusOK;
            case 11:
                return UiStatus.UiStatusErrorConnectionLost;
            case 13:
                return UiStatus.UiStatusErrorTimeout;
            case 36:
                return UiStatus.UiStatusErrorServerInvalid;
            default:
                return UiStatus.UiStatusError;
        }
    }
}
}
