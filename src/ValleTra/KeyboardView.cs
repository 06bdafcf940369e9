/*
 * Holds the keyboard panels and close button the keyboard controller reads.
 */
using System.Collections.Generic;
using UnityEngine;
using VRStandardAssets.Menu;

namespace ValleTra
{
    public class KeyboardView : MonoBehaviour
    {
        public List<Keyboard> keyboards;
        public MenuButton KeyboardBtnClose;
 }
}
