/*
 * Shared constants: the binary kilo size, Unity layer indices and layer names.
 */
using UnityEngine;

/// <summary>
/// @brief engine 可以使用的公共变量
/// </summary>
public class EngineCommon
{
    /// <summary>
    /// Number of bytes in a kilobyte, counted in powers of two.
    /// </summary>
    public const int binKilo = 1024;
}

public class LayerConfig
{
    /// <summary>
    /// Values 4 and 5 are Unity's built-in Water and UI layers.
    /// </summary>
    public const int WATER = 4;
    public const int BUILDIN_LAYER_UI = 5;
    public const string BUILDIN_LAYER_NAME_UI = "UI";
    /// <summary>
    /// Unity's user layers begin at 8, so this constant has the same value as CharacterLayer.
    /// </summary>
    public const int customLayerStart = 8;
    public const int CharacterLayer = 8;
    public const int SkillLayer = 9;
    public const int TerrainLayer = 10;
    public const int RuntimeTerrainLayer = 11;
    public const int Guide = 13;
    public const int OpeningUI = 14;
    public const int ManualSkillLayer = 15;
    public const int UICharacter = 16;
    public const int Boss = 21;
    public const int ModelPreview = 24;
    public const int DynamicObstacle = 17;
    public const int T4M = 30;
	public const int UI3DOBJ = 19;
    public const int Hud = 28; //有一个层是专门用来做Hud的，相机要把这层剔除，但是我没删掉这个层，只是不渲染它。

    /// <summary>
    /// Unity has 32 layers, numbered 0 to 31, so this is the last one.
    /// </summary>
    public const int WalkThrough = 31;
    public const int Organ_Layer = 27;


    /// <summary>
    /// These names must match the layer names set in the project for lookups such as
    /// LayerMask.NameToLayer to find them.
    /// </summary>
    public const string LAYER_NAME_CHARACTER = "Character";
    public const string LAYER_NAME_SKILL = "Skill";
    public const string LAYER_NAME_TERRAIN = "Terrain";
    public const string LAYER_NAME_UI_CHARACTER = "UICharacter";
    public const string LAYER_NAME_RUNTIME_TERRAIN = "RuntimeTerrain";
    public const string LAYER_NAME_DYNAMIC_OBSTACLE = "DynamicObstacle";
    public const string LAYER_NAME_STATIC_OBSTACLE = "StaticObstacle";
    public const string LAYER_NAME_T4M = "T4M";
}
