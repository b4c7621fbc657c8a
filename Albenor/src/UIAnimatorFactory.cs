/// <summary>
/// Makes a new animator for each play.
/// </summary>
public static class UIAnimatorFactory
{
    /// <summary>
    /// ScaleToOne pops the screen from 0.8 past full size to 1.1, then settles at 1.
    /// </summary>
    public static UIAnimatorBase CreateAnimator(UIAnimatorType type)
    {
        switch (type)
        {
            case UIAnimatorType.ScaleToOne:
                {
                    ScaleUIAnimator animator = new ScaleUIAnimator();
                    animator.Setup(0.8f, 1.1f, 0.1f, 0.1f);
                    return animator;
                }
            default:
                return new NoneUIAnimator();
        }
    }
}
