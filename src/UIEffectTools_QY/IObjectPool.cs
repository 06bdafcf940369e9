/*
 * Callbacks a pool calls to create a T, hand one out and take one back.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UIEffectTools_QY
{
	public interface IObjectPool<T>
	{
		void ActionOnGet(T param);

		void ActionOnReleaset(T param);

		T ActionOnCreat();
	}
}
