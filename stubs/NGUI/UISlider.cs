// Stand-in for NGUI's UISlider: a progress bar that the player drags; its value works as the bar's.
public class UISlider : UIProgressBar
{
}
