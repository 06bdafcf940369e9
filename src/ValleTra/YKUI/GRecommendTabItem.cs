/*
 * Binds a tab's label text and button from the first two GameObjectData entries when it wakes.
 * Index 0 must carry a Text component and index 1 a YKButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GRecommendTabItem
    /// </summary>
    public class GRecommendTabItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject txt_tab;
        [HideInInspector]
        public Text txt_tabText;
        [HideInInspector]
        public GameObject ykbtn_tab;
        [HideInInspector]
        public YKButton ykbtn_tabYKButton;
        public System.Object context;
        public void Awake()
        {
            // Needs at least 2 entries, in the order text, then button.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            txt_tab = uiData.GameObjects[0].gameObject;
            txt_tabText = txt_tab.GetComponent<Text>();
            ykbtn_tab = uiData.GameObjects[1].gameObject;
            ykbtn_tabYKButton = ykbtn_tab.GetComponent<YKButton>();
        }
    }
}
