using UnityEngine.UI;

namespace ValleTra
{
    /// <summary>
    /// The input field of the world-space panels; onValueChange is the name its callers use for
    /// the value-changed event.
    /// </summary>
    public class InputFieldThreeD : InputField
    {
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }
    }
}
