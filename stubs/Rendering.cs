// Stand-in for Unity's renderers, assets, particles and audio. Nothing is drawn or heard: the
// components keep their values, a renderer's bounds come from its sprite and transform, a particle
// system and an audio source know whether they are playing.
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Size in world units.</summary>
        public Vector2 size = Vector2.one;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public bool isDynamic;

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        /// <summary>
        /// Empty in this stub, so normals stay unset; Unity computes them from the triangles and
        /// vertices.
        /// </summary>
        public void RecalculateNormals() { }
        public void MarkDynamic() { isDynamic = true; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>The object's own mesh: the shared one is copied on first use, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_OwnMesh)
                {
                    sharedMesh = sharedMesh ? Instantiate(sharedMesh) : new Mesh();
                    m_OwnMesh = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                m_OwnMesh = true;
            }
        }

        bool m_OwnMesh;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter == null || !filter.sharedMesh || filter.sharedMesh.vertices.Length == 0)
                    return new Bounds(transform.position, Vector3.zero);
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                foreach (var v in filter.sharedMesh.vertices)
                {
                    var p = transform.TransformPoint(v);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = sprite ? sprite.size : Vector2.zero;
                // Unlike Unity, whose bounds follow the sprite's pivot and enclose the rotated
                // sprite, this box is centred on the transform's position and ignores rotation.
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool m_Playing;

        /// <summary>
        /// Stays true until Stop is called; a non-looping system in Unity stops by itself when its
        /// duration ends.
        /// </summary>
        public bool isPlaying { get { return m_Playing && gameObject.activeInHierarchy; } }

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    public class AudioClip : Object
    {
        public float length = 1;

        /// <summary>Stand-in only: a silent clip of that name and length.</summary>
        public static AudioClip Create(string name, float length)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float m_StartedAt = -1;
        float m_PausedAt = -1;

        /// <summary>True while a clip plays: for its length, or until stopped when it loops.</summary>
        public bool isPlaying
        {
            get
            {
                if (m_StartedAt < 0 || m_PausedAt >= 0 || clip == null)
                    return false;
                return loop || Time.unscaledTime - m_StartedAt < clip.length;
            }
        }

        public void Play()
        {
            if (m_PausedAt >= 0 && m_StartedAt >= 0)
                m_StartedAt += Time.unscaledTime - m_PausedAt;
            else
                m_StartedAt = Time.unscaledTime;
            m_PausedAt = -1;
        }

        public void Stop()
        {
            m_StartedAt = -1;
            m_PausedAt = -1;
        }

        public void Pause()
        {
            if (isPlaying)
                m_PausedAt = Time.unscaledTime;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}
