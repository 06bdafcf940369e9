/*
 * Mirrors this component's enabled state onto a serialized list of GameObjects: enabling it
 * activates each listed object and disabling it deactivates them. A null list is skipped, and
 * subclasses can extend either handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValleTra.YKUI
{

    public class CommonLanlario : MonoBehaviour
    {
        [SerializeField]
        protected List<GameObject> gameList;
        protected virtual void OnDisable()
        {
            if (gameList != null)
            {
                foreach(GameObject item in gameList)
                {
                    item.SetActive(false);
                }
            }
        }

        protected virtual void OnEnable()
        {
            if (gameList != null)
            {
                foreach (GameObject item in gameList)
                {
                    item.SetActive(true);
                }
            }
        }
    }
}
