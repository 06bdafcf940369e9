/*
 * Holds the item pool and exit button that HallAllSelectCtrl uses.
 */
using UnityEngine;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class HallAllSelectView : MonoBehaviour
    {
        public GameObjectPool _gameObjectPool;
        public MenuButton exitButton;
    }
}
