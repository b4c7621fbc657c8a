// Stand-in for the Unity engine's renderers and materials: nothing is drawn; they keep their values.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Shader shader;
    }

    public class Renderer : Component
    {
        private Material _sharedMaterial;
        private Material _material;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; }
        }

        public Material[] sharedMaterials
        {
            get { return new Material[] { _sharedMaterial }; }
        }

        /// <summary>
        /// The renderer's own copy of its shared material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = _sharedMaterial != null ? Object.Instantiate(_sharedMaterial) : new Material();
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
