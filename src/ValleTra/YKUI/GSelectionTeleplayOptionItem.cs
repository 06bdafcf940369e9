/*
 * Binds the parts of a TV episode option when it wakes, taking entries 0 to 7 of the
 * GameObjectData list by fixed position. Entry 0 must carry an Image, and entries 6 and 7 must
 * carry Text. The context field is a free slot for caller data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GSelectionTeleplayOptionItem
    /// </summary>
    public class GSelectionTeleplayOptionItem : MonoBehaviour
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
        public GameObject m_play_icon;
        [HideInInspector]
        public GameObject txt_corner;
        [HideInInspector]
        public Text txt_cornerText;
        [HideInInspector]
        public GameObject txt_number;
        [HideInInspector]
        public Text txt_numberText;
        public System.Object context;
        public void Awake()
        {
            // Needs at least 8 entries, in the order the assignments below read them.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            img_downloadstatus = uiData.GameObjects[0].gameObject;
            img_downloadstatusImage = img_downloadstatus.GetComponent<Image>();
            m_bg = uiData.GameObjects[1].gameObject;
            m_corner_bg = uiData.GameObjects[2].gameObject;
            m_corner_icon = uiData.GameObjects[3].gameObject;
            m_downloadling = uiData.GameObjects[4].gameObject;
            m_play_icon = uiData.GameObjects[5].gameObject;
            txt_corner = uiData.GameObjects[6].gameObject;
            txt_cornerText = txt_corner.GetComponent<Text>();
            txt_number = uiData.GameObjects[7].gameObject;
            // Index 7 is the last slot that is read.
            txt_numberText = txt_number.GetComponent<Text>();
        }
    }
}
