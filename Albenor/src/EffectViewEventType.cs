/// <summary>
/// Events an effect view reports through EffectViewEventDelegate; TargetChange is zero.
/// </summary>
public enum EffectViewEventType
{
    TargetChange,
    BulletHit,
    EndEvent,
    GoThrough,
}
