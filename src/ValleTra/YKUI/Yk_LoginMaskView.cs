/*
 * Holds inspector-assigned references for a mask: a collider, an image, a GameObject and a UIMask
 * layer, with no behavior of its own.
 */
using ValleTra.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class Yk_LoginMaskView : MonoBehaviour
    {
        public BoxCollider maskBoxCollider;
        public UnityEngine.UI.Image maskImage;
        public GameObject maskGameObject;
        public UIMask maskRotationLayer;
    }
}
