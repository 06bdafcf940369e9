/*
 * Binds the parts of a comic episode option when it wakes, taking entries 0 to 8 of the
 * GameObjectData list by fixed position. The Image and Text references are fetched from their
 * entries, so entries 0, 6, 7 and 8 must carry those components. The context field is a free slot
 * for caller data and is not used here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GSelectionComicOptionItem
    /// </summary>
    public class GSelectionComicOptionItem : MonoBehaviour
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
        public GameObject m_corner_icon_vip;
        [HideInInspector]
        public GameObject m_downloadling;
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
        public System.Object context;
        public void Awake()
        {
            // Needs at least 9 entries. Changing the list order without changing these indices
            // binds the wrong objects.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            img_downloadstatus = uiData.GameObjects[0].gameObject;
            img_downloadstatusImage = img_downloadstatus.GetComponent<Image>();
            m_bg = uiData.GameObjects[1].gameObject;
            m_corner_bg = uiData.GameObjects[2].gameObject;
            m_corner_icon_vip = uiData.GameObjects[3].gameObject;
            m_downloadling = uiData.GameObjects[4].gameObject;
            m_play_icon = uiData.GameObjects[5].gameObject;
            txt_corner = uiData.GameObjects[6].gameObject;
            txt_cornerText = txt_corner.GetComponent<Text>();
            txt_num = uiData.GameObjects[7].gameObject;
            txt_numText = txt_num.GetComponent<Text>();
            txt_title = uiData.GameObjects[8].gameObject;
            // Index 8 is the last slot that is read.
            txt_titleText = txt_title.GetComponent<Text>();
        }
    }
}
