// Stand-in for the Unity engine's navigation: agents walk straight to their destination; volumes refuse areas.
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;
        public int areaMask { get; set; } = -1;
        public bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return hasPath = true;
        }

        internal void Step(float deltaTime)
        {
            if (!hasPath) return;
            Vector3 way = _destination - transform.position;
            if (way.magnitude <= speed * deltaTime)
            {
                transform.position = _destination;
                hasPath = false;
                return;
            }
            transform.position += way * (speed * deltaTime / way.magnitude);
        }
    }

    public class NavMeshObstacle : Behaviour { }

    // Marks a box (size, centred on the object) as the given area.
    public class NavMeshModifierVolume : Behaviour
    {
        public int area { get; set; }
        public Vector3 size { get; set; }

        internal bool Contains(Vector3 point)
        {
            return Mathf.Abs(point.x - transform.position.x) <= size.x / 2 && Mathf.Abs(point.y - transform.position.y) <= size.y / 2;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // The point itself, unless it lies in an enabled volume whose area is not in the mask.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return !Object.FindObjectsOfType<NavMeshModifierVolume>().Any(v => v.enabled && (areaMask & 1 << v.area) == 0 && v.Contains(sourcePosition));
        }
    }
}
