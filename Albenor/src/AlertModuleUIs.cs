/// <summary>
/// The screens of the alert module, by the indexes AlbenorDialogModule registers them with.
/// </summary>
public enum AlertModuleUIs
{
    ToastTextUI = 0,
    SingleBtnUI = 1,
    TwoBtnUI = 2,
    ThreeBtnUI = 3,
    LoadingUI = 4
}
