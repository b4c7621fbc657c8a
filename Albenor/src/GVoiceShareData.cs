/// <summary>
/// Lazily created singleton holding room type and role; OpenMicBtn_Click reads both to decide
/// whether the mic may close.
/// </summary>
public class GVoiceShareData
{
    private static GVoiceShareData instance = null;

    public int roomType = 1;
    public int role = 1;

    public static GVoiceShareData GetInstance()
    {
        if (instance == null)
        {
            instance = new GVoiceShareData();
        }
        return instance;
    }
}
