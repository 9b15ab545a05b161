// Stand-in for UnityEngine.Rigidbody (Unity engine): marks a body for trigger events; nothing falls or is pushed here.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }
}
