namespace frame8.ScrollRectItemsAdapter.Util
{
	/// <summary>Data-related calls needed by the other classes that manage synchronization between the LazyList and the rest of the app</summary>
	public interface ILazyListSimpleDataManager<TItem>
	{
		/// <summary>The data list (also holds the synchronization mechanism)</summary>
		LazyList<TItem> Data { get; }
		/// <summary>Pulls dataset changes from outside world, if implemented</summary>
		void Refresh();
	}
}
