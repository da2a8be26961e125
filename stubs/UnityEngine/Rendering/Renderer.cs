// Stand-in for Unity's Renderer, SpriteRenderer, Material and ParticleSystem: plain objects keeping their state.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Reading material gives the shared material itself, unlike Unity, which first gives the
        /// renderer its own copy of the shared material.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public Material sharedMaterial { get; set; }

        /// <summary>
        /// A zero-size box at the transform's position, where Unity gives the world box around the
        /// drawn geometry.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }

        /// <summary>World bounds: the sprite's bounds scaled and moved by the transform (rotation ignored).</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds(new Vector3(p.x + b.center.x * s.x, p.y + b.center.y * s.y, p.z),
                    new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), 0f));
            }
        }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Texture> m_textures = new System.Collections.Generic.Dictionary<string, Texture>();

        internal Material() { }
        public Material(Material source)
        {
            color = source.color;
            foreach (var kv in source.m_textures) m_textures[kv.Key] = kv.Value;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => m_textures[name] = value;
        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out Texture t) ? t : null;

        readonly System.Collections.Generic.Dictionary<string, Vector4> m_vectors = new System.Collections.Generic.Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) => m_vectors[name] = value;
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem m_owner;
            internal MainModule(ParticleSystem owner) { m_owner = owner; }
            public float duration { get => m_owner.m_duration; set => m_owner.m_duration = value; }
            public bool loop { get => m_owner.m_loop; set => m_owner.m_loop = value; }
        }

        [SerializeField] float m_duration = 5f;
        [SerializeField] bool m_loop = true;
        bool m_playing;
        float m_startTime;

        public MainModule main => new MainModule(this);

        /// <summary>Playing from Play until Stop, or until duration has passed for a non-looping system.</summary>
        public bool isPlaying => m_playing && (m_loop || Time.time - m_startTime < m_duration);

        public void Play() { m_playing = true; m_startTime = Time.time; }
        public void Stop() => m_playing = false;
        /// <summary>
        /// Does nothing here; Unity removes the live particles.
        /// </summary>
        public void Clear() { }
        /// <summary>Fast-forwards and leaves the system paused, as Unity's Simulate does.</summary>
        public void Simulate(float t) => m_playing = false;
    }
}
