/// <summary>
/// Container wrapper whose setup binds the widget's SUIItemContainer to itemContainer; without one,
/// it logs and leaves itemContainer null.
/// </summary>
public class SUIContainerWidget : ContainerWidget {

    protected override void SetupExecuter() {
        itemContainer = data.widget.GetComponent<SUIItemContainer>();
        if (itemContainer == null) {
            UnityEngine.Debug.Log("SUIContainerWidget Init Failed! owner[" + owner.name
                                                    + "] widget[" + data.widget.name + "]");
            return;
        }
    }
}
