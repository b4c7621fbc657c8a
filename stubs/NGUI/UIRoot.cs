// Stand-in for NGUI's UIRoot: the top of the UI, whose height in UI units is manualHeight whatever
// the screen's height in pixels. NGUI scales the root so that its camera sees that height; here the
// root keeps its scale, and each frame the cameras under it are sized to see that height instead.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    void Update()
    {
        foreach (Camera camera in GetComponentsInChildren<Camera>())
        {
            camera.orthographicSize = activeHeight * 0.5f;
        }
    }
}
