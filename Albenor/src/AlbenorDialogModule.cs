/*
 * Defines the built-in dialog module. It registers five dialog UIs (toast, one-, two- and
 * three-button, and loading), each under an AlertModuleUIs ID with a name and a class. It answers
 * custom commands by passing a toast refresh on to the toast UI if that UI is open. Its ID and
 * name come from AlbenorModuleCommon. It loads its whole asset bundle when it opens and keeps its
 * resources when all of its UIs close.
 */
using Albenor.UI;

/// <summary>
/// 内建的对话框模块
/// </summary>
public class AlbenorDialogModule : AAlbenorModuleBase
{

    #region 模块生命周期方法

    /// <summary>
    /// 响应自定义命令
    /// </summary>
    /// <param name="operation"></param>
    /// <param name="param"></param>
    public override void ProcessCustomCommand(int operation, object param = null)
    {
        // Only ToastTextRefresh is handled; any other operation code is ignored.
        switch (operation)
        {
            case (int)AlertModuleCalls.ToastTextRefresh:
                // If no ToastDialogUI comes back, the toast data is dropped; this path does not
                // open the toast UI.
                ToastDialogUI toast = GetOpennedUi((int)AlertModuleUIs.ToastTextUI) as ToastDialogUI;
                if (toast != null)
                {
                    toast.PopItem(param);
                }
                break;
        }
    }
    #endregion

    protected override void RegistUIs()
    {
        // Arguments are the UI's index in this module, its name, and the class instantiated for
        // it.
        RegistUI(new UIRegisttryData((int)AlertModuleUIs.ToastTextUI, "Toast", typeof(ToastDialogUI)));
        RegistUI(new UIRegisttryData((int)AlertModuleUIs.SingleBtnUI, "SingleBtnDialog", typeof(SingleBtnDialogUI)));
        RegistUI(new UIRegisttryData((int)AlertModuleUIs.TwoBtnUI, "TwoBtnDialog", typeof(TwoBtnDialogUI)));
        RegistUI(new UIRegisttryData((int)AlertModuleUIs.ThreeBtnUI, "ThreeBtnDialog", typeof(ThreeBtnDialogUI)));
        RegistUI(new UIRegisttryData((int)AlertModuleUIs.LoadingUI, "Loading", typeof(LoadingDialogUI)));
    }

    #region 模块属性

    /// <summary>
    /// 模块ID
    /// </summary>
    public override int ModuleID
    {
        get { return AlbenorModuleCommon.BUILDIN_MODULE_DIALOG; }
    }

    /// <summary>
    /// 模块名字
    /// </summary>
    public override string ModuleName
    {
        get { return AlbenorModuleCommon.BUILDIN_DISPLAYER_DIALOG; }
    }

    /// <summary>
    /// 是否在打开模块时加载整个AB文件
    /// </summary>
    public override bool LoadAssetbundleAll
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// 关闭所有UI时是否卸载自己的资源
    /// </summary>
    public override bool UnLoadWhenCloseAll
    {
        get
        {
            return false;
        }
    }
    #endregion
}
