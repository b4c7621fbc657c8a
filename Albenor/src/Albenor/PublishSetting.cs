using UnityEngine;

namespace Albenor
{
    /// <summary>
    /// The versions the game was published with (Assets/Resources/PublishSetting).
    /// </summary>
    public class PublishSetting : ScriptableObject
    {
        public int codeVersion;
        public int resVersion;
    }
}
