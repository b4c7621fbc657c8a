/// <summary>
/// Wraps an NGUI UIToggle: setup always appends OnToggleValueChange to onChange and, when
/// OnValueChange names a method, registers it with the executer. Value passes through to the toggle
/// state, and Release clears onChange.
/// </summary>
public class SUIToggleWidget : ToggleWidget {

    public UIToggle toggle;

    public override bool Value
    {
        get
        {
            return toggle.value;
        }
        set
        {
            toggle.value = value;
        }
    }

    protected override void SetupExecuter()
    {
        toggle = data.widget.GetComponent<UIToggle>();
        if (toggle == null)
        {
            UnityEngine.Debug.Log("SUIToggleWidget Init Failed! owner[" + owner.name
                                                    + "] widget[" + data.widget.name + "]");
            return;
        }

        toggle.onChange.Add(new EventDelegate(OnToggleValueChange));
        if (!string.IsNullOrEmpty(data.OnValueChange))
        {
            _executer.SetupMethod(data.OnValueChange);
        }
    }

    /// <summary>
    /// Each change first raises the base class's value-change notification with the new state, then
    /// executes the configured method with that same state.
    /// </summary>
    protected void OnToggleValueChange()
    {
        InvokeOnValueChange(toggle.value);
        if (!string.IsNullOrEmpty(data.OnValueChange))
        {
            _executer.Execute(data.OnValueChange, toggle.value);
        }
    }

    public override void Release()
    {
        toggle.onChange.Clear();
    }
}
