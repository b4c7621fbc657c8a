// Stand-in for NGUI's UISlider: a progress bar that the player drags; its value works as the bar's.
// It takes the OnPress message sent to its object, as NGUI's camera would send it: the end of the
// press raises onDragFinished.
public class UISlider : UIProgressBar
{
    void OnPress(bool pressed)
    {
        if (!pressed && onDragFinished != null)
        {
            onDragFinished();
        }
    }
}
