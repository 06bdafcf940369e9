/*
 * Offers a context-menu command that passes rect's GameObject, with arguments 0, 0 and true, to
 * YK_VideoMoudleTools.AddBoxColliderToUGUI, and does nothing without a rect.
 */
namespace ValleTra.UITools
{
    using UnityEngine;

    public class UIColliderGenerate : MonoBehaviour
    {
        public Transform trsLeft;
        public Transform trsRight;
        public Sprite sprite;
        public RectTransform rect;

        [ContextMenu("Try add something")]
        public void TryAddMeshCollider()
        {
            if (rect != null)
            {
                YK_VideoMoudleTools.AddBoxColliderToUGUI(rect.gameObject, 0, 0, true);
            }
        }
    }
}
