/*
 * Binds the parts of a variety-show episode option when it wakes, taking entries 0 to 12 of the
 * GameObjectData list by fixed position. Entry 0 must carry an Image, and entries 9, 10 and 11
 * must carry Text. The layout is close to GSelectionDownloadVarietyItem but the order differs,
 * with the status image first and m_defaultLogo last.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GSelectionVarietyOptionItem
    /// </summary>
    public class GSelectionVarietyOptionItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject img_downloadstatus;
        [HideInInspector]
        public Image img_downloadstatusImage;
        [HideInInspector]
        public GameObject m_bg;
        [HideInInspector]
        public GameObject m_corner_bg;
        [HideInInspector]
        public GameObject m_corner_icon;
        [HideInInspector]
        public GameObject m_downloadling;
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
        [HideInInspector]
        public GameObject m_defaultLogo;
        public System.Object context;
        public void Awake()
        {
            // Needs at least 13 entries. A shorter list makes the index reads below throw.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            img_downloadstatus = uiData.GameObjects[0].gameObject;
            img_downloadstatusImage = img_downloadstatus.GetComponent<Image>();
            m_bg = uiData.GameObjects[1].gameObject;
            m_corner_bg = uiData.GameObjects[2].gameObject;
            m_corner_icon = uiData.GameObjects[3].gameObject;
            m_downloadling = uiData.GameObjects[4].gameObject;
            m_photo = uiData.GameObjects[5].gameObject;
            m_plat_mask = uiData.GameObjects[6].gameObject;
            m_play_icon = uiData.GameObjects[7].gameObject;
            m_subtitle_icon = uiData.GameObjects[8].gameObject;
            txt_corner = uiData.GameObjects[9].gameObject;
            txt_cornerText = txt_corner.GetComponent<Text>();
            txt_subtitle = uiData.GameObjects[10].gameObject;
            txt_subtitleText = txt_subtitle.GetComponent<Text>();
            txt_title = uiData.GameObjects[11].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();
            // m_defaultLogo comes last, at index 12, unlike its index 3 in the download item.
            m_defaultLogo = uiData.GameObjects[12].gameObject;
        }
    }
}
