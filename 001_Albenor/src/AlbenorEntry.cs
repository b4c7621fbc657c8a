using UnityEngine;

/// <summary>
/// The start. It sits on EntryObject, starts the framework's managers when it wakes and drives
/// SDevidedUpdater, and through it every IUpdateListener, once a frame.
/// </summary>
public class AlbenorEntry : MonoBehaviour
{
    void Awake()
    {
        AlbenorGameConfiger.GetInstance();
        AlbenorResourceManager.GetInstance().Startup();
        AlbenorBasicResLoader.GetInstance().BeginLoad();
    }

    void Update()
    {
        SDevidedUpdater.GetInstance().DivideUpdate(Time.deltaTime);
    }
}
