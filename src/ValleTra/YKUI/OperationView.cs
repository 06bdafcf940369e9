/*
 * Holds the scene references that the operation carousel controller uses: the focus and close
 * buttons, the gaze item that raises swipe events, the card spacing, and the pool the cards come
 * from.
 */
using DG.Tweening;

using UnityEngine;
using VRStandardAssets.Utils;
using VRStandardAssets.Menu;
using static ValleTra.DordatorVideo;

namespace ValleTra.YKUI
{
    public class OperationView : MonoBehaviour
    {
        [SerializeField]
        Transform decorateTransform;

        //焦点型
        public MenuButton focusButton;

        public MenuButton closeButton;

        public VRInteractiveItem focustVRInteractiveItem;

        [SerializeField]
        float _distance;

        [SerializeField]
        GameObjectPool _gameObjectPool;


        public float Distance
        {
            get { return _distance; }
        }
        public GameObjectPool _GameObjectPool
        {
            get { return _gameObjectPool; }
        }
    }
}
