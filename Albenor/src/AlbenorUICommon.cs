/// <summary>
/// Compile-time constants shared by UI code: the UI toolkit and configuration choice, damage font
/// sizes, and other fixed values.
/// </summary>
public class AlbenorUICommon
{
	public const AlbenorUIType UI_TYPE = AlbenorUIType.NGUI;

	public const AlbenorUIConfig UI_CONFIG = AlbenorUIConfig.UseLua;

	public const int FontSize_Damage = 24;

	public const int FontSize_CritDamage = 30;

	public const int EVIL_CRITICAL_VALUE = 200;

	public const int LOGIN_BGM = 999;

	public const int MAX_SKILL_STAR = 4;
}
