// Stand-in for NGUI's UIAtlas and UISpriteData: the material of a sprite sheet and the size of
// each sprite on it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField]
    private Material material;
    [SerializeField]
    private List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial
    {
        get { return material; }
        set { material = value; }
    }

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData sprite in mSprites)
        {
            if (sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}
