/*
 * Holds the parts of one episode cell in the download list, caching them in Awake from
 * GameObjectData slots 0 to 7 and fetching the Text components of the three text slots.
 */
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;
namespace ValleTra.YKUI
{
    public class GSelectionDownloadComicItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject m_bg;
        [HideInInspector]
        public GameObject m_corner_bg;
        [HideInInspector]
        public GameObject m_corner_icon_vip;
        [HideInInspector]
        public GameObject m_play_icon;
        [HideInInspector]
        public GameObject txt_corner;
        [HideInInspector]
        public Text txt_cornerText;
        [HideInInspector]
        public GameObject txt_num;
        [HideInInspector]
        public Text txt_numText;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;
        [HideInInspector]
        public GameObject m_downloadstatus;
        public object context;

        public void Awake()
        {
            // Slot indices are positional, so reordering the prefab's GameObjectData list changes
            // which object each field gets, and slots 4, 5 and 6 must carry a Text component.
            GameObjectData goCache = base.gameObject.GetComponent<GameObjectData>();
            m_bg = goCache.GameObjects[0].gameObject;
            m_corner_bg = goCache.GameObjects[1].gameObject;
            m_corner_icon_vip = goCache.GameObjects[2].gameObject;
            m_play_icon = goCache.GameObjects[3].gameObject;
            txt_corner = goCache.GameObjects[4].gameObject;
            txt_cornerText = txt_corner.GetComponent<Text>();
            txt_num = goCache.GameObjects[5].gameObject;
            txt_numText = txt_num.GetComponent<Text>();
            txt_title = goCache.GameObjects[6].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();
            m_downloadstatus = goCache.GameObjects[7].gameObject;

        }
    }
}
