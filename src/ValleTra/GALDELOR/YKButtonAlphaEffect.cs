/*
 * Raises the alpha of registered UI graphics while the VR item on the same GameObject is gazed at,
 * and lowers it again when gaze leaves or the component is disabled. Awake caches the item, and
 * OnEnable and OnDisable add and remove the over and out handlers. Both handlers rewrite only the
 * alpha channel of each listed graphic's colour.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.GALDELOR
{
    public class YKButtonAlphaEffect : MonoBehaviour
    {
        private VRInteractiveItem _activeItem;
        /// <summary>
        /// Filled through AddToChangeList, which skips duplicates, so each graphic is touched once
        /// per event.
        /// </summary>
        private List<Graphic> _changeColorList = new List<Graphic>();
        private float _normalAlpha = 0.6f;
        private float _focusAlpha = 1.0f;

        private void Awake()
        {
            _activeItem = GetComponent<VRInteractiveItem>();
        }

        public void AddToChangeList(Graphic gra)
        {
            if (_changeColorList.Contains(gra)) { return; }
            _changeColorList.Add(gra);
        }

        private void OnEnable()
        {
            if (_activeItem != null)
            {
                _activeItem.OnOver += OnOver;
                _activeItem.OnOut += OnOut;
            }
        }

        private void OnDisable()
        {
            // Runs before unsubscribing, so disabling the component while it is gazed at still
            // drops the graphics back to normal alpha.
            OnOut();

            if (_activeItem != null)
            {
                _activeItem.OnOver -= OnOver;
                _activeItem.OnOut -= OnOut;
            }
        }

        private void OnOver()
        {
            for (int i = 0; i < _changeColorList.Count; i++)
            {
                // Color is a struct, so the copy is edited and assigned back; red, green and blue
                // keep their current values.
                Color cr = _changeColorList[i].color;
                cr.a = _focusAlpha;
                _changeColorList[i].color = cr;
            }
        }

        private void OnOut()
        {
            for (int i = 0; i < _changeColorList.Count; i++)
            {
                Color cr = _changeColorList[i].color;
                cr.a = _normalAlpha;
                _changeColorList[i].color = cr;
            }
        }
    }
}
