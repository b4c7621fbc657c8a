/// <summary>
/// What a UIIcon shows: its icon and, if it has one, its cool-down progress.
/// </summary>
public interface IIconContent
{
    int IconRes { get; }

    bool HaveCD { get; }

    float CDProgress { get; }
}
