// Stand-in for the engine: sphere colliders, trigger overlaps after each fixed step, and a NavMeshAgent that moves straight to its destination.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public Vector3 center;
    }

    static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() => touching.Clear();

        /// <summary>Sends OnTriggerEnter to both sides of each pair that began to overlap since the last step.</summary>
        internal static void Step()
        {
            var live = Engine.LiveComponents().OfType<Collider>().Where(c => c.isActiveAndEnabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Unlike Unity, neither side needs a Rigidbody for the pair to trigger.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject)
                        continue;
                    if (Vector3.Distance(a.transform.position + a.transform.rotation * a.center, b.transform.position + b.transform.rotation * b.center) < a.radius + b.radius)
                        now.Add((a, b));
                }
            }
            // Only OnTriggerEnter is sent; Unity also sends OnTriggerStay and OnTriggerExit.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                foreach (var m in pair.Item1.GetComponents<MonoBehaviour>().ToList())
                    Engine.Send(m, "OnTriggerEnter", pair.Item2);
                foreach (var m in pair.Item2.GetComponents<MonoBehaviour>().ToList())
                    Engine.Send(m, "OnTriggerEnter", pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 velocity;
        [System.NonSerialized] bool hasPath;
        [System.NonSerialized] Vector3 target;

        /// <summary>
        /// Always false, unlike Unity while a path is still being computed.
        /// </summary>
        public bool pathPending => false;
        public Vector3 destination => target;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

        public bool SetDestination(Vector3 point)
        {
            target = point;
            hasPath = true;
            return true;
        }

        internal override void EngineUpdate(float dt)
        {
            if (!hasPath || isStopped || remainingDistance <= stoppingDistance)
            {
                velocity = Vector3.zero;
                return;
            }
            // Moves straight at full speed, while Unity's agent follows the NavMesh and
            // accelerates.
            var next = Vector3.MoveTowards(transform.position, target, speed * dt);
            velocity = dt > 0 ? (next - transform.position) / dt : Vector3.zero;
            transform.position = next;
        }
    }
}
