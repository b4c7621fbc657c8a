/// <summary>
/// A callback with no arguments and no result; several can be combined.
/// </summary>
public delegate void DragToBottomHandler();
