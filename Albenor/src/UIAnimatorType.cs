/// <summary>
/// The animation a screen opens or closes with; UIAnimatorFactory makes its animator.
/// </summary>
public enum UIAnimatorType
{
    None,
    ScaleToOne
}
