/*
 * Binds the parts of a translation/language option when it wakes, taking entries 0 to 3 of the
 * GameObjectData list by fixed position. Entries 1 and 2 must carry Text components. The context
 * field is a free slot for caller data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ValleTra.YKUI
{
    /// <summary>
    /// GTanslationItem
    /// </summary>
    public class GTanslationItem : MonoBehaviour
    {
        [HideInInspector]
        public GameObject m_conner;
        [HideInInspector]
        public GameObject txt_language_name;
        [HideInInspector]
        public Text txt_language_nameText;
        [HideInInspector]
        public GameObject txt_translation_conner;
        [HideInInspector]
        public Text txt_translation_connerText;
        [HideInInspector]
        public GameObject m_audio_playing;
        public System.Object context;
        public void Awake()
        {
            // Needs at least 4 entries. m_audio_playing comes last, at index 3, after the two text
            // entries.
            GameObjectData uiData = this.gameObject.GetComponent<GameObjectData>();
            m_conner = uiData.GameObjects[0].gameObject;
            txt_language_name = uiData.GameObjects[1].gameObject;
            txt_language_nameText = txt_language_name.GetComponent<Text>();
            txt_translation_conner = uiData.GameObjects[2].gameObject;
            txt_translation_connerText = txt_translation_conner.GetComponent<Text>();
            m_audio_playing = uiData.GameObjects[3].gameObject;
        }
    }
}
