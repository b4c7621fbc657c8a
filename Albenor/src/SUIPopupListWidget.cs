/// <summary>
/// Wraps an NGUI UIPopupList and adds a delegate that calls the owner method named by OnValueChange
/// when the selection changes; Release clears the whole onChange list.
/// </summary>
public class SUIPopupListWidget : PopupWidget{
    public UIPopupList popupList;

    protected override void SetupExecuter()
    {
        popupList = data.widget.GetComponent<UIPopupList>();
        if (popupList == null)
        {
            UnityEngine.Debug.Log("SUIPopupListWidget Init Failed! owner[" + owner.name
                                                    + "] widget[" + data.widget.name + "]");
            return;
        }

        if (!string.IsNullOrEmpty(data.OnValueChange))
        {
            popupList.onChange.Add(new EventDelegate(owner, data.OnValueChange));
        }
    }

    public override void Release()
    {
        popupList.onChange.Clear();
    }
}
