// Stand-in for the Unity engine's TextAsset: a text file among the assets (.txt, .xml, .lua, .json
// data, ...).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string _text;

        internal TextAsset(string text)
        {
            _text = text;
        }

        public string text
        {
            get { return _text; }
        }
    }
}
