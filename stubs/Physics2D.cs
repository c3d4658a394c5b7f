// Stand-in for Unity's 2D physics, kept plain: colliders as shapes (edges, boxes, circles), ray,
// line and circle casts, bodies with velocity and gravity that rest on edge colliders below them and
// stop against solid colliders that have no body, wheel motors that push or hold their body, and
// trigger enter events. There is no joint solver and no contact between two bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] float m_AngularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        public bool simulated = true;
        Vector2 m_Force;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!simulated)
                return;
            if (mode == ForceMode2D.Impulse)
                m_Velocity += force / mass;
            else
                m_Force += force;
        }

        public void AddTorque(float torque)
        {
            if (simulated)
                m_AngularVelocity += torque / mass;
        }

        internal void Step(float dt, List<Collider2D> edges, List<Collider2D> solids)
        {
            m_Velocity += m_Force / mass * dt + Physics2D.gravity * gravityScale * dt;
            m_Force = Vector2.zero;
            // A motor on at speed 0 holds the wheels.
            foreach (var joint in GetComponents<WheelJoint2D>())
            {
                if (joint.enabled && joint.useMotor)
                {
                    // The motor replaces the x velocity outright, so forces and gravity along x
                    // are lost that step. For example, motorSpeed 360 gives -360 × 0.01745 × 0.5 ≈
                    // -3.14 units a second, and a positive speed moves left. Unity instead turns
                    // the wheel through the joint, limited by the motor's maximum torque, and the
                    // body moves only through wheel contact.
                    m_Velocity.x = -joint.motor.motorSpeed * Mathf.Deg2Rad * 0.5f;
                    break;
                }
            }

            // Only the first enabled collider that is neither a trigger nor an edge takes part in
            // blocking and in resting on edges. Unity uses every collider attached to the body.
            var own = SolidCollider();
            float bottomBefore = own != null ? own.Bottom() : 0;
            var before = transform.position;
            bool touchedBefore = own != null && TouchesSolid(own, solids);
            transform.position += (Vector3)(m_Velocity * dt);
            if (m_AngularVelocity != 0)
                transform.rotation = transform.rotation * Quaternion.Euler(0, 0, m_AngularVelocity * dt);
            if (own == null)
                return;
            // A move into a solid with no body of its own is undone, across first, then down.
            if (!touchedBefore && TouchesSolid(own, solids))
            {
                transform.position = new Vector3(before.x, transform.position.y, transform.position.z);
                m_Velocity.x = 0;
                if (TouchesSolid(own, solids))
                {
                    transform.position = before;
                    m_Velocity.y = 0;
                }
            }
            RestOnGround(own, bottomBefore, edges);
        }

        bool TouchesSolid(Collider2D own, List<Collider2D> solids)
        {
            foreach (var solid in solids)
                if (!Physics2D.GetIgnoreLayerCollision(solid.gameObject.layer, gameObject.layer) && own.GetShape().Overlaps(solid.GetShape()))
                    return true;
            return false;
        }

        Collider2D SolidCollider()
        {
            foreach (var c in GetComponents<Collider2D>())
                if (c.enabled && !c.isTrigger && !(c is EdgeCollider2D))
                    return c;
            return null;
        }

        /// <summary>A body whose collider reaches an edge collider below it is put on the surface.</summary>
        void RestOnGround(Collider2D own, float bottomBefore, List<Collider2D> edges)
        {
            float bottom = own.Bottom();
            var x = own.Center().x;
            // Unity pushes bodies out of edge colliders through contacts on either side. Here the
            // body is lifted onto the highest edge found below a point one unit above its higher
            // bottom. For example, if the bottom moves from 0.2 to -0.1 with an edge at 0, the ray
            // starts at 1.2 and reaches -0.11. It hits at 0, so the body rises 0.1 and its
            // downward speed is zeroed.
            float top = Mathf.Max(bottom, bottomBefore) + 1.0f;
            float best = float.NegativeInfinity;
            foreach (var edge in edges)
            {
                if (Physics2D.GetIgnoreLayerCollision(edge.gameObject.layer, gameObject.layer))
                    continue;
                RaycastHit2D hit;
                if (edge.Raycast(new Vector2(x, top), Vector2.down, top - bottom + 0.01f, out hit) && hit.point.y > best)
                    best = hit.point.y;
            }
            if (best > bottom)
            {
                transform.position += new Vector3(0, best - bottom, 0);
                if (m_Velocity.y < 0)
                    m_Velocity.y = 0;
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                var s = GetShape();
                Vector2 min, max;
                s.Box(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        ColliderShape m_Shape;
        int m_ShapeStamp = -1;
        Vector3 m_ShapePosition;
        Quaternion m_ShapeRotation;
        Vector3 m_ShapeScale;

        /// <summary>The outline in world space, made again when the transform or the shape changes.</summary>
        internal ColliderShape GetShape()
        {
            if (m_Shape != null && m_ShapeStamp == Transform.s_Changes)
                return m_Shape;
            m_ShapeStamp = Transform.s_Changes;
            var t = transform;
            var position = t.position;
            var rotation = t.rotation;
            var scale = t.lossyScale;
            if (m_Shape == null || m_ShapePosition != position || m_ShapeRotation != rotation || m_ShapeScale != scale)
            {
                m_Shape = BuildShape(t);
                m_ShapePosition = position;
                m_ShapeRotation = rotation;
                m_ShapeScale = scale;
            }
            return m_Shape;
        }

        internal void ShapeChanged()
        {
            m_Shape = null;
        }

        internal abstract ColliderShape BuildShape(Transform t);

        internal float Bottom()
        {
            Vector2 min, max;
            GetShape().Box(out min, out max);
            return min.y;
        }

        internal Vector2 Center()
        {
            Vector2 min, max;
            GetShape().Box(out min, out max);
            return (min + max) * 0.5f;
        }

        internal bool Raycast(Vector2 origin, Vector2 direction, float distance, out RaycastHit2D hit)
        {
            hit = default(RaycastHit2D);
            float d;
            Vector2 normal;
            var shape = GetShape();
            if (!float.IsInfinity(distance) && !shape.BoxMeets(origin, origin + direction * distance, 0.001f))
                return false;
            if (!shape.Raycast(origin, direction, distance, out d, out normal))
                return false;
            hit = new RaycastHit2D(this, origin + direction * d, normal, d);
            return true;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        /// <summary>The points in the object's local space.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set
            {
                m_Points = (Vector2[])value.Clone();
                ShapeChanged();
            }
        }

        internal override ColliderShape BuildShape(Transform t)
        {
            var world = new Vector2[m_Points.Length];
            for (int i = 0; i < world.Length; i++)
                world[i] = t.TransformPoint(m_Points[i] + offset);
            return new ColliderShape(world, false);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                ShapeChanged();
            }
        }

        internal override ColliderShape BuildShape(Transform t)
        {
            var h = m_Size * 0.5f;
            return new ColliderShape(new Vector2[]
            {
                t.TransformPoint(offset + new Vector2(-h.x, -h.y)),
                t.TransformPoint(offset + new Vector2(h.x, -h.y)),
                t.TransformPoint(offset + new Vector2(h.x, h.y)),
                t.TransformPoint(offset + new Vector2(-h.x, h.y))
            }, true);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set
            {
                m_Radius = value;
                ShapeChanged();
            }
        }

        internal override ColliderShape BuildShape(Transform t)
        {
            var s = t.lossyScale;
            return new ColliderShape(t.TransformPoint(offset), m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
        public float angle;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;

        /// <summary>No joint solver runs here, so a joint bears no load.</summary>
        public Vector2 reactionForce { get { return Vector2.zero; } }
        public float reactionTorque { get { return 0; } }
    }

    public class WheelJoint2D : Joint2D
    {
        public Vector2 anchor;
        public bool useMotor;
        [SerializeField] JointMotor2D m_Motor;
        public JointSuspension2D suspension;

        /// <summary>Setting the motor turns it on, as in Unity.</summary>
        public JointMotor2D motor
        {
            get { return m_Motor; }
            set
            {
                m_Motor = value;
                useMotor = true;
            }
        }
    }

    public struct RaycastHit2D
    {
        Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            m_Collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const int AllLayers = ~0;

        static readonly bool[,] s_Ignore = new bool[32, 32];
        static readonly HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<Collider2D, Vector2> s_LastCenter = new Dictionary<Collider2D, Vector2>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_Ignore[layer1, layer2] = ignore;
            s_Ignore[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_Ignore[layer1, layer2]; }

        static int s_CollidersVersion = -1;
        static List<Collider2D> s_Colliders;

        /// <summary>The live, enabled colliders; the list is not changed once handed out.</summary>
        internal static List<Collider2D> Colliders()
        {
            if (s_CollidersVersion != World.s_Version)
            {
                var list = new List<Collider2D>();
                foreach (var go in World.LiveObjects())
                    foreach (var c in go.m_Components)
                        if (c is Collider2D col && col.enabled)
                            list.Add(col);
                s_Colliders = list;
                s_CollidersVersion = World.s_Version;
            }
            return s_Colliders;
        }

        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction.Normalize();
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                RaycastHit2D hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(origin, direction, distance, out hit))
                    hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>
        /// The layer mask defaults to every layer, here and in the other queries. Unity's default,
        /// DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        /// <summary>Fills the array nearest first and returns how many it filled.</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++)
                results[i] = hits[i];
            return n;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = AllLayers)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        /// <summary>Every collider the circle touches on its way, nearest first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            direction.Normalize();
            var hits = new List<RaycastHit2D>();
            var end = origin + direction * distance;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                var shape = c.GetShape();
                if (!shape.BoxMeets(origin, end, radius) || !shape.NearSegment(origin, end, radius))
                    continue;
                // The path is sampled rather than swept as Unity does, so the reported distance is
                // the first sample that touches. For example, with radius 0.2 the step is 0.1. A
                // wall first reached at 0.37 is reported at 0.4, with the point nearest the
                // circle's centre there.
                float step = Math.Max(radius * 0.5f, 0.05f);
                for (float d = 0; d <= distance + step * 0.5f; d += step)
                {
                    var centre = origin + direction * Math.Min(d, distance);
                    Vector2 closest;
                    if (shape.Distance(centre, radius, out closest) <= radius)
                    {
                        var normal = (centre - closest).normalized;
                        hits.Add(new RaycastHit2D(c, closest, normal.sqrMagnitude > 0 ? normal : -direction, Math.Min(d, distance)));
                        break;
                    }
                    if (distance <= 0)
                        break;
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>One fixed step: bodies move, then triggers that begin to overlap are told.</summary>
        internal static void Simulate(float dt)
        {
            var edges = Colliders().FindAll(c => c is EdgeCollider2D && !c.isTrigger);
            var solids = Colliders().FindAll(c => !(c is EdgeCollider2D) && !c.isTrigger && c.attachedRigidbody == null);
            foreach (var go in World.LiveObjects())
            {
                var body = go.GetComponent<Rigidbody2D>();
                if (body != null && body.simulated && go.IsLive)
                    body.Step(dt, edges, solids);
            }

            var colliders = Colliders();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var centers = new Dictionary<Collider2D, Vector2>();
            foreach (var trigger in colliders)
            {
                if (!trigger.isTrigger)
                    continue;
                var shape = trigger.GetShape();
                var center = trigger.Center();
                centers[trigger] = center;
                Vector2 last;
                // A trigger that moved since the last step also counts as touching any collider
                // that the straight path of its centre crosses, so a fast trigger still meets a
                // thin collider. Unity, in its default discrete mode, tests overlap only at the
                // positions reached.
                bool moved = s_LastCenter.TryGetValue(trigger, out last) && (last - center).sqrMagnitude > 1e-8f;
                var bodyA = trigger.attachedRigidbody;
                foreach (var other in colliders)
                {
                    if (other == trigger || (other.isTrigger && touching.Contains((other, trigger))))
                        continue;
                    var bodyB = other.attachedRigidbody;
                    if ((bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB))
                        continue;
                    if (s_Ignore[trigger.gameObject.layer, other.gameObject.layer])
                        continue;
                    var otherShape = other.GetShape();
                    Vector2 min, max;
                    shape.Box(out min, out max);
                    if (!otherShape.BoxMeets(min, max, 0) && !(moved && otherShape.BoxMeets(last, center, 0)))
                        continue;
                    bool overlap = shape.Overlaps(otherShape);
                    if (!overlap && moved)
                    {
                        float d;
                        Vector2 n;
                        overlap = otherShape.Raycast(last, (center - last).normalized, (center - last).magnitude, out d, out n);
                    }
                    if (overlap)
                        touching.Add((trigger, other));
                }
            }
            s_LastCenter.Clear();
            foreach (var pair in centers)
                s_LastCenter[pair.Key] = pair.Value;

            // Only OnTriggerEnter2D is sent, to both sides, and only for a pair that did not touch
            // in the last step. Unity also sends OnTriggerStay2D each step and OnTriggerExit2D
            // when they part.
            foreach (var pair in touching)
            {
                if (s_Touching.Contains(pair) || s_Touching.Contains((pair.Item2, pair.Item1)))
                    continue;
                Tell(pair.Item1, pair.Item2);
                Tell(pair.Item2, pair.Item1);
            }
            s_Touching.Clear();
            s_Touching.UnionWith(touching);
        }

        static void Tell(Collider2D receiver, Collider2D other)
        {
            if (!receiver.gameObject.IsLive)
                return;
            var targets = new List<GameObject> { receiver.gameObject };
            var body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject)
                targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && go.IsLive)
                        World.Send(mb, "OnTriggerEnter2D", other);
        }
    }

    /// <summary>A collider's outline in world space: a polyline, a closed polygon or a circle.</summary>
    sealed class ColliderShape
    {
        const int CHUNK = 32;

        readonly Vector2[] m_Points;
        readonly bool m_Closed;
        readonly Vector2 m_Center;
        readonly float m_Radius = -1;
        readonly Vector2[] m_ChunkMin;
        readonly Vector2[] m_ChunkMax;

        internal ColliderShape(Vector2[] points, bool closed)
        {
            m_Points = points;
            m_Closed = closed;
            int segments = SegmentCount;
            int chunks = (segments + CHUNK - 1) / CHUNK;
            m_ChunkMin = new Vector2[chunks];
            m_ChunkMax = new Vector2[chunks];
            for (int c = 0; c < chunks; c++)
            {
                var min = new Vector2(float.MaxValue, float.MaxValue);
                var max = new Vector2(float.MinValue, float.MinValue);
                for (int i = c * CHUNK; i < Math.Min(segments, (c + 1) * CHUNK); i++)
                {
                    Vector2 a, b;
                    Segment(i, out a, out b);
                    Grow(ref min, ref max, a);
                    Grow(ref min, ref max, b);
                }
                m_ChunkMin[c] = min;
                m_ChunkMax[c] = max;
            }
        }

        internal ColliderShape(Vector2 center, float radius)
        {
            m_Center = center;
            m_Radius = radius;
            m_Points = new Vector2[0];
            m_ChunkMin = m_ChunkMax = new Vector2[0];
        }

        bool IsCircle { get { return m_Radius >= 0; } }
        int SegmentCount { get { return m_Closed ? m_Points.Length : Math.Max(0, m_Points.Length - 1); } }

        static void Grow(ref Vector2 min, ref Vector2 max, Vector2 p)
        {
            min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
            max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
        }

        void Segment(int i, out Vector2 a, out Vector2 b)
        {
            a = m_Points[i];
            b = m_Points[(i + 1) % m_Points.Length];
        }

        Vector2 m_Min, m_Max;
        bool m_HasBox;

        internal void Box(out Vector2 min, out Vector2 max)
        {
            if (!m_HasBox)
            {
                m_HasBox = true;
                if (IsCircle)
                {
                    m_Min = m_Center - Vector2.one * m_Radius;
                    m_Max = m_Center + Vector2.one * m_Radius;
                }
                else
                {
                    m_Min = new Vector2(float.MaxValue, float.MaxValue);
                    m_Max = new Vector2(float.MinValue, float.MinValue);
                    foreach (var p in m_Points)
                        Grow(ref m_Min, ref m_Max, p);
                }
            }
            min = m_Min;
            max = m_Max;
        }

        /// <summary>Whether the box of a and b, grown by margin, meets this shape's box.</summary>
        internal bool BoxMeets(Vector2 a, Vector2 b, float margin)
        {
            Vector2 min, max;
            Box(out min, out max);
            return !(Math.Max(a.x, b.x) + margin < min.x || Math.Min(a.x, b.x) - margin > max.x
                || Math.Max(a.y, b.y) + margin < min.y || Math.Min(a.y, b.y) - margin > max.y);
        }

        /// <summary>The segments whose chunk box, grown by margin, meets the box of a and b.</summary>
        IEnumerable<int> SegmentsNear(Vector2 a, Vector2 b, float margin)
        {
            var min = new Vector2(Math.Min(a.x, b.x) - margin, Math.Min(a.y, b.y) - margin);
            var max = new Vector2(Math.Max(a.x, b.x) + margin, Math.Max(a.y, b.y) + margin);
            int segments = SegmentCount;
            for (int c = 0; c < m_ChunkMin.Length; c++)
            {
                if (m_ChunkMax[c].x < min.x || m_ChunkMin[c].x > max.x || m_ChunkMax[c].y < min.y || m_ChunkMin[c].y > max.y)
                    continue;
                for (int i = c * CHUNK; i < Math.Min(segments, (c + 1) * CHUNK); i++)
                    yield return i;
            }
        }

        internal bool Contains(Vector2 p)
        {
            if (IsCircle)
                return (p - m_Center).sqrMagnitude <= m_Radius * m_Radius;
            if (!m_Closed)
                return false;
            bool inside = false;
            for (int i = 0, j = m_Points.Length - 1; i < m_Points.Length; j = i++)
            {
                var a = m_Points[i];
                var b = m_Points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>The nearest hit along the ray; a ray that starts inside a solid shape hits at once.</summary>
        internal bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0;
            normal = -dir;
            if (Contains(origin))
                return true;
            if (IsCircle)
            {
                var m = origin - m_Center;
                float b = Vector2.Dot(m, dir);
                float c = m.sqrMagnitude - m_Radius * m_Radius;
                float disc = b * b - c;
                if (disc < 0)
                    return false;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0 || t > maxDistance)
                    return false;
                distance = t;
                normal = (origin + dir * t - m_Center).normalized;
                return true;
            }
            float far = float.IsInfinity(maxDistance) ? 100000 : maxDistance;
            var end = origin + dir * far;
            float best = float.MaxValue;
            foreach (int i in SegmentsNear(origin, end, 0.001f))
            {
                Vector2 a, b;
                Segment(i, out a, out b);
                var e = b - a;
                float denom = dir.x * e.y - dir.y * e.x;
                if (Math.Abs(denom) < 1e-9f)
                    continue;
                var w = a - origin;
                float t = (w.x * e.y - w.y * e.x) / denom;
                float u = (w.x * dir.y - w.y * dir.x) / denom;
                if (t < 0 || t > far || u < 0 || u > 1 || t >= best)
                    continue;
                best = t;
                var n = new Vector2(-e.y, e.x).normalized;
                normal = Vector2.Dot(n, dir) > 0 ? -n : n;
            }
            if (best == float.MaxValue)
                return false;
            distance = best;
            return true;
        }

        /// <summary>The distance from p to the shape (0 inside a solid one) and the nearest point, looked for within limit.</summary>
        internal float Distance(Vector2 p, float limit, out Vector2 closest)
        {
            if (IsCircle)
            {
                var d = p - m_Center;
                float len = d.magnitude;
                closest = len > 1e-6f ? m_Center + d / len * m_Radius : m_Center;
                return Math.Max(0, len - m_Radius);
            }
            closest = p;
            if (Contains(p))
                return 0;
            float best = float.MaxValue;
            foreach (int i in SegmentsNear(p, p, limit))
            {
                Vector2 a, b;
                Segment(i, out a, out b);
                var q = ClosestOnSegment(p, a, b);
                float d = (p - q).magnitude;
                if (d < best)
                {
                    best = d;
                    closest = q;
                }
            }
            return best;
        }

        /// <summary>Whether some part of the outline comes within margin of the segment a-b (chunks tested first).</summary>
        internal bool NearSegment(Vector2 a, Vector2 b, float margin)
        {
            if (IsCircle)
                return (ClosestOnSegment(m_Center, a, b) - m_Center).magnitude <= margin + m_Radius;
            if (Contains(a))
                return true;
            foreach (int i in SegmentsNear(a, b, margin))
            {
                Vector2 p, q;
                Segment(i, out p, out q);
                if (SegmentDistance(a, b, p, q) <= margin)
                    return true;
            }
            return false;
        }

        internal bool Overlaps(ColliderShape other)
        {
            if (IsCircle)
                return other.NearSegment(m_Center, m_Center, m_Radius);
            if (other.IsCircle)
                return NearSegment(other.m_Center, other.m_Center, other.m_Radius);
            if (other.m_Points.Length > 0 && Contains(other.m_Points[0]))
                return true;
            if (m_Points.Length > 0 && other.Contains(m_Points[0]))
                return true;
            for (int i = 0; i < SegmentCount; i++)
            {
                Vector2 a, b;
                Segment(i, out a, out b);
                foreach (int j in other.SegmentsNear(a, b, 0))
                {
                    Vector2 p, q;
                    other.Segment(j, out p, out q);
                    if (SegmentDistance(a, b, p, q) <= 1e-5f)
                        return true;
                }
            }
            return false;
        }

        static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f)
                return a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
            return a + ab * t;
        }

        static float SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            if (SegmentsCross(a, b, c, d))
                return 0;
            return Math.Min(Math.Min((ClosestOnSegment(a, c, d) - a).magnitude, (ClosestOnSegment(b, c, d) - b).magnitude),
                Math.Min((ClosestOnSegment(c, a, b) - c).magnitude, (ClosestOnSegment(d, a, b) - d).magnitude));
        }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float Cross(Vector2 o, Vector2 p, Vector2 q) { return (p.x - o.x) * (q.y - o.y) - (p.y - o.y) * (q.x - o.x); }
            float d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }
    }
}
