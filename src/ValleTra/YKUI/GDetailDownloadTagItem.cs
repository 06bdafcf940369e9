/*
 * UI tag item whose Awake takes the first GameObjectData slot as the tag object and caches its
 * Text component for other code to set.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
namespace ValleTra.YKUI
{
    public class GDetailDownloadTagItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject txt_tag;
        [HideInInspector]
        public Text txt_tagText;
        public object context;

        public void Awake()
        {
            GameObjectData goCache = base.gameObject.GetComponent<GameObjectData>();
            txt_tag = goCache.GameObjects[0].gameObject;
            txt_tagText = txt_tag.GetComponent<Text>();

        }
    }
}
