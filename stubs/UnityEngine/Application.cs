// Stand-in for the Unity engine's Application: the program runs as a player, never in the editor.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }
    }
}
