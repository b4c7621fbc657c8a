// Stand-in for the Unity engine's Screen: the window's size in pixels, 1280x720 until SetResolution
// changes it, on a display of 1280x720 (currentResolution), which SetResolution leaves as it is.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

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

        public static Resolution currentResolution
        {
            get
            {
                Resolution display = new Resolution();
                display.width = 1280;
                display.height = 720;
                return display;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
        }
    }
}
