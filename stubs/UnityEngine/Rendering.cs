// Engine stand-in: renderers, materials and meshes. Draws nothing; keeps materials (texture and
// its offset), blend shape weights and real mesh data, and tells whether a renderer is on screen
// from the main camera's view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return offsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f);
        }

        /// <summary>The copy a renderer makes when a script asks for its own material.</summary>
        internal Material Copy()
        {
            Material m = new Material { name = name + " (Instance)", mainTexture = mainTexture, color = color };
            m.offsets = new Dictionary<string, Vector2>(offsets);
            return m;
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        // Each renderer copies its materials on its own first use of material/materials.
        [NonSerialized] bool instanced;
        // Whether the main camera saw it last frame (for OnBecameVisible/OnBecameInvisible).
        [NonSerialized] internal bool seen;

        public bool enabled { get; set; } = true;

        /// <summary>Enabled, active and in front of Camera.main within its viewport; false with no camera.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Camera cam = Camera.main;
                if (cam == null) return false;
                Vector3 v = cam.WorldToViewportPoint(transform.position);
                return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
            }
        }

        void Instance()
        {
            if (instanced) return;
            // A renderer nobody gave a material gets a blank one (missing art is a blank placeholder).
            if (shared.Length == 0) shared = new[] { new Material { name = "Default-Material" } };
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = shared[i].Copy();
            instanced = true;
        }

        public Material material
        {
            get { Instance(); return shared[0]; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; }
        }

        public Material sharedMaterial
        {
            get { return shared.Length == 0 ? null : shared[0]; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        List<float> weights = new List<float>();

        public void SetBlendShapeWeight(int index, float value)
        {
            while (weights.Count <= index) weights.Add(0f);
            weights[index] = value;
        }

        public float GetBlendShapeWeight(int index) { return index < weights.Count ? weights[index] : 0f; }
    }

    public class Mesh : Object
    {
        Vector3[] vertexData = new Vector3[0];
        int[] triangleData = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexData.Clone(); }
            set { vertexData = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])triangleData.Clone(); }
            set { triangleData = value == null ? new int[0] : (int[])value.Clone(); }
        }

        /// <summary>Nothing reads a mesh's bounds or normals back, so there is nothing to recalculate.</summary>
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }

        /// <summary>Joins the instances' meshes into this one, each moved by its matrix, as one sub-mesh.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) { Debug.Log("Combine mesh instance is null"); continue; }
                Mesh m = ci.mesh;
                int offset = verts.Count;
                foreach (Vector3 v in m.vertexData) verts.Add(ci.transform.MultiplyPoint3x4(v));
                foreach (int i in m.triangleData) tris.Add(i + offset);
            }
            vertexData = verts.ToArray();
            triangleData = tris.ToArray();
        }

        internal Mesh Copy()
        {
            // The arrays are never changed in place, so the copy may share them.
            return new Mesh { name = name + " Instance", vertexData = vertexData, triangleData = triangleData };
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        // The filter copies its shared mesh on its own first use of mesh.
        [NonSerialized] bool instanced;

        public Mesh sharedMesh
        {
            get { return shared; }
            set { shared = value; instanced = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (!instanced)
                {
                    shared = shared == null ? new Mesh() : shared.Copy();
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }
}
