namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
	///<summary>Used to know what (if any) are the items that are added/removed </summary>
	public enum ItemCountChangeMode
	{
		/// <summary>Values not bound to items (eg. recycled ones)</summary>
		RESET,
		/// <summary>Values bound/to be bound to items that have been inserted at the given index position</summary>
		INSERT,
		/// <summary>Values bound/that were bound to items that have been removed from the given index position</summary>
		REMOVE
	}
}
