/// <summary>
/// Animator that plays nothing: Play raises completion at once and ignores the UI.
/// </summary>
public class NoneUIAnimator : UIAnimatorBase
{
    public NoneUIAnimator()
    {
    }

    public event AlbenorSimpleDele testEvent;

    public override void Play(AAlbenorUIBase ui)
    {
        InvokeOnAnimComplete();
    }
}
