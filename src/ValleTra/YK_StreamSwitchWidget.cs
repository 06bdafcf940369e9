/*
 * Holds three button widget references set in the Inspector and has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    public class YK_StreamSwitchWidget : MonoBehaviour
    {
        public YK_BtnConsoleWidget m_btnQuality01;
        public YK_BtnConsoleWidget m_btnQuality02;
        public YK_BtnConsoleWidget m_btnQuality03;
        
    }
}
