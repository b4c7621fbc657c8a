// Stand-in for the Unity engine's renderers and materials: nothing is drawn; they keep their values.
// A material has one colour property, its main colour "_Color", and keeps the floats set on it; a
// renderer's bounds are those of a unit cube under its object's transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Shader shader;

        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color";
        }

        public Color GetColor(string propertyName)
        {
            return HasProperty(propertyName) ? color : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color value)
        {
            if (HasProperty(propertyName))
            {
                color = value;
            }
        }

        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>
        /// A copy made by Instantiate shares the table of values with its original, so each change
        /// makes a table of its own.
        /// </summary>
        public void SetFloat(string name, float value)
        {
            Dictionary<string, float> floats = new Dictionary<string, float>(_floats);
            floats[name] = value;
            _floats = floats;
        }
    }

    public class Renderer : Component
    {
        private Material _sharedMaterial;
        private Material _material;

        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; }
        }

        public Material[] sharedMaterials
        {
            get { return _sharedMaterial != null ? new Material[] { _sharedMaterial } : new Material[0]; }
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
                    _material = _sharedMaterial != null ? (Material)Object.Instantiate(_sharedMaterial) : new Material();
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
