/*
 * Sets up a sample: it adds or reuses an example manager on this object, points it at the scroll
 * view and the given prefab, and builds 20 example items.
 */
using UnityEngine;
using LitJson;
namespace ValleTra {
    public class YKItemManagerTest : MonoBehaviour {
        public YKItemManagerExample m_manager;
        public YKControl_ScrollView m_scrollView;
        public void InitExample(GameObject itemPrefab) {
            m_manager = gameObject.GetNullAddComponent<YKItemManagerExample>();
            m_manager.m_scrollView = m_scrollView;
            m_manager.m_prefab = itemPrefab;
            m_manager.CreateItems<YKItemExample>(20);
        }
    }
}
