/// <summary>
/// A handler that takes one AAudioPlayer and returns nothing.
/// </summary>
public delegate void OnAudioEventDele(AAudioPlayer player);
