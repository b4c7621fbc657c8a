/// <summary>
/// ProgressBarWidget subclass that adds nothing to its base.
/// </summary>
public class UGUIProgressBar : ProgressBarWidget
{
}
