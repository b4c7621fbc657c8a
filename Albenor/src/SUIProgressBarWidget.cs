/// <summary>
/// Wraps an NGUI UIProgressBar: Value passes through to the bar's value. Setup appends an
/// owner-method delegate to onChange and sets onDragFinished to run the OnPbDrageComplete method;
/// Release removes both.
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

        // The drag-complete handler runs once, when the player has finished dragging the bar.
        if (!string.IsNullOrEmpty(data.OnPbDrageComplete))
        {
            EventDelegate dragComplete = new EventDelegate(owner, data.OnPbDrageComplete);
            // onDragFinished holds a single callback, so this assignment replaces any earlier one,
            // while onChange is a list that gets appended to. The EventDelegate is built once here
            // and reused on every drag.
            progressbar.onDragFinished = delegate { dragComplete.Execute(); };
        }
    }

    public override void Release()
    {
        // A widget whose setup failed has no bar to release.
        if (progressbar == null)
        {
            return;
        }
        progressbar.onChange.Clear();
        progressbar.onDragFinished = null;
    }
}
