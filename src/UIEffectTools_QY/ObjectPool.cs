using System.Collections.Generic;

namespace UIEffectTools_QY
{
	/// <summary>
	/// Keeps released items for reuse; the hooks create an item when none is free and prepare it
	/// on the way out and back in.
	/// </summary>
	public class ObjectPool<T>
	{
		private readonly IObjectPool<T> mHooks;
		private readonly Stack<T> mFree = new Stack<T>();

		public ObjectPool(IObjectPool<T> hooks)
		{
			mHooks = hooks;
		}

		public T OutPool()
		{
			T item = mFree.Count > 0 ? mFree.Pop() : mHooks.ActionOnCreat();
			mHooks.ActionOnGet(item);
			return item;
		}

		public void PushPool(T item)
		{
			mHooks.ActionOnReleaset(item);
			mFree.Push(item);
		}
	}
}
