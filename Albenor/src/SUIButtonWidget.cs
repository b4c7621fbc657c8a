/// <summary>
/// Wraps an NGUI UIButton. Setup registers the configured click method with the executer and adds
/// OnButtonClick to the button's onClick list; Release drops the executer and clears that list.
/// </summary>
public class SUIButtonWidget : ButtonWidget
{
    public UIButton button;
    static EventDelegate s_Del = new EventDelegate(null);
    protected override void SetupExecuter()
    {
        _executer.SetupMethod(data.OnBtnClick);

        button = data.widget.GetComponent<UIButton>();
        if (button == null)
        {
            UnityEngine.Debug.LogError("SUIButton Init Failed !! owner[" + owner.name
                                        + "] widget[" + data.widget.name + "]");
            return;
        }

        // Invalid delegates are removed first, and i steps back after each removal so the shifted
        // entry is checked. OnButtonClick is added only if no valid delegate remains, so a
        // repeated setup warns instead of adding a second one.
        for (int i = 0; i < button.onClick.Count; i++) {
            if (!button.onClick[i].isValid) {
                button.onClick.RemoveAt(i);
                i--;
            }
        }

        if (button.onClick.Count <= 0) {
            button.onClick.Add(new EventDelegate(OnButtonClick));
        }else{
            UnityEngine.Debug.LogWarning("SUIButtonWidget try add second event [" + owner.name + "][" + data.OnBtnClick +"]");
        }
    }

    public override void Release()
    {
        _executer = null;
        if (button != null)
        {
            button.onClick.Clear();
        }
    }
}
