// Stand-in for Unity's physics (UnityEngine.Rigidbody, Collider, Physics): bodies move by their
// velocity, a trigger is a sphere around its object, and a ray hits only the flat terrain.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public float radius;
        internal readonly HashSet<Rigidbody> inside = new HashSet<Rigidbody>();
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // The ground is flat at the height of the object on the Terrain layer, its normal up.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var ground = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.layer == LayerMask.NameToLayer("Terrain"));
            var dir = direction.normalized;
            if (ground == null || (layerMask & 1 << ground.layer) == 0 || dir.y >= 0) return false;
            var distance = (ground.transform.position.y - origin.y) / dir.y;
            if (distance < 0 || distance > maxDistance) return false;
            hitInfo.point = origin + dir * distance;
            hitInfo.normal = Vector3.up;
            return true;
        }

        internal static void Step(List<Component> active)
        {
            var bodies = active.OfType<Rigidbody>().ToList();
            // No gravity, mass or collisions act on bodies here, whatever useGravity says, unlike
            // Unity's physics.
            foreach (var body in bodies) body.transform.position += body.velocity * Time.deltaTime;
            foreach (var trigger in active.OfType<Collider>().Where(c => c.isTrigger))
                foreach (var body in bodies.Where(b => b.gameObject != trigger.gameObject))
                {
                    var other = body.GetComponent<Collider>();
                    if ((body.transform.position - trigger.transform.position).magnitude <= trigger.radius)
                        trigger.gameObject.SendMessage(trigger.inside.Add(body) ? "OnTriggerEnter" : "OnTriggerStay", other);
                    else if (trigger.inside.Remove(body))
                        trigger.gameObject.SendMessage("OnTriggerExit", other);
                }
        }
    }
}
