/*
 * Binds one chat line's text when it wakes, from entry 0 of its GameObjectData list, which must
 * carry a Text component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GSportsLiveChatItem
    /// </summary>
    public class GSportsLiveChatItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject txt_chat_item;
        [HideInInspector]
        public Text txt_chat_itemText;
        public System.Object context;
        public void Awake()
        {
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            // A single entry is enough; index 0 is the only one read.
            txt_chat_item = uiData.GameObjects[0].gameObject;
            txt_chat_itemText = txt_chat_item.GetComponent<Text>();
        }
    }
}
