/*
 * Resolves short colour ids to display colours in two forms: Unity Color values in UIColor_MAP,
 * used for combat numbers and a few UI ids, and NGUI bracketed hex markup in UIColorStr_MAP for
 * text. GetColor(short) only resolves the seven combat ids and falls back to white. GetColorStr
 * falls back to a fixed default for ids the string table lacks. GraySprite switches a widget
 * between a tint and plain white.
 */
using System.Collections.Generic;
using Albenor;
using UnityEngine;


public class ColorUtils
{
    // name颜色
    public const short ITEM_NAME_WHITE = 0; // 白色
    public const short ITEM_NAME_GREEN = 1; // 绿色
    public const short ITEM_NAME_BLUE = 2; // 蓝色
    public const short ITEM_NAME_PURPLE = 3; // 紫色
    public const short ITEM_NAME_ORANGE = 4; // 橙色
    public const short ITEM_NAME_RED = 5; // 红色
    public const short ITEM_NAME_PINK = 6; // 粉红色
    public const short ITEM_NAME_GOLD = 7; // 金色

    public const short STRENGTH_PROPERTY_TYPE = 10; // 强化属性类型 
    public const short STRENGTH_LEVEL_REACHED = 11; // 已达到的强化等级 
    public const short STRENGTH_LEVEL_UNREACH = 12; // 未达到的强化等级
    public const short OUTLINE = 20; // 描边 
    public const short IMPORTANT_DESC = 21; // 重要描述
    public const short NORMAL_DESC = 22; // 一般描述
    public const short SPECIAL_DESC = 23; // 特殊描述
    public const short WARNING = 24; // 提示信息
    public const short NUMERIC = 26; // 数值的颜色
    public const short NEGATIVE_MONSTER_NAME = 27; // 负面（物体）名字，比较显眼的橙色

    /// <summary>
    /// Uses the same markup as ITEM_NAME_WHITE.
    /// </summary>
    public const short LILY_WHITE = 28;//丽白

    public const short FRIND_NPC_NAME = 29; // 正面（物体）名字，比较显眼的黄色

    // 战斗数值
    public const short SKILL_DAMAGE = 30;
    public const short PET_ATTACK = 31;
    public const short ADD_HP = 32;
    public const short BEHIT_CRITICAL = 35;
    public const short FELLOW_ATK = 36;
    public const short BEHIT = 33;
    public const short ADD_MP = 34;

    /// <summary>
    /// Ids present in both tables, such as OUTLINE (0x2E, 0x0A, 0x0A here and [2e0a0a] in
    /// UIColorStr_MAP), carry the same hex in each, so edit both together. The item name tiers 0 to
    /// 7 have markup in UIColorStr_MAP but no entry here.
    /// </summary>
    public static Dictionary<short, Color> UIColor_MAP = new Dictionary<short, Color>(new ShortEqualityComparer()) 
	{
		{ OUTLINE, GetColor(0x2E, 0x0A, 0x0A) },//描边..

		{ IMPORTANT_DESC, GetColor(0xff, 0xe4, 0x51) },
		{ NORMAL_DESC, GetColor(0xd6, 0x9c, 0x82) },
		{ SPECIAL_DESC, GetColor(0x47, 0xda, 0xff) },
        { WARNING, GetColor(0xdb, 0x0a, 0x0f) },//红色提示
        { NUMERIC, GetColor(0xd8, 0xaa, 0x74) },

        { SKILL_DAMAGE, GetColor(0xff, 0xd1, 0x3a, 0xff) }, // 黄色
        { PET_ATTACK, GetColor(0xff, 0x7f, 0x3a, 0xff) }, // 橙色
        { ADD_HP, GetColor(0x92, 0xff, 0x3a, 0xff) }, // 绿色
        { BEHIT, GetColor(0xff, 0x3a, 0x3a, 0xff) }, // 红色
        { ADD_MP, GetColor(0x3a, 0xbe, 0xff, 0xff) }, // 蓝色
        { BEHIT_CRITICAL, GetColor(0xff, 0x99, 0x00, 0xff) }, // 暴击
        { FELLOW_ATK, GetColor(0x0f, 0xff, 0xf5, 0xff) }, // 宠物或teammem
	};

