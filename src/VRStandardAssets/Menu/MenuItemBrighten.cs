using System.Collections;
using UnityEngine;
using VRStandardAssets.Utils;

namespace VRStandardAssets.Menu
{
    // This script simply handles a menu item's highlighting.
    public class MenuItemBrighten : MonoBehaviour
    {
        public VRInteractiveItem mInteractiveItem;
        
        private Color mStartColor;                 // The colour of the menu item at the start.
        private Color mPoppedColor;                // The colour of the menu item while it is looked at.
        private Color mTargetColor;
        private Material mMaterial;                // The material whose colour is changed.
        private float mSpeed = 6f;


        private void Start()
        {
			// This overwrites any value assigned in the inspector.
			mInteractiveItem = GetComponent<VRInteractiveItem>();

            if (mInteractiveItem == null) 
            {
                // Only this component is removed; the GameObject stays.
                Destroy(this);
                return;
            }
            // Renderer.material returns this renderer's own instance, so only this item changes
            // colour.
            mMaterial = gameObject.GetComponent<Renderer>().material;

            // Register this component with the events.
            mInteractiveItem.OnOver += OnBrighten;
            mInteractiveItem.OnOut += OnNormal;

            // Get the colours.
            mStartColor = mMaterial.color;
            mPoppedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        }


        private void OnNormal()
        {
			// Coroutines started by name must be stopped by the same name string.
			StopCoroutine("Brighten");
            StartCoroutine("Normal");
        }


        private void OnBrighten()
        {
			StopCoroutine("Normal");
            StartCoroutine("Brighten");
        }

        private IEnumerator Brighten()
        {
            mTargetColor = mPoppedColor;
            // Only the red channel ends the loop. If the start red is already 0.5 or more,
            // brightening does nothing.
            while (mMaterial.color.r < mTargetColor.r)
            {
                // At 60 fps the Lerp fraction is 6 * 1/60 = 0.1, so each frame closes 10% of the
                // remaining gap.
                mMaterial.color = Color.Lerp(mMaterial.color, mTargetColor, mSpeed * Time.deltaTime);
                yield return null;
            }
        }

        private IEnumerator Normal()
        {
            mTargetColor = mStartColor;
            while (mMaterial.color.r > mTargetColor.r)
            {
                mMaterial.color = Color.Lerp(mMaterial.color, mTargetColor, mSpeed * Time.deltaTime);
                yield return null;
            }
        }
    }
}
