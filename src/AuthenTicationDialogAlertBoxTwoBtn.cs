using UnityEngine;
using UnityEngine.UI;

public class AuthenTicationDialogAlertBoxTwoBtn : AuthenTicationDialogAlertBoxBase {


    protected override void SetButtonText(string firstBtnText, string secondBtnText, string thirdBtnText) {
        // A label like "A:B" fills the first two texts; a label without ':' goes to the third text
        // alone. A null firstBtnText throws here.
        string[] labels = firstBtnText.Split(':');
        if (labels.Length > 1) {
            if (YKMenuButtonTexts.Count > 0) {
                YKMenuButtonTexts[0].SetEnable(true);
                YKMenuButtonTexts[0].text = labels[0];
            }
            if (YKMenuButtonTexts.Count > 1) {
                YKMenuButtonTexts[1].SetEnable(true);
                YKMenuButtonTexts[1].text = labels[1];
            }
            if (YKMenuButtonTexts.Count > 2) YKMenuButtonTexts[2].SetEnable(false);
        }
        else {
            // The single-label layout is only applied when a third text exists; otherwise texts
            // keep their previous state.
            if (YKMenuButtonTexts.Count > 2) {
                YKMenuButtonTexts[0].SetEnable(false);
                YKMenuButtonTexts[1].SetEnable( false);
                YKMenuButtonTexts[2].SetEnable( true);
                YKMenuButtonTexts[2].text = firstBtnText;
            }
        }

        // secondBtnText is shown only when a fourth text is assigned.
        if (YKMenuButtonTexts.Count > 3) YKMenuButtonTexts[3].text = secondBtnText;
     }
}
