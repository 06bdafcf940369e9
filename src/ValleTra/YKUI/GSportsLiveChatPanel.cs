/*
 * Binds the parts of the live sports chat panel when it wakes, taking entries 0 to 14 of the
 * GameObjectData list by fixed position. Entry 0 is used differently from the rest: instead of
 * keeping a plain object, the panel gets a GSportsLiveChatItem component on it through
 * AddComponentIfNotExist. That component binds its own text from its own GameObjectData. The
 * remaining entries are kept as objects, and the text and button entries are also asked for Text
 * or YKButton components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GSportsLiveChatPanel
    /// </summary>
    public class GSportsLiveChatPanel : MonoBehaviour
    {
        [HideInInspector]
        public GSportsLiveChatItem m_cell;
        [HideInInspector]
        public GameObject m_fix;
        [HideInInspector]
        public GameObject m_fixed_tip;
        [HideInInspector]
        public GameObject m_no_fix;
        [HideInInspector]
        public GameObject m_scrollViewPanel;
        [HideInInspector]
        public GameObject m_SportsLiveRoot;
        [HideInInspector]
        public GameObject txt_fixed;
        [HideInInspector]
        public Text txt_fixedText;
        [HideInInspector]
        public GameObject ykbtn_fix;
        [HideInInspector]
        public YKButton ykbtn_fixYKButton;
        [HideInInspector]
        public GameObject ykbtn_new;
        [HideInInspector]
        public YKButton ykbtn_newYKButton;
        [HideInInspector]
        public GameObject m_content;
        [HideInInspector]
        public GameObject txt_temp;
        [HideInInspector]
        public Text txt_tempText;
        [HideInInspector]
        public GameObject m_bg;
        [HideInInspector]
        public GameObject m_fix_focus;
        [HideInInspector]
        public GameObject m_no_fix_focus;
        [HideInInspector]
        public GameObject m_normal;
        public System.Object context;
        public void Awake()
        {
            // Needs at least 15 entries. Changing the list order without changing these indices
            // binds the wrong objects.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            // m_cell is a GSportsLiveChatItem component rather than a GameObject. Entry 0
            // therefore needs its own GameObjectData for that item's Awake.
            m_cell = uiData.GameObjects[0].AddComponentIfNotExist<GSportsLiveChatItem>();
            m_fix = uiData.GameObjects[1].gameObject;
            m_fixed_tip = uiData.GameObjects[2].gameObject;
            m_no_fix = uiData.GameObjects[3].gameObject;
            m_scrollViewPanel = uiData.GameObjects[4].gameObject;
            m_SportsLiveRoot = uiData.GameObjects[5].gameObject;
            txt_fixed = uiData.GameObjects[6].gameObject;
            txt_fixedText = txt_fixed.GetComponent<Text>();
            ykbtn_fix = uiData.GameObjects[7].gameObject;
            ykbtn_fixYKButton = ykbtn_fix.GetComponent<YKButton>();
            ykbtn_new = uiData.GameObjects[8].gameObject;
            ykbtn_newYKButton = ykbtn_new.GetComponent<YKButton>();
            // Indices 9 to 14 follow the first group in the list.
            m_content = uiData.GameObjects[9].gameObject;
            txt_temp = uiData.GameObjects[10].gameObject;
            txt_tempText = txt_temp.GetComponent<Text>();
            m_bg = uiData.GameObjects[11].gameObject;
            m_fix_focus = uiData.GameObjects[12].gameObject;
            m_no_fix_focus = uiData.GameObjects[13].gameObject;
            // Index 14 is the last slot that is read.
            m_normal = uiData.GameObjects[14].gameObject;
        }
    }
}
