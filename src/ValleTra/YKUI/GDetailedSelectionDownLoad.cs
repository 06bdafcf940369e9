/*
 * Caches the child objects of a download selection panel from a GameObjectData component when
 * Awake runs. Each field is filled from a fixed slot index, so the prefab's slot order must match
 * these indices. Slots 6 to 8 get a GSelectionComicDownload, GSelectionTeleplayDownload or
 * GSelectionVarietyDownload component added if missing, so the three episode pickers can be
 * reached through the fields from the moment Awake finishes.
 */
using ValleTra.YKUI;
using UnityEngine;
namespace ValleTra.YKUI{    public class GDetailedSelectionDownLoad : MonoBehaviour
    {
        [HideInInspector]
        public GameObject btn_no_net;
        [HideInInspector]
        public GameObject btn_radio_detailed;
        [HideInInspector]
        public GameObject btn_radio_selection;
        [HideInInspector]
        public GameObject m_detailed;
        [HideInInspector]
        public GameObject m_loading;
        [HideInInspector]
        public GameObject m_no_net;
        [HideInInspector]
        public GSelectionComicDownload m_selection_comic;
        [HideInInspector]
        public GSelectionTeleplayDownload m_selection_teleplay;
        [HideInInspector]
        public GSelectionVarietyDownload m_selection_variety;
        [HideInInspector]
        public GameObject m_definationandepisodeCloseBg;
        [HideInInspector]
        public GameObject m_definitionepisodePanel;
        [HideInInspector]
        public GameObject m_definitionmoviePanel;
        [HideInInspector]
        public GameObject m_SelectionGuide;
        [HideInInspector]
        public GameObject btn_radio_detailed_only;
        [HideInInspector]
        public GameObject m_bg;
        public object context;

        public void Awake()
        {
            // Every lookup below is positional: moving an entry in the prefab's GameObjectData
            // list changes which object each field receives.
            GameObjectData goCache = base.gameObject.GetComponent<GameObjectData>();
            btn_no_net = goCache.GameObjects[0].gameObject;
            btn_radio_detailed = goCache.GameObjects[1].gameObject;
            btn_radio_selection = goCache.GameObjects[2].gameObject;
            m_loading = goCache.GameObjects[4].gameObject;
            m_no_net = goCache.GameObjects[5].gameObject;
            // AddComponentIfNotExist returns the picker component on that slot, adding it first
            // when the object has none, so the field is set even on a fresh prefab.
            m_selection_comic = (goCache.GameObjects[6].AddComponentIfNotExist<GSelectionComicDownload>());
            m_selection_teleplay = (goCache.GameObjects[7].AddComponentIfNotExist<GSelectionTeleplayDownload>());
            m_selection_variety = (goCache.GameObjects[8].AddComponentIfNotExist<GSelectionVarietyDownload>());
            m_definationandepisodeCloseBg = goCache.GameObjects[9].gameObject;
            m_definitionepisodePanel = goCache.GameObjects[10].gameObject;
            m_definitionmoviePanel = goCache.GameObjects[11].gameObject;
            m_SelectionGuide = goCache.GameObjects[12].gameObject;
            btn_radio_detailed_only = goCache.GameObjects[13].gameObject;
            m_bg = goCache.GameObjects[14].gameObject;

        }
    }
}
