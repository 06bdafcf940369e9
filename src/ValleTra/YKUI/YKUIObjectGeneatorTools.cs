/*
 * Each component here sets itself up in Awake by reading the GameObjectData component on its own
 * GameObject and taking entries from its GameObjects array by fixed position. It caches those
 * objects along with the Text, Image, RawImage, YKButton or MenuButton components found on them.
 * Entries that stand for nested views are passed through AddComponentIfNotExist, so
 * GDetailedSelection and GRecommend keep typed references to their child views rather than bare
 * GameObjects. The order of the GameObjects array is the contract: each class expects a fixed
 * count of entries in a fixed order. Reordering either the array or the assignments shifts every
 * later field onto the wrong object.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    /// <summary>
    /// Expects GameObjectData to hold at least two entries: slot 0 is the m_audio_playing object
    /// and slot 1 is the track label whose Text is cached.
    /// </summary>
    public class GAudioTrackItem : MonoBehaviour
    {
        /// <summary>
        /// Hidden in the Inspector because Awake fills these fields from GameObjectData instead of
        /// from serialized values.
        /// </summary>
        [HideInInspector]
        public GameObject m_audio_playing;

        [HideInInspector]
        public GameObject txt_audio_track;

        [HideInInspector]
        public Text txt_audio_trackText;


        public object context;


        public void Awake()
        {

            // GetComponent returns null when no GameObjectData is attached, and the indexing below
            // then throws, so every prefab using this script must carry one.
            var gameObjectData = gameObject.GetComponent<GameObjectData>();

            m_audio_playing = gameObjectData.GameObjects[0].gameObject;
            txt_audio_track = gameObjectData.GameObjects[1].gameObject;
            txt_audio_trackText = txt_audio_track.GetComponent<Text>();

        }


    }

    /// <summary>
    /// Reads three slots: 0 is img_line with its Image, 1 is m_vip, and 2 is txt_title with its
    /// Text.
    /// </summary>
    public class GBrabchButtonItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject img_line;

        [HideInInspector]
        public Image img_lineImage;

        [HideInInspector]
        public GameObject m_vip;

        [HideInInspector]
        public GameObject txt_title;

        [HideInInspector]
        public Text txt_titleText;


        public object context;


        public void Awake()
        {

            var gameObjectData = gameObject.GetComponent<GameObjectData>();

            img_line = gameObjectData.GameObjects[0].gameObject;
            img_lineImage = img_line.GetComponent<Image>();
            m_vip = gameObjectData.GameObjects[1].gameObject;
            txt_title = gameObjectData.GameObjects[2].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();

        }


    }

    /// <summary>
    /// Reads twelve slots, 0 to 11; slots 3, 6, 7 and 8 become wrapper components and the rest stay
    /// GameObjects or single cached components.
    /// </summary>
    public class GDetailedSelection : MonoBehaviour
    {
        [HideInInspector]
        public GameObject btn_no_net;

        [HideInInspector]
        public GameObject btn_radio_detailed_only;

        [HideInInspector]
        public GameObject m_bg;

        [HideInInspector]
        public GDtailed m_detailed;

        [HideInInspector]
        public GameObject m_loading;

        [HideInInspector]
        public GameObject m_no_net;

        [HideInInspector]
        public GSelectionComic m_selection_comic;

        [HideInInspector]
        public GSelectionTeleplay m_selection_teleplay;

        [HideInInspector]
        public GSelectionVariety m_selection_variety;

        [HideInInspector]
        public GameObject ykbtn_radio_detailed;

        [HideInInspector]
        public YKButton ykbtn_radio_detailedYKButton;

        [HideInInspector]
        public GameObject ykbtn_radio_selection;

        [HideInInspector]
        public YKButton ykbtn_radio_selectionYKButton;

        [HideInInspector]
        public RawImage m_vipExtension;
        [HideInInspector]
        public YKButton m_vipExtensionBtn;


        public object context;


        public void Awake()
        {

            var gameObjectData = gameObject.GetComponent<GameObjectData>();

            btn_no_net = gameObjectData.GameObjects[0].gameObject;
            btn_radio_detailed_only = gameObjectData.GameObjects[1].gameObject;
            m_bg = gameObjectData.GameObjects[2].gameObject;
            // Slots 3 and 6 to 8 go through AddComponentIfNotExist, so these fields hold the
            // GDtailed and GSelection* components rather than the GameObjects.
            m_detailed = gameObjectData.GameObjects[3].AddComponentIfNotExist<GDtailed>();
            m_loading = gameObjectData.GameObjects[4].gameObject;
            m_no_net = gameObjectData.GameObjects[5].gameObject;
            m_selection_comic = gameObjectData.GameObjects[6].AddComponentIfNotExist<GSelectionComic>();
            m_selection_teleplay = gameObjectData.GameObjects[7].AddComponentIfNotExist<GSelectionTeleplay>();
            m_selection_variety = gameObjectData.GameObjects[8].AddComponentIfNotExist<GSelectionVariety>();
            ykbtn_radio_detailed = gameObjectData.GameObjects[9].gameObject;
            ykbtn_radio_detailedYKButton = ykbtn_radio_detailed.GetComponent<YKButton>();
            ykbtn_radio_selection = gameObjectData.GameObjects[10].gameObject;
            ykbtn_radio_selectionYKButton = ykbtn_radio_selection.GetComponent<YKButton>();
            // Slot 11 is read twice, once for a RawImage and once for a YKButton; both must sit on
            // the same object, or the missing one is left null by GetComponent.
            m_vipExtension = gameObjectData.GameObjects[11].gameObject.GetComponent<RawImage>();
            m_vipExtensionBtn = gameObjectData.GameObjects[11].gameObject.GetComponent<YKButton>();

        }


    }

    /// <summary>
    /// Reads a single slot, the tag label, and caches its Text.
    /// </summary>
    public class GDetailTagItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject txt_tag;

        [HideInInspector]
        public Text txt_tagText;


        public object context;


        public void Awake()
        {

            var gameObjectData = gameObject.GetComponent<GameObjectData>();

            txt_tag = gameObjectData.GameObjects[0].gameObject;
            txt_tagText = txt_tag.GetComponent<Text>();

        }


    }

    /// <summary>
    /// Reads seventeen GameObjectData slots through a running index, including a nested
    /// UIGameObjectList of tab buttons that each get a GRecommendTabItem.
    /// </summary>
    public class GRecommend : MonoBehaviour
    {
        [HideInInspector]
        public GameObject m_bg;

        [HideInInspector]
        public GRecommendItem m_cell;

        [HideInInspector]
        public GameObject m_no_net;

        [HideInInspector]
        public GameObject m_recommend_loading;

        [HideInInspector]
        public GameObject m_scrollbar;

        [HideInInspector]
        public GRecommendTabItem m_tab;

        [HideInInspector]
        public UnityEngine.GameObject[] m_tab_btns;

        [HideInInspector]
        public GameObject m_tab_btnsObj;

        /// <summary>
        /// Initialised at declaration; Awake fills it only while it is empty, so running Awake a
        /// second time does not append duplicate tab items.
        /// </summary>
        [HideInInspector]
        public List<GRecommendTabItem> m_tab_btnslist = new List<GRecommendTabItem>();

        [HideInInspector]
        public GameObject m_title;

        [HideInInspector]
        public GameObject scp_scroll;

        [HideInInspector]
        public GameObject txt_title;

        [HideInInspector]
        public Text txt_titleText;

        [HideInInspector]
        public GameObject mbtn_no_net;

        [HideInInspector]
        public VRStandardAssets.Menu.MenuButton mbtn_no_netMenuButton;

        [HideInInspector]
        public GameObject m_bg_image1;

        [HideInInspector]
        public GameObject m_bg_image2;

        [HideInInspector]
        public GameObject m_recommend;

        [HideInInspector]
        public GRecommendTabItem m_tab_0;

        [HideInInspector]
        public GRecommendTabItem m_tab_1;
        [HideInInspector]
        public RawImage m_vipExtension;
        [HideInInspector]
        public YKButton m_vipExtensionBtn;

        public object context;

        public void Awake()
        {

            var gameObjectData = gameObject.GetComponent<GameObjectData>();

            // Each index++ reads a slot and then advances, giving positions 0 bg, 1 cell, 2
            // no_net, 3 loading, 4 scrollbar, 5 tab, 6 tab_btns, 7 title, 8 scroll, 9 txt_title,
            // 10 mbtn_no_net, 11 and 12 bg images, 13 recommend, 14 and 15 tab_0 and tab_1, 16
            // vipExtension.
            int index = 0;
            m_bg = gameObjectData.GameObjects[index++].gameObject;
            m_cell = gameObjectData.GameObjects[index++].AddComponentIfNotExist<GRecommendItem>();
            m_no_net = gameObjectData.GameObjects[index++].gameObject;
            m_recommend_loading = gameObjectData.GameObjects[index++].gameObject;
            m_scrollbar = gameObjectData.GameObjects[index++].gameObject;
            m_tab = gameObjectData.GameObjects[index++].AddComponentIfNotExist<GRecommendTabItem>();
            // Reads slot 6 without advancing the index, so the next line takes the same slot as
            // m_tab_btnsObj; the UIGameObjectList on it supplies the tab button array.
            m_tab_btns = gameObjectData.GameObjects[index].gameObject.GetComponent<UIGameObjectList>().objects;

            m_tab_btnsObj = gameObjectData.GameObjects[index++].gameObject;
            if(m_tab_btnslist.Count <= 0)
            {
                // Each object in the UIGameObjectList array gets a GRecommendTabItem, in array
                // order; an empty array leaves the list empty.
                for (int i = 0; i < m_tab_btns.Length; i++)
                {
                    m_tab_btnslist.Add(m_tab_btns[i].gameObject.AddComponentIfNotExist<GRecommendTabItem>());
                }
            }
            
            m_title = gameObjectData.GameObjects[index++].gameObject;
            scp_scroll = gameObjectData.GameObjects[index++].gameObject;
            txt_title = gameObjectData.GameObjects[index++].gameObject;
            txt_titleText = txt_title.GetComponent<Text>();
            mbtn_no_net = gameObjectData.GameObjects[index++].gameObject;
            mbtn_no_netMenuButton = mbtn_no_net.GetComponent<VRStandardAssets.Menu.MenuButton>();
            m_bg_image1 = gameObjectData.GameObjects[index++].gameObject;
            m_bg_image2 = gameObjectData.GameObjects[index++].gameObject;
            m_recommend = gameObjectData.GameObjects[index++].gameObject;
            m_tab_0 = gameObjectData.GameObjects[index++].AddComponentIfNotExist<GRecommendTabItem>();
            m_tab_1 = gameObjectData.GameObjects[index++].AddComponentIfNotExist<GRecommendTabItem>();
            // Slot 16 is read without advancing, so the RawImage and the YKButton both come from
            // the same object, as in GDetailedSelection.
            m_vipExtension = gameObjectData.GameObjects[index].gameObject.GetComponent<RawImage>();
            m_vipExtensionBtn = gameObjectData.GameObjects[index++].gameObject.GetComponent<YKButton>();
        }


    }
}
