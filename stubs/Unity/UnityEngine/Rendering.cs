// Stand-in for the engine's rendering objects (Renderer, MeshRenderer, Material, Shader, MeshFilter, Mesh): state only, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        private bool ownsMaterial;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                ownsMaterial = false;
            }
        }

        /// <summary>
        /// The first get makes this renderer's own copy of the shared material, named "&lt;name&gt; (Instance)", and uses it
        /// from then on; without a material the copy is of a default one. Setting uses the given material as the shared one.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    Material source = m_Material ?? new Material(Shader.Find("Standard")) { name = "Default-Material" };
                    m_Material = new Material(source) { name = source.name + " (Instance)" };
                    ownsMaterial = true;
                }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>A shader with that name (the stand-in has no shader files to miss).</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy with the source's name, shader and colors.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        /// <summary>The "_Color" property.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;

        /// <summary>The color set under that name; white when unset.</summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : Color.white;
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private int[] triangleArray = new int[0];

        /// <summary>Get and set copy the array, as the engine does.</summary>
        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set => vertexArray = (Vector3[])value.Clone(); }

        /// <summary>Rejected with a logged error (old triangles kept) when the length is not a multiple of 3 or an index is outside the vertices.</summary>
        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set
            {
                if (value.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int index in value)
                {
                    if (index < 0 || index >= vertexArray.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + vertexArray.Length);
                        return;
                    }
                }
                triangleArray = (int[])value.Clone();
            }
        }

        // Normals, bounds, tangents and the optimised layout are only read by a renderer, and the stand-in has none.
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }

        public void RecalculateTangents()
        {
        }

        public void Optimize()
        {
        }
    }
}
