/*
 * 3D variant of the texture button: it retextures and recolours its MeshRenderer's material for
 * the normal, hover and disabled states, and calls Show on a child named "text" on hover and Hide
 * when the pointer leaves. Reading MeshRenderer.material gives this renderer its own material
 * copy, so these changes do not reach other objects that share the original material.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VRStandardAssets.Utils;

namespace VRStandardAssets.Menu
{
    public class TextureButton3D : MenuButton
	{
		public Texture NormalText;
        public Texture OverText;
        public Texture DisableText;

        public Color OverColor;
        public Color OutColor;
        public Color DisableColor;

        private MeshRenderer mImage;
		private Color mColor;
        private GameObject mText;

        void Awake()
		{
			mImage = gameObject.GetComponent<MeshRenderer>();
            // The label is optional; without a direct child named "text", hover and out skip it.
            if (gameObject.transform.Find("text"))
            {
                mText= gameObject.transform.Find("text").gameObject;
            }
		}

        public void SetEnable(bool enable)
        {
            if (enable)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (NormalText != null && mImage != null)
            {
                mImage.material.mainTexture = NormalText;
            }
            // A zero-alpha colour counts as unset and leaves the material colour unchanged.
            if (OutColor.a != 0)
            {
                mImage.material.color = OutColor;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (DisableText != null && mImage != null)
            {
                mImage.material.mainTexture = DisableText;
            }
            if (DisableColor.a != 0)
            {
                mImage.material.color = DisableColor;
            }
        }

        public override void HandleOver()
        {
            base.HandleOver();
            // The base hover handling always runs, and a disabled button then keeps its disabled
            // look.
            if(!Enabled)
            {
                return;
            }
            
            if (OverText != null && mImage != null)
            {
                mImage.material.mainTexture = OverText;
            }
            if (OverColor.a != 0)
            {
                mImage.material.color = OverColor;
            }
            if (mText)
            {
                mText.Show(false);
            }
        }

		public override void HandleOut()
		{
            base.HandleOut();
            if (!Enabled)
            {
                return;
            }
            if (NormalText != null && mImage != null)
            {
                mImage.material.mainTexture = NormalText;
            }
            if (OutColor.a != 0)
            {
                mImage.material.color = OutColor;
            }
            if (mText)
            {
                mText.Hide(false);
            }
        }
	}
}
