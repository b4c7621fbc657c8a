// Stand-in for the Standard Assets' image effects (UnityStandardAssets.ImageEffects): only the
// screen overlay's blend modes, used as a data field. No effect is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class ScreenOverlay
    {
        public enum OverlayBlendMode
        {
            Additive = 0,
            ScreenBlend = 1,
            Multiply = 2,
            Overlay = 3,
            AlphaBlend = 4
        }
    }
}