    /// <summary>
    /// 颜色表
    /// </summary>
    public static Dictionary<short, string> UIColorStr_MAP = new Dictionary<short, string>(new ShortEqualityComparer())
	{
		{ ITEM_NAME_WHITE, "[ffffff]" }, // 物品名称颜色-白色	
		{ ITEM_NAME_GREEN, "[80ff95]" }, // 物品名称颜色-绿色
		{ ITEM_NAME_BLUE, "[60cbff]" }, // 物品名称颜色-蓝色
		{ ITEM_NAME_PURPLE, "[d076ff]" }, // 物品名称颜色-紫色
		{ ITEM_NAME_ORANGE, "[ffcc73]" }, // 物品名称颜色-橙色
		{ ITEM_NAME_RED, "[ff5b5b]" }, // 物品名称颜色-红色
		{ ITEM_NAME_PINK, "[ff7ad2]" }, // 物品名称颜色-粉色
		{ ITEM_NAME_GOLD, "[fff36e]" }, // 物品名称颜色-金色
        { STRENGTH_PROPERTY_TYPE, "[d69c82]" }, // 强化属性类型
        { STRENGTH_LEVEL_REACHED, "[ffe451]" }, // 已达到强化等级 
        { STRENGTH_LEVEL_UNREACH, "[737373]" }, // 未达到的强化等级
        { OUTLINE, "[2e0a0a]" }, // 描边  
        { IMPORTANT_DESC, "[ffe451]" }, // 重要描述
		{ NORMAL_DESC, "[d69c82]" }, // 一般描述
		{ SPECIAL_DESC, "[47daff]" }, // 特殊描述
        { WARNING, "[db0a0f]" }, // 提示信息
        { NUMERIC, "[d8aa74]" }, // 数值
        { LILY_WHITE, "[ffffff]" }, // 丽白的颜色
        { NEGATIVE_MONSTER_NAME, "[fdb428]" }, // 负面（物体）名字，比较显眼的橙色
        { FRIND_NPC_NAME, "[ffe451]" }, // NPC名字，比较显眼的黄色
      
	};

    // 8位颜色
    public static Color GetColor(int r, int g, int b, int a = 255)
    {
        // Maps 0 to 255 channels to Unity's 0 to 1 floats, so 0xff gives 1.0 and 0x3a (58) gives
        // about 0.227. Alpha defaults to opaque. Values are not clamped, so 510 would give 2.0.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static Color GetColor(short type)
    {
        Color color = Color.white;
        // Only the combat ids are looked up, so other ids, even OUTLINE which has an entry in
        // UIColor_MAP, return white. Every case key is in UIColor_MAP, so the indexer cannot
        // throw.
        switch (type)
        {
            case SKILL_DAMAGE:
                color = UIColor_MAP[SKILL_DAMAGE];
                break;
            case PET_ATTACK:
                color = UIColor_MAP[PET_ATTACK];
                break;
            case BEHIT:
                color = UIColor_MAP[BEHIT];
                break;
            case ADD_HP:
                color = UIColor_MAP[ADD_HP];
                break;
            case ADD_MP:
                color = UIColor_MAP[ADD_MP];
                break;
            case BEHIT_CRITICAL:
                color = UIColor_MAP[BEHIT_CRITICAL];
                break;
            case FELLOW_ATK:
                color = UIColor_MAP[FELLOW_ATK];
                break;
        }
        return color;

    }

	/// <summary>
	/// A missing id returns the default colour as NGUI color markup, in brackets like the table
	/// entries.
	/// </summary>
	public static string GetColorStr(short colorId)
	{
		// Combat ids such as SKILL_DAMAGE have no markup entry here, so they get the default.
		if (UIColorStr_MAP.ContainsKey(colorId))
		{
			return UIColorStr_MAP[colorId];
		}
		else
		{
			return "[F6C436]"; // if not found, return default color
		}
	}

    //根据isGray判断显示黑白图还是彩图
    public static void GraySprite(UIWidget widget, bool isGray)
    {
        if (widget == null)
        {
            return;
        }

        if (isGray)
        {
            widget.color =  new Color(0, 255, 255);
            return;
        }

        // Color.white is the neutral tint, so the sprite shows its own colours.
        widget.color = Color.white;
     }

}
