/*
 * Loading dialog that can close itself after a delay. OnStart takes the delay from the AlertData
 * it is given. OnOpenComplete turns a positive delay into a deadline on Time.time, which Update
 * checks every frame before calling SelfClose. A delay of 0 or less leaves the dialog open until
 * it is closed from outside, and OnStop clears both the data and the deadline.
 */
using UnityEngine;

public class LoadingDialogUI : ADialogUIBase
{
    public override void OnStart(object param = null)
    {
        if (param == null)
            return;

        if (param is AlertData)
        {
            mAlertData = param as AlertData;
            duration = mAlertData.duration;
        }
    }

    public override void OnOpenBegin()
    {
        if (!AlertDataReady())
            return;
    }

    public override void OnOpenComplete()
    {
        base.OnOpenComplete();

        if (duration > 0) {
            // For example, opening completes at time 10 with a duration of 2, so the dialog closes
            // on the first frame at or after 12.
            mAutoCloseTime = Time.time + duration;
        } else {
            mAutoCloseTime = 0;
        }
    }

    float duration;
    float mAutoCloseTime;

    public override void OnStop(object param = null)
    {
        if (mAlertData != null)
        {
            mAlertData = null;
        }
        // A dialog closed before its time must not take its old deadline into its next opening.
        mAutoCloseTime = 0;
    }

    public override void OnPostWidgetAssemble(WidgetBase widget)
    {

    }

    void Update()
    {
        if(mAutoCloseTime>0 && Time.time>=mAutoCloseTime){
            SelfClose();
            // Cleared so that SelfClose is requested only once per deadline.
            mAutoCloseTime = 0;
        }
    }
}
