/// <summary>
/// The param is the Collider for TargetChange and GoThrough, and null otherwise.
/// </summary>
public delegate void EffectViewEventDelegate(EffectViewEventType type, object param);
