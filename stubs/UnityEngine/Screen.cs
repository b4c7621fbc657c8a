// Stand-in for the Unity engine's Screen: the window's size in pixels, 1280x720 until SetResolution
// changes it.
namespace UnityEngine
{
    public static class Screen
    {
        private static int _width = 1280;
        private static int _height = 720;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
        }
    }
}
