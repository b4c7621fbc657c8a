/// <summary>
/// The languages of the game's text: simplified Chinese, English and traditional Chinese.
/// </summary>
public enum GameLanguage
{
    SC,
    EN,
    TC
}
