/// <summary>
/// Seven effect view kinds; Common is zero, so it is the default.
/// </summary>
public enum FXViewType
{
    Common,
    Bullet,
    ColliderBullet,
    Chain,
    NoTargetBullet,
    Simple,
    Sustain,
}
