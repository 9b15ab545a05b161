// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, ParticleSystemRenderer, SpriteRenderer) (Unity engine): holders; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared = new Material();
        [System.NonSerialized] bool own;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared;
            set { shared = value; own = false; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material first.
        public Material material
        {
            get
            {
                if (!own && shared != null)
                {
                    shared = new Material(shared);
                    own = true;
                }
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }
}
