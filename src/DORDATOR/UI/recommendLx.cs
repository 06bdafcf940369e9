/*
 * A MonoBehaviour that exposes public references to a background element's RectTransform,
 * CanvasRenderer, Image, BoxCollider, VRInteractiveItem, YK_FocusWidget and GameObject, with Awake
 * forwarding to OnAwake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORDATOR.UI{
	public class recommendLx : MonoBehaviour
    {

		public RectTransform m_bgRectTransform;

		public CanvasRenderer m_bgCanvasRenderer;

		public UnityEngine.UI.Image m_bgImage;


		public BoxCollider m_bgBoxCollider;

		public VRStandardAssets.Utils.VRInteractiveItem m_bgVRInteractiveItem;

		public ValleTra.YK_FocusWidget m_bgYK_FocusWidget;

		public GameObject m_bgGameObject;


    	void Awake()
    	{
    		OnAwake();
    	}

		void OnAwake(){


    	}

	}
}
