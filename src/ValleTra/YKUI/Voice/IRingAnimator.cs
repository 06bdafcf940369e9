/*
 * Ring animation driven by an asr value: init, start, which returns its DOTween tweeners, update
 * and end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ValleTra.YKUI.Voice
{
	public interface IRingAnimator
	{
		void InitAnimator();

		List<Tweener> StartMotion();

		void EndAnimator(int asrValue);

		void ChangeAsrValue(float asrValueRandom);
	}
}
