// Stand-in for the Unity engine's Mesh, Texture, Texture2D, Shader and AnimationClip: assets that keep their names; nothing
// is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AnimationClip : Object
    {
    }

    public class Shader : Object
    {
        private static readonly List<Shader> _shaders = new List<Shader>();

        public Shader()
        {
            _shaders.Add(this);
        }

        /// <summary>
        /// A shader that has been loaded, by name; null when there is none.
        /// </summary>
        public static Shader Find(string name)
        {
            return _shaders.Find(delegate(Shader shader) { return shader && shader.name == name; });
        }
    }
}
