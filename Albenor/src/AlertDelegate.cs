/// <summary>
/// An alert button's callback; it gets the alert's Data.
/// </summary>
public delegate void AlertDelegate(object data);
