/// <summary>
/// Wraps an NGUI UIInput: Text reads and writes its value, and setup appends delegates that call
/// methods on owner. OnInputCommit names the method for submit and OnValueChange the method for
/// edits. Release clears both lists.
/// </summary>
public class SUIInputWidget : InputWidget
{
    public UIInput textInput;

    protected override void SetupExecuter()
    {
        textInput = data.widget.GetComponent<UIInput>();
        if (textInput == null)
        {
            UnityEngine.Debug.Log("SUIInputWidget Init Failed! owner[" + owner.name
                                                    + "] widget[" + data.widget.name + "]");
            return;
        }
        // EventDelegate binds to the owner's method by name; an empty or null name adds nothing.
        if (!string.IsNullOrEmpty(data.OnInputCommit))
        {
            textInput.onSubmit.Add(new EventDelegate(owner, data.OnInputCommit));
        }
        if (!string.IsNullOrEmpty(data.OnValueChange))
        {
            textInput.onChange.Add(new EventDelegate(owner, data.OnValueChange));
        }
    }

    public override void Release()
    {
        // A widget whose setup failed has no input to release.
        if (textInput == null)
        {
            return;
        }
        // Clearing removes every delegate on both lists, including any added elsewhere.
        textInput.onSubmit.Clear();
        textInput.onChange.Clear();
    }

    public override string Text
    {
        get
        {
            return textInput.value;
        }
        set
        {
            textInput.value = value;
        }
    }
}
