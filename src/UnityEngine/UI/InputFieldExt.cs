/*
 * Extends the input field so that a pointer press raises a parameterless event after the base
 * press handling. It also provides a static pool of reusable generic lists, which are cleared when
 * they are released back to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputFieldExt : InputField
	{
		[Serializable]
		public class OnActivatedEvent : UnityEvent { }
		[Serializable]
        public class OnDeActivatedEvent : UnityEvent { }

        private OnActivatedEvent mOnActivatedInput;
		public OnActivatedEvent onActivatedInput
		{
			get
			{
				if (mOnActivatedInput == null)
				{
                    mOnActivatedInput = new OnActivatedEvent();
				}

				return mOnActivatedInput;
			}
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);

			// The event is created only when the onActivatedInput getter is first read, so until a
			// listener has been added there is nothing to invoke here.
			if (mOnActivatedInput != null)
			{
                mOnActivatedInput.Invoke();
			}
		}
    }

    public static class ListPoolExt<T>
	{
		// Object pool to avoid allocations.
		private static readonly ObjectPoolExt<List<T>> s_ListPool = new ObjectPoolExt<List<T>>(null, l => l.Clear());

		public static List<T> Get()
		{
			return s_ListPool.Get();
		}

		public static void Release(List<T> toRelease)
		{
			s_ListPool.Release(toRelease);
		}
	}
}
