// Stand-in for NGUI's UISprite: a sprite widget naming a sprite of its atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField]
    protected UIAtlas mAtlas;
    [SerializeField]
    protected string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>
    /// Takes the sprite's own size from the atlas; a sprite the atlas does not hold keeps its size.
    /// </summary>
    public void MakePixelPerfect()
    {
        UISpriteData data = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (data == null)
        {
            return;
        }
        mWidth = data.width;
        mHeight = data.height;
    }
}
