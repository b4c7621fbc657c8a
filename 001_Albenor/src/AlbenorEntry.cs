using Albenor.Commons.Execution;
using UnityEngine;

/// <summary>
/// The start. It sits on EntryObject, starts the framework's managers when it wakes and drives
/// SDevidedUpdater, and through it every IUpdateListener, once a frame. It also polls the voice
/// engine once GV has one, and hands the application's pause and resume to GV.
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
