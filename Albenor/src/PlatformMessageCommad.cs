/// <summary>
/// Holds constant codes: short message ids exchanged with the platform layer, and int states
/// reported for an Android OBB download. Some message ids carry a note marking them as
/// Android-only.
/// </summary>
public class PlatformMessageCommad
{
    /// <summary>
    /// The message ids are shorts, and the download states below are ints.
    /// </summary>
    public const short REQUEST_APP_VERSION                      = 0;
    public const short MESSAGE_TEST                             = 111;
    public const short OAS_LOGIN_MESSAGE                        = 100;
    public const short OAS_BUY_PRODUCT_MESSAGE                  = 101;
    public const short OAS_RESET_GAME                           = 102;//仅android
    public const short OAS_ANDROID_OBB_STATE_MESSAGE            = 110;//仅android
    public const short OAS_ANDROID_OBB_DOWNLOAD_PROGRESS        = 111;//仅android
    public const short UNITY_MESSAGE_OBB_NEED_GOOGLE_ACCOUNT    = 112;//仅android
    public const short STOP_RECORD                              = 113;



    /// <summary>
    /// States 1 to 5 describe a download that is in progress or complete.
    /// </summary>
    public const int STATE_IDLE = 1; // StopSelf();
    public const int STATE_FETCHING_URL = 2; // FetchOpenAndroidLinksTask.obtainPaths();
    public const int STATE_CONNECTING = 3;
    public const int STATE_DOWNLOADING = 4; // 正在下載
    public const int STATE_COMPLETED = 5;

    /// <summary>
    /// States 6 to 14 are reasons a download is paused, such as a missing network, wifi, roaming or
    /// SD card.
    /// </summary>
    public const int STATE_PAUSED_NETWORK_UNAVAILABLE = 6;
    public const int STATE_PAUSED_BY_REQUEST = 7; // 暫停
    public const int STATE_PAUSED_WIFI_DISABLED_NEED_CELLULAR_PERMISSION = 8;
    public const int STATE_PAUSED_NEED_CELLULAR_PERMISSION = 9;
    public const int STATE_PAUSED_WIFI_DISABLED = 10;
    public const int STATE_PAUSED_NEED_WIFI = 11;
    public const int STATE_PAUSED_ROAMING = 12;
    public const int STATE_PAUSED_NETWORK_SETUP_FAILURE = 13;
    public const int STATE_PAUSED_SDCARD_UNAVAILABLE = 14;

    /// <summary>
    /// States 15 to 19 are end states in which the download failed.
    /// </summary>
    public const int STATE_FAILED_UNLICENSED = 15;
    public const int STATE_FAILED_FETCHING_URL = 16;
    public const int STATE_FAILED_SDCARD_FULL = 17;
    public const int STATE_FAILED_CANCELED = 18;
    public const int STATE_FAILED = 19;
}
