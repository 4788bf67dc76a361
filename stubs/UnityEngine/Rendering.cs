// Part of the engine stand-in, a plain stand-in for the Unity engine (not Unity's code).
// Camera (plain perspective/orthographic maths from its transform and Screen), Light, renderers, Sprite,
// Material, Mesh/MeshFilter, TextMesh and ParticleSystem hold their state so a test can read it.
// Nothing is drawn; there are no shaders, textures or particles. Sprite/Material() have stand-in constructors.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// Read-only here and always computed from Screen and rect. In Unity, Camera.aspect can
        /// also be set.
        /// </summary>
        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfView(float distance)
        {
            var h = orthographic ? orthographicSize : distance * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = transform.InverseTransformDirection(position - transform.position);
            var half = HalfView(p.z);
            return new Vector3(0.5f + 0.5f * p.x / half.x, 0.5f + 0.5f * p.y / half.y, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfView(position.z);
            return transform.position + transform.TransformDirection(new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(Screen.width * (rect.x + v.x * rect.width), Screen.height * (rect.y + v.y * rect.height), v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewport(position));

        Vector3 ScreenToViewport(Vector3 p) => new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z);

        // From the near plane; along the view line (perspective) or straight ahead (orthographic).
        public Ray ScreenPointToRay(Vector3 position)
        {
            var v = ScreenToViewport(position);
            var origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    /// <summary>
    /// Empty in this stub. Unity's Light has members such as color, intensity and range.
    /// </summary>
    public sealed class Light : Behaviour
    {
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared.FirstOrDefault(); set => shared = new[] { value }; }

        // Like Unity, reading material(s) first replaces the shared materials with instance copies.
        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                    shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
                instanced = true;
                return (Material[])shared.Clone();
            }
            set
            {
                shared = (Material[])value.Clone();
                instanced = true;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
        public Material()
        {
        }

        /// <summary>
        /// Copies only name and color. Unity's copy constructor copies every property and the
        /// shader of the source.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public Color color { get; set; } = Color.white;
    }

    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];

        public Bounds bounds { get; set; }
        public Vector3[] vertices { get => (Vector3[])vertexArray.Clone(); set { vertexArray = (Vector3[])value.Clone(); RecalculateBounds(); } }

        public void RecalculateBounds()
        {
            var b = new Bounds(vertexArray.FirstOrDefault(), Vector3.zero);
            foreach (var v in vertexArray)
                b.Encapsulate(v);
            bounds = b;
        }

        // Nothing is lit, so no normals are kept.
        public void RecalculateNormals()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        bool instanced;

        public Mesh sharedMesh { get; set; }

        // Like Unity, the first read replaces the shared mesh with an instance copy.
        public Mesh mesh
        {
            get
            {
                if (!instanced && sharedMesh != null)
                {
                    var name = sharedMesh.name + " Instance";
                    sharedMesh = Instantiate(sharedMesh);
                    sharedMesh.name = name;
                }
                instanced = true;
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                instanced = true;
            }
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Changes only this system. Unity's Play and Stop also act on child particle systems by
        /// default.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
