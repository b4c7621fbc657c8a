/// <summary>
/// A handler that takes one ASUIItemBase item and returns nothing.
/// </summary>
public delegate void ItemAnimCompleteDele(ASUIItemBase item);
