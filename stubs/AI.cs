// Stand-in for Unity's NavMesh: the agent walks straight toward its destination over flat ground.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, radius = 0.5f, height = 2;
        bool hasPath;
        Vector3 target;

        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }

        public bool SetDestination(Vector3 point)
        {
            target = point;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath) return;
            Vector3 to = target - transform.position;
            to.y = 0;
            if (to.magnitude < 1e-3f) return;
            transform.rotation = Quaternion.LookRotation(to);
            transform.position += Vector3.ClampMagnitude(to, speed * Time.deltaTime);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// All of the ground is walkable here, so the point itself is on the navmesh.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
