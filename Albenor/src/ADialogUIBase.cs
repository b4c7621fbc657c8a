/*
 * Base for dialog screens, placed on the "main" layer by the "Dialog" displayer and opened with a
 * scale-to-one animation. It holds the AlertData that subclasses store and then check.
 */
using UnityEngine;

public abstract class ADialogUIBase : AAlbenorUIBase
{
    public override string DefaultLayer
    {
        get
        {
            return "main";
        }
    }

    public override string Displayer
    {
        get
        {
            return "Dialog";
        }
    }

    public override UIAnimatorType OpenAnim
    {
        get
        {
            return UIAnimatorType.ScaleToOne;
        }
    }

    protected AlertData mAlertData = null;

    /// <summary>
    /// Returns false and logs a warning when no alert data is stored, so callers can stop early.
    /// </summary>
    protected bool AlertDataReady()
    {
        if(mAlertData!=null)
            return true;

        SLog.Warnning(this, "Null alert data");
        return false;
    }
}
