/*
 * Shows loadImage and spins mTransform one full turn about z every half second, looping until
 * EndLoading hides the image and kills the tween without completing it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
	public class YK_LoadingAnimation : MonoBehaviour
	{
		
		public void StartLoading()
		{
			this.loadImage.enabled = true;
			this.tempTweener = this.mTransform.DOLocalRotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
		}

		
		public void EndLoading()
		{
			if (this.tempTweener != null)
			{
				this.loadImage.enabled = false;
				this.tempTweener.Kill(false);
			}
		}

		
		public Image loadImage;

		
		public Transform mTransform;

		
		private Tweener tempTweener;
	}
}
