// Stand-in for Unity's physics (part of UnityEngine): box bodies in the x-y plane. Each frame it applies
// gravity and motion, stops a body at the surface of an object that has no Rigidbody (with friction while
// it rests on top, and the contact lasting while it rests there), only reports contacts between two bodies,
// and sends OnCollisionEnter/OnCollisionExit to both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float mass = 1;

        /// <summary>A force over one fixed step of 0.02 s.</summary>
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * (0.02f / mass);
        }
    }

    /// <summary>A box of the given size around the object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    /// <summary>The layers as the project's settings define them.</summary>
    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Human", "Ball" }, layerName);
        }
    }

    public static class Physics
    {
        private const float gravity = -9.81f, friction = 0.6f, touching = 0.001f;
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
                ignored.Add(pair);
            else
                ignored.Remove(pair);
        }

        internal static void Step(float dt)
        {
            if (dt <= 0)
                return;
            Collider[] colliders = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>()).ToArray();
            foreach (Rigidbody body in colliders.Select(c => c.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                if (body.useGravity)
                    body.velocity.y += gravity * dt;
                body.transform.position += body.velocity * dt;
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.GetComponent<Rigidbody>(), bodyB = b.GetComponent<Rigidbody>();
                    if (bodyA == null && bodyB == null || ignored.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer))))
                        continue;
                    Vector3 d = a.transform.position - b.transform.position;
                    float px = (a.size.x + b.size.x) / 2 - Math.Abs(d.x), py = (a.size.y + b.size.y) / 2 - Math.Abs(d.y);
                    if (px < -touching || py < -touching)
                        continue;
                    now.Add((a, b));
                    if (bodyA == null)
                        Stop(bodyB, new Vector3(-d.x, -d.y, 0), px, py, dt);
                    else if (bodyB == null)
                        Stop(bodyA, d, px, py, dt);
                }
            }
            foreach ((Collider a, Collider b) in contacts.Except(now).ToArray())
                Tell(a, b, "OnCollisionExit");
            foreach ((Collider a, Collider b) in now.Except(contacts).ToArray())
                Tell(a, b, "OnCollisionEnter");
            contacts = now;
        }

        /// <summary>Moves the body out along the shallower axis (d points from the surface to the body) and ends its motion into the surface.</summary>
        private static void Stop(Rigidbody body, Vector3 d, float px, float py, float dt)
        {
            Vector3 v = body.velocity;
            if (px < py)
            {
                body.transform.position += new Vector3(Math.Sign(d.x) * Math.Max(px, 0), 0, 0);
                if (v.x * d.x < 0)
                    v.x = 0;
            }
            else
            {
                body.transform.position += new Vector3(0, Math.Sign(d.y) * Math.Max(py, 0), 0);
                if (v.y * d.y < 0)
                    v.y = 0;
                if (d.y > 0)
                    v.x -= Math.Sign(v.x) * Math.Min(Math.Abs(v.x), -friction * gravity * dt);
            }
            body.velocity = v;
        }

        private static void Tell(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.GetComponents<MonoBehaviour>())
                Engine.Send(behaviour, message, new Collision { collider = b });
            foreach (MonoBehaviour behaviour in b.gameObject.GetComponents<MonoBehaviour>())
                Engine.Send(behaviour, message, new Collision { collider = a });
        }
    }
}
