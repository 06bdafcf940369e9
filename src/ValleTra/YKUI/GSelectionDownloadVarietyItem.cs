/*
 * Binds the parts of a variety-show download item when it wakes, taking entries 0 to 12 of the
 * GameObjectData list by fixed position. Only the three text entries, at indices 10, 11 and 12,
 * are also asked for a Text component. The others are kept as plain objects, presumably for
 * toggling on and off by callers. The context field is a free slot for caller data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GSelectionDownloadVarietyItem
    /// </summary>
    public class GSelectionDownloadVarietyItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject m_bg;
        [HideInInspector]
        public GameObject m_corner_bg;
        [HideInInspector]
        public GameObject m_corner_icon;
        [HideInInspector]
        public GameObject m_defaultLogo;
        [HideInInspector]
        public GameObject m_downloadling;
        [HideInInspector]
        public GameObject m_downloadstatus;
        [HideInInspector]
        public GameObject m_photo;
        [HideInInspector]
        public GameObject m_plat_mask;
        [HideInInspector]
        public GameObject m_play_icon;
        [HideInInspector]
        public GameObject m_subtitle_icon;
        [HideInInspector]
        public GameObject txt_corner;
        [HideInInspector]
        public Text txt_cornerText;
        [HideInInspector]
        public GameObject txt_subtitle;
        [HideInInspector]
        public Text txt_subtitleText;
        [HideInInspector]
        public GameObject txt_title;
        [HideInInspector]
        public Text txt_titleText;
        public System.Object context;
        public void Awake()
        {
            // Needs at least 13 entries. m_defaultLogo sits at index 3 here, but at index 12 in
            // GSelectionVarietyOptionItem, so the two prefabs' lists are not interchangeable.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            m_bg = uiData.GameObjects[0].gameObject;
            m_corner_bg = uiData.GameObjects[1].gameObject;
            m_corner_icon = uiData.GameObjects[2].gameObject;
            m_defaultLogo = uiData.GameObjects[3].gameObject;
            m_downloadling = uiData.GameObjects[4].gameObject;
            m_downloadstatus = uiData.GameObjects[5].gameObject;
            m_photo = uiData.GameObjects[6].gameObject;
            m_plat_mask = uiData.GameObjects[7].gameObject;
            m_play_icon = uiData.GameObjects[8].gameObject;
            m_subtitle_icon = uiData.GameObjects[9].gameObject;
            txt_corner = uiData.GameObjects[10].gameObject;
            txt_cornerText = txt_corner.GetComponent<Text>();
            txt_subtitle = uiData.GameObjects[11].gameObject;
            txt_subtitleText = txt_subtitle.GetComponent<Text>();
            txt_title = uiData.GameObjects[12].gameObject;
            // Index 12 is the last slot that is read.
            txt_titleText = txt_title.GetComponent<Text>();
        }
    }
}
