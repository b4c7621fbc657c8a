/// <summary>
/// Exposes a filled NGUI UISprite's fillAmount as Amount. Setup logs an error when the widget has
/// no UISprite or has one that isn't of the Filled type. In the second case the sprite stays
/// assigned, so Amount still reads and writes it.
/// </summary>
public class SUIFilledSpriteWidget : FilledSpriteWidget {

    public UISprite sprite;
    protected override void SetupExecuter()
    {
        sprite = data.widget.GetComponent<UISprite>();
        if (sprite == null)
        {
            UnityEngine.Debug.LogError("SUIFilledSpriteWidget Init Failed!! owner[" + owner.name
                                        + "]widget[" + data.widget.name + "]");
            return;
        }

        if (sprite.type != UIBasicSprite.Type.Filled)
        {
            UnityEngine.Debug.LogError("SUIFilledSpriteWidget Init Failed!! UISprite["+data.widget.name+"] is NOT a filled sprite");
            return;
        }
    }

    public override float Amount
    {
        get
        {
            return sprite.fillAmount;
        }
        set
        {
            sprite.fillAmount = value;
        }
    }

    public override void Release()
    {
    }
}
