/// <summary>
/// A loading bar: its tip, whether its progress shows, and the progress from 0 to 1.
/// </summary>
public interface IProgressBar
{
    string Tip { get; set; }

    bool ShowProgress { get; set; }

    void UpdateProgress(float progress);
}
