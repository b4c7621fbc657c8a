// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; a button answers true in
// the OnGUI pass that follows a click of the host's inside its rectangle.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static List<Vector2> _clicks = new List<Vector2>();

        internal static void BeginPass(List<Vector2> clicks)
        {
            _clicks = new List<Vector2>(clicks);
        }

        internal static void EndPass()
        {
            _clicks.Clear();
        }

        public static bool Button(Rect position, string text)
        {
            foreach (Vector2 click in _clicks)
            {
                if (position.Contains(click))
                {
                    _clicks.Remove(click);
                    return true;
                }
            }
            return false;
        }
    }
}
