using System.Collections.Generic;
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// A pool of copies of one item under this object: AllocateItem hands out a free copy (or a
    /// new one), ReleaseItem hides it and keeps it for the next allocation. The item is the
    /// serialized template, or the first child when none is set.
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemTemplate;

        private readonly List<GameObject> _free = new List<GameObject>();
        private readonly List<GameObject> _inUse = new List<GameObject>();

        /// <summary>
        /// The items handed out and not yet released.
        /// </summary>
        public List<GameObject> ItemCurrentContainer
        {
            get { return _inUse; }
        }

        private void Awake()
        {
            if (_itemTemplate == null && transform.childCount > 0)
            {
                _itemTemplate = transform.GetChild(0).gameObject;
                _itemTemplate.SetActive(false);
            }
        }

        public GameObject AllocateItem(bool active = true)
        {
            GameObject item;
            if (_free.Count > 0)
            {
                item = _free[_free.Count - 1];
                _free.RemoveAt(_free.Count - 1);
            }
            else
            {
                if (_itemTemplate == null)
                {
                    DordatorLog.LogError("UNITY", "GameObjectPool.AllocateItem: no item template on " + name);
                    return null;
                }
                item = Instantiate(_itemTemplate, transform);
            }
            item.SetActive(active);
            _inUse.Add(item);
            return item;
        }

        public void ReleaseItem(GameObject item)
        {
            if (item != null && _inUse.Remove(item))
            {
                item.SetActive(false);
                _free.Add(item);
            }
        }

        public void ReleaseItemsToPool()
        {
            foreach (GameObject item in _inUse.ToArray())
            {
                ReleaseItem(item);
            }
        }
    }
}
