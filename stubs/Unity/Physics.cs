// Stand-in for Unity's Physics, RaycastHit and QueryTriggerInteraction. Not Unity: the stand-in has no
// colliders, so a ray never hits anything.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { Ignore }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static partial class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            return false;
        }
    }
}
