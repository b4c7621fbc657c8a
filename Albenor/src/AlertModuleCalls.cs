/// <summary>
/// The custom operations of the alert module, as AlbenorDialogModule.ProcessCustomCommand reads them.
/// </summary>
public enum AlertModuleCalls
{
    ToastTextRefresh = 5
}
