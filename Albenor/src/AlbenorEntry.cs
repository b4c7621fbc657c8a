using Albenor.Commons.Execution;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start. It sits on EntryObject, starts the framework's managers when it wakes and drives
/// SDevidedUpdater, and through it every IUpdateListener, once a frame. It also polls the voice
/// engine once GV has one, and hands the application's pause and resume to GV. It builds the GUI
/// root that a scene would hold, registers the built-in dialog module and starts the alerts.
/// </summary>
public class AlbenorEntry : MonoBehaviour
{
    void Awake()
    {
        AlbenorGameConfiger.GetInstance();
        AlbenorResourceManager.GetInstance().Startup();
        AlbenorBasicResLoader.GetInstance().BeginLoad();
        Executors.Startup();
        AudioManager.GetInstance();
        PlayerPrefsHelper.StartUp();
        BuildGUIRoot();
        AlbenorModuleFactory.GetInstance().RegistModule(new ModuleRegistry(AlbenorModuleCommon.BUILDIN_MODULE_DIALOG, typeof(AlbenorDialogModule)));
        AlertManager.GetInstance().Startup();
        GameLangManager.GetInstance().Startup();
    }

    /// <summary>
    /// The AlbenorGUIManager object with its UIRoot and panel, its UI camera and its displayers, each
    /// with its layers from the bottom up and its close layer; the manager wakes, and sets up its
    /// displayers, once they are all there.
    /// </summary>
    void BuildGUIRoot()
    {
        GameObject root = new GameObject("AlbenorGUIManager");
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        root.AddComponent<UIPanel>();
        GameObject uiCamera = new GameObject("Camera");
        uiCamera.transform.parent = root.transform;
        uiCamera.AddComponent<Camera>().orthographic = true;
        uiCamera.AddComponent<UICamera>();
        AlbenorGUIManager manager = root.AddComponent<AlbenorGUIManager>();
        manager.displayerList.Add(AddDisplayer(root, "Main", 0, "under_main", "joyStick", "main", "upon_main", "Tip"));
        manager.displayerList.Add(AddDisplayer(root, "Dialog", 10000, "main"));
        manager.displayerList.Add(AddDisplayer(root, "Overlay", 20000, "main"));
        root.SetActive(true);
    }

    UIDisplayer AddDisplayer(GameObject root, string name, int baseDepth, params string[] layers)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = root.transform;
        UIDisplayer displayer = go.AddComponent<UIDisplayer>();
        displayer.name = name;
        displayer.baseDepth = baseDepth;
        displayer.supportLayers = new List<string>(layers);
        GameObject closeLayer = new GameObject("close");
        closeLayer.transform.parent = go.transform;
        displayer.closeLayer = closeLayer.AddComponent<UI2DLayer>();
        return displayer;
    }

    void Update()
    {
        SDevidedUpdater.GetInstance().DivideUpdate(Time.deltaTime);
        GV.GetInstance().Update();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        GV.GetInstance().OnApplicationPause(pauseStatus);
    }
}
