/// <summary>
/// Exposes an NGUI UIProgressBar value and forwards its change events to named handlers.
/// </summary>
public class SUIProgressBarWidget : ProgressBarWidget {

    public UIProgressBar progressbar;

    public override float Value
    {
        get
        {
            return progressbar.value;
        }
        set
        {
            progressbar.value = value;
        }
    }

    protected override void SetupExecuter()
    {
        progressbar = data.widget.GetComponent<UIProgressBar>();
        if (progressbar == null)
        {
            UnityEngine.Debug.Log("SUIProgressBarWidget Init Failed! owner[" + owner.name
                                                    + "] widget[" + data.widget.name + "]");
            return;
        }

        if (!string.IsNullOrEmpty(data.OnValueChange))
        {
            progressbar.onChange.Add(new EventDelegate(owner, data.OnValueChange));
        }

        // The drag-complete handler is also added to onChange, so it runs on every value change as
        // well.
        if (!string.IsNullOrEmpty(data.OnPbDrageComplete))
        {
            progressbar.onChange.Add(new EventDelegate(owner, data.OnPbDrageComplete));
        }
    }

    public override void Release()
    {
        // Both handlers share onChange, so a single Clear removes both.
        progressbar.onChange.Clear();
    }
}
