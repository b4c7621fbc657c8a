/// <summary>
/// Wraps an NGUI UISprite and exposes its sprite name and color. Setup only looks up the component
/// and logs an error when it is absent; Release has nothing to undo because no events are added.
/// </summary>
public class SUISpriteWidget : SpriteWidget
{
    public UISprite sprite;

    public override string SpriteName
    {
        get
        {
            return sprite.spriteName;
        }
        set
        {
            sprite.spriteName = value;
        }
    }

    public override UnityEngine.Color Color
    {
        get
        {
            return sprite.color;
        }
        set
        {
            sprite.color = value;
        }
    }
    protected override void SetupExecuter()
    {
        sprite = data.widget.GetComponent<UISprite>();
        if (sprite == null)
        {
            UnityEngine.Debug.LogError("SUILableWidget Init Failed!! owner[" + owner.name
                                        + "]widget[" + data.widget.name + "]");
            return;
        }
    }

    public override void Release()
    {

    }
}
