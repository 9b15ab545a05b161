// Stand-in for UnityEngine.ParticleSystem (Unity engine): Play/Stop do nothing; its shape module holds the renderer it emits from. Nothing is drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        MeshRenderer shapeRenderer;

        public ShapeModule shape => new ShapeModule(this);

        public void Play() { }
        public void Stop() { }

        // Like Unity's modules, a handle whose setters write into its particle system.
        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public MeshRenderer meshRenderer
            {
                get => system.shapeRenderer;
                set => system.shapeRenderer = value;
            }
        }
    }
}
