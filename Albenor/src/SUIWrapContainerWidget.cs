/// <summary>
/// Wrap-container wrapper whose setup binds the widget's SUIWrapContainer to itemContainer and logs
/// when it is absent.
/// </summary>
public class SUIWrapContainerWidget : WrapContainerWidget {
    protected override void SetupExecuter() {
        itemContainer = data.widget.GetComponent<SUIWrapContainer>();
        if (itemContainer == null) {
            UnityEngine.Debug.Log("SUIContainerWidget Init Failed! owner[" + owner.name
                                                    + "] widget[" + data.widget.name + "]");
            return;
        }
    }

    /// <summary>
    /// Release clears the container's items, releases the container, then drops the reference, so a
    /// second Release does nothing.
    /// </summary>
    public override void Release()
    {
        if (itemContainer != null)
        {
            itemContainer.Clear();
            if (itemContainer != null)
	        {
                itemContainer.Release();
	        }

            itemContainer = null;
        }
    }
}
