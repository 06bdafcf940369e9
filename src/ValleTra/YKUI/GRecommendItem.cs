/*
 * Binds the parts of a recommendation card when it wakes, taking them by fixed position from the
 * GameObjectData component on the same object. Entries 0 to 10 map in order to the fields below.
 * The Text, RawImage and YKButton references are fetched from their entries, so those entries must
 * carry those components, or the fields are left null. Reordering the GameObjectData list without
 * changing the indices here would bind the wrong objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GRecommendItem
    /// </summary>
    public class GRecommendItem : MonoBehaviour
    {
        /// <summary>
        /// Hidden in the Inspector because Awake fills these fields from GameObjectData rather than
        /// from the Inspector.
        /// </summary>
        [HideInInspector]
        public GameObject m_corner_bg;
        [HideInInspector]
        public GameObject m_focus_bg;
        [HideInInspector]
        public GameObject m_mask;
        [HideInInspector]
        public GameObject m_playing;
        [HideInInspector]
        public GameObject txt_corner;
        [HideInInspector]
        public Text txt_cornerText;
        [HideInInspector]
        public GameObject txt_subtitle;
        [HideInInspector]
        public Text txt_subtitleText;
        [HideInInspector]
        public GameObject txt_title_forcus;
        [HideInInspector]
        public Text txt_title_forcusText;
        [HideInInspector]
        public GameObject txt_title_normal;
        [HideInInspector]
        public Text txt_title_normalText;
        [HideInInspector]
        public GameObject rmg_card;
        [HideInInspector]
        public RawImage rmg_cardRawImage;
        [HideInInspector]
        public GameObject ykbtn_item;
        [HideInInspector]
        public YKButton ykbtn_itemYKButton;
        [HideInInspector]
        public GameObject m_defaultLogo;
        /// <summary>
        /// Untyped slot for data that the caller attaches to this card; nothing in this class reads
        /// or writes it.
        /// </summary>
        public System.Object context;
        public void Awake()
        {
            // The GameObjectData list needs at least 11 entries. A shorter list makes the index
            // reads below throw.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            m_corner_bg = uiData.GameObjects[0].gameObject;
            m_focus_bg = uiData.GameObjects[1].gameObject;
            m_mask = uiData.GameObjects[2].gameObject;
            m_playing = uiData.GameObjects[3].gameObject;
            txt_corner = uiData.GameObjects[4].gameObject;
            txt_cornerText = txt_corner.GetComponent<Text>();
            txt_subtitle = uiData.GameObjects[5].gameObject;
            txt_subtitleText = txt_subtitle.GetComponent<Text>();
            txt_title_forcus = uiData.GameObjects[6].gameObject;
            txt_title_forcusText = txt_title_forcus.GetComponent<Text>();
            txt_title_normal = uiData.GameObjects[7].gameObject;
            txt_title_normalText = txt_title_normal.GetComponent<Text>();
            rmg_card = uiData.GameObjects[8].gameObject;
            rmg_cardRawImage = rmg_card.GetComponent<RawImage>();
            ykbtn_item = uiData.GameObjects[9].gameObject;
            ykbtn_itemYKButton = ykbtn_item.GetComponent<YKButton>();
            // Index 10 is the last slot that is read.
            m_defaultLogo = uiData.GameObjects[10].gameObject;
        }
    }
}
