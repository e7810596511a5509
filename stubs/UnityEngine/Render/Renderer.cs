// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer and MeshRenderer without drawing. As in
// Unity, reading material/materials gives this renderer its own copies of the shared materials (made once, named
// "<name> (Instance)"), while sharedMaterial(s) reads and writes the shared ones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        HashSet<Material> _instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                Material[] m = (Material[])_materials.Clone();
                if (m.Length == 0) m = new Material[1];
                m[0] = value;
                _materials = m;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get => _materials.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++)
                    Instance(i);
                return (Material[])_materials.Clone();
            }
            set => sharedMaterials = value;
        }

        Material Instance(int index)
        {
            Material m = _materials[index];
            if (m == null || _instances.Contains(m))
                return _materials[index];
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            // The array may still be shared with the object this one was copied from.
            Material[] list = (Material[])_materials.Clone();
            list[index] = copy;
            _materials = list;
            _instances = new HashSet<Material>(_instances) { copy };
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        static Material s_default;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public SpriteRenderer()
        {
            if (s_default == null)
            {
                s_default = new Material(Shader.Find("Sprites/Default"));
                s_default.name = "Sprites-Default";
            }
            sharedMaterial = s_default;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
