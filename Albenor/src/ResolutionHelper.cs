/*
 * Tracks the device's native resolution and lowers the render resolution to a quality tier while
 * keeping the aspect ratio. The static constructor reads Screen.currentResolution into both the
 * origin size and the current size. SetDeviceResolution can replace the origin size.
 * SetResolutionQuality scales the origin size down until one side meets the tier size, then
 * applies the result fullscreen. Width and Height report the size last applied; ScreenWidth and
 * ScreenHeight report the origin size.
 */
#region using


#endregion

public class ResolutionHelper 
{
	
	public const float DEFAULT_WIDTH = 1280;
    public const float DEFAULT_HEIGHT = 720;

    static int originWidth;
    static int originHeight;

    static float _deviceHeight;

    /// <summary>
    /// The current height after zooming and clamping.
    /// </summary>
    public static float Height
    {
        get
        {
            return _deviceHeight;
        }
    }

    static float _deviceWidth;
    /// <summary>
    /// The current width after zooming and clamping.
    /// </summary>
    public static float Width
    {
        get
        {
            return _deviceWidth;
        }
    }

    /// <summary>
    /// -1 means no tier has been applied yet, so the first call with any tier runs.
    /// </summary>
    static int _quality = -1;

    static ResolutionHelper()
    {
        originWidth = UnityEngine.Screen.currentResolution.width;
        originHeight = UnityEngine.Screen.currentResolution.height;
        _deviceWidth = originWidth;
        _deviceHeight = originHeight;
    }
	
	public static float ScreenWidth
    {
        get
        {
            return originWidth;
        }
    }
	
	public static float ScreenHeight
    {
        get
        {
            return originHeight;
        }
    }

    /// <summary>
    /// Only replaces the origin size; nothing is applied until the next tier change.
    /// </summary>
    public static void SetDeviceResolution(int deviceWidth, int deviceHeight)
    {
        originWidth = deviceWidth;
        originHeight = deviceHeight;
    }

    /// <summary>
    /// Records the applied size and switches Unity's screen to it in fullscreen mode.
    /// </summary>
    static void SetResolution(int width, int height)
    {
        _deviceWidth = width;
        _deviceHeight = height;
        UnityEngine.Screen.SetResolution(width, height, true);
    }

    public static void SetResolutionQuality(int quality)
    {
        // Repeating the current tier does nothing, even if SetDeviceResolution changed the origin
        // in between.
        if (_quality == quality)
        {
            return;
        }
        _quality = quality;
            
        switch (quality)
        {
            case 0:
                // Tier 0 targets 800x480; a screen that is not larger in both dimensions is left
                // untouched, whereas tiers 1 and 2 reapply the origin size in that case.
                if (originWidth > 800 && originHeight > 480)
                {
                    float ratioX = originWidth / 800f;
                    float ratioY = originHeight / 480f;
                    // Scaling by the smaller ratio keeps both sides at or above the target.
                    // Example: 2560x1440 gives ratios 3.2 and 3, so the height becomes 480 and the
                    // width floor(2560/3) = 853.
                    if (ratioX > ratioY)
                    {
                        float targetWidth = originWidth / ratioY;
                        SetResolution(UnityEngine.Mathf.FloorToInt(targetWidth), 480);
                    }
                    else
                    {
                        float targetHeight = originHeight / ratioX;
                        SetResolution(800, UnityEngine.Mathf.FloorToInt(targetHeight));
                    }
                }
                break;
            // Tier 1 targets 960x640. Example: 1920x1080 gives ratios 2 and 1.6875, so the height
            // is 640 and the width floor(1920/1.6875) = 1137.
            case 1:
                if (originWidth > 960 && originHeight > 640)
                {
                    float ratioX = originWidth / 960f;
                    float ratioY = originHeight / 640f;
                    if (ratioX > ratioY)
                    {
                        float targetWidth = originWidth / ratioY;
                        SetResolution(UnityEngine.Mathf.FloorToInt(targetWidth), 640);
                    }
                    else
                    {
                        float targetHeight = originHeight / ratioX;
                        SetResolution(960, UnityEngine.Mathf.FloorToInt(targetHeight));
                    }

                    
                } else {
                    SetResolution(originWidth, originHeight);
                }
                break;
            // Tier 2 targets 1280x720; a screen of exactly 1280x720 is not strictly larger, so it
            // is reapplied unchanged.
            case 2:
                if (originWidth > DEFAULT_WIDTH && originHeight > DEFAULT_HEIGHT)
                {
                    float ratioX = originWidth / DEFAULT_WIDTH;
                    float ratioY = originHeight / DEFAULT_HEIGHT;
                    if (ratioX > ratioY)
                    {
                        float targetWidth = originWidth / ratioY;
                        SetResolution(UnityEngine.Mathf.FloorToInt(targetWidth), 720);
                    }
                    else
                    {
                        float targetHeight = originHeight / ratioX;
                        SetResolution(1280, UnityEngine.Mathf.FloorToInt(targetHeight));
                    }
                }
                else
                {
                    SetResolution(originWidth, originHeight);
                }
                break;
            // Other values are stored as the current tier but change nothing.
            default: break;
        }
    }
}
