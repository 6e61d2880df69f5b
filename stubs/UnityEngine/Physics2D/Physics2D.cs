// Stand-in for UnityEngine.Physics2D (Unity 2D physics): gravity, ray casts against box and circle
// colliders, and the plain physics step (bodies move by velocity, no collision response; starting
// overlaps send OnCollisionEnter2D / OnTriggerEnter2D).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;

        /// <summary>Layer mask that hits every layer but "Ignore Raycast" (layer 2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Each collider counts as touching within its contact offset (0.01), as in the engine.
        private const float ContactMargin = 0.02f;
        // A body moves in sub-steps of at most this distance, so fast bodies do not pass through thin
        // colliders; it stops at the sub-step where it first touches a new solid collider.
        private const float MaxSubStep = 0.05f;
        private const int MaxSubSteps = 100;

        private static readonly HashSet<Object> registered = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static long nextId = 1;

        internal static void Register(Collider2D c)
        {
            if (!registered.Add(c)) return;
            c.physicsId = nextId++;
            colliders.Add(c);
        }

        internal static void Register(Rigidbody2D b)
        {
            if (registered.Add(b)) bodies.Add(b);
        }

        private struct Entry
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public bool trigger;
            public bool dynamic; // has a body that is not kinematic
            public Shape2D shape;
        }

        private struct Pending
        {
            public int a, b;          // entry indexes; a belongs to the moving body
            public bool trigger;
            public ContactPoint2D[] contacts; // as seen from a
        }

        private static Entry[] entries = new Entry[256];
        private static int entryCount;
        private static readonly List<int> bodyEntries = new List<int>();
        private static readonly List<int> candidates = new List<int>();
        private static readonly List<Pending> pending = new List<Pending>();
        private static readonly List<Rigidbody2D> bodySnapshot = new List<Rigidbody2D>();
        private static HashSet<long> previousPairs = new HashSet<long>();
        private static HashSet<long> currentPairs = new HashSet<long>();
        private static readonly Vector2[] contactPoints = new Vector2[2];
        private static readonly float[] contactSeparations = new float[2];

        private static bool InScene(GameObject go) => go != null && !go.isPrefab && go.activeInHierarchy;

        private static readonly Dictionary<GameObject, Rigidbody2D> bodyOwners = new Dictionary<GameObject, Rigidbody2D>(ReferenceEqualityComparer.Instance);

        // Gathers the in-scene bodies; false when none is simulated (then there is nothing to step).
        private static bool CollectBodies()
        {
            bodies.RemoveAll(RemoveDestroyed);
            bodyOwners.Clear();
            bool any = false;
            foreach (Rigidbody2D b in bodies)
            {
                if (!InScene(b.gameObject)) continue;
                bodyOwners[b.gameObject] = b;
                any |= b.simulated;
            }
            return any;
        }

        // The body a collider belongs to: the nearest one up its hierarchy (the engine's attachedRigidbody).
        private static Rigidbody2D OwnerOf(Collider2D c)
        {
            if (bodyOwners.Count == 0) return null;
            for (Transform t = c.transform; t != null; t = t.parent)
                if (bodyOwners.TryGetValue(t.gameObject, out Rigidbody2D b)) return b;
            return null;
        }

        // Gathers the enabled colliders of active in-scene objects with their world shapes.
        private static void CollectEntries()
        {
            entryCount = 0;
            colliders.RemoveAll(RemoveDestroyed);
            foreach (Collider2D c in colliders)
            {
                if (!c.enabled || !InScene(c.gameObject)) continue;
                Rigidbody2D body = OwnerOf(c);
                if (body != null && !body.simulated) continue;
                if (entryCount == entries.Length) Array.Resize(ref entries, entries.Length * 2);
                entries[entryCount++] = new Entry
                {
                    collider = c,
                    body = body,
                    trigger = c.isTrigger,
                    dynamic = body != null && !body.isKinematic,
                    shape = c.GetWorldShape()
                };
            }
        }

        private static readonly Predicate<Object> RemoveDestroyed = o =>
        {
            if (o != null) return false;
            registered.Remove(o);
            return true;
        };

        private static long PairKey(Collider2D a, Collider2D b)
        {
            long x = a.physicsId, y = b.physicsId;
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        /// <summary>One physics step, called by the engine loop after the FixedUpdate messages.</summary>
        internal static void Simulate(float dt)
        {
            currentPairs.Clear();
            pending.Clear();
            if (!CollectBodies())
            {
                previousPairs.Clear();
                return;
            }
            CollectEntries();

            bodySnapshot.Clear();
            bodySnapshot.AddRange(bodies);
            // Bodies step one after another in list order. A later body is tested against the
            // shapes that earlier bodies reached this step, while bodies not yet stepped sit where
            // the step began. Unity instead solves all bodies together.
            foreach (Rigidbody2D rb in bodySnapshot)
            {
                if (!rb.simulated || !InScene(rb.gameObject)) continue;
                StepBody(rb, dt);
            }

            HashSet<long> swap = previousPairs;
            previousPairs = currentPairs;
            currentPairs = swap;

            // Only Enter messages are sent, and only for pairs that were not touching in the
            // previous step. OnCollisionStay2D, OnCollisionExit2D, OnTriggerStay2D and
            // OnTriggerExit2D are never sent, unlike Unity, which sends all of them.
            foreach (Pending p in pending) Deliver(p);
        }

        private static void StepBody(Rigidbody2D rb, float dt)
        {
            if (!rb.isKinematic) rb.velocity += gravity * rb.gravityScale * dt;
            Vector2 move = rb.velocity * dt;
            float turn = rb.freezeRotation ? 0f : rb.angularVelocity * dt;

            bodyEntries.Clear();
            for (int i = 0; i < entryCount; i++)
                if (entries[i].body == rb) bodyEntries.Add(i);

            Transform t = rb.transform;
            Vector3 origin = t.position;

            // Broad phase: the area swept by the body's colliders during the whole step.
            float minX = float.PositiveInfinity, minY = float.PositiveInfinity, maxX = float.NegativeInfinity, maxY = float.NegativeInfinity;
            float reach = 0f;
            foreach (int i in bodyEntries)
            {
                Shape2D s = entries[i].shape;
                minX = Math.Min(minX, s.minX); minY = Math.Min(minY, s.minY);
                maxX = Math.Max(maxX, s.maxX); maxY = Math.Max(maxY, s.maxY);
                reach = Math.Max(reach, Math.Max(Math.Max(Math.Abs(s.minX - origin.x), Math.Abs(s.maxX - origin.x)),
                                                  Math.Max(Math.Abs(s.minY - origin.y), Math.Abs(s.maxY - origin.y))));
            }
            float turnReach = Math.Abs(turn) * Mathf.Deg2Rad * reach * 1.5f;
            minX += Math.Min(move.x, 0f) - turnReach; maxX += Math.Max(move.x, 0f) + turnReach;
            minY += Math.Min(move.y, 0f) - turnReach; maxY += Math.Max(move.y, 0f) + turnReach;

            candidates.Clear();
            if (bodyEntries.Count > 0)
            {
                for (int j = 0; j < entryCount; j++)
                {
                    ref Entry e = ref entries[j];
                    if (e.body == rb) continue;
                    Shape2D s = e.shape;
                    if (s.minX <= maxX + ContactMargin && s.maxX >= minX - ContactMargin &&
                        s.minY <= maxY + ContactMargin && s.maxY >= minY - ContactMargin)
                        candidates.Add(j);
                }
            }

            float travel = move.magnitude + Math.Abs(turn) * Mathf.Deg2Rad * reach;
            bool moving = move.x != 0f || move.y != 0f || turn != 0f;
            int steps = moving && candidates.Count > 0 ? Math.Clamp((int)Math.Ceiling(travel / MaxSubStep), 1, MaxSubSteps) : 1;

            for (int step = 1; step <= steps; step++)
            {
                if (moving)
                {
                    float k = (float)step / steps;
                    t.position = new Vector3(origin.x + move.x * k, origin.y + move.y * k, origin.z);
                    if (turn != 0f)
                        t.rotation = Quaternion.AngleAxis(turn / steps, Vector3.forward) * t.rotation;
                    foreach (int i in bodyEntries) entries[i].shape = entries[i].collider.GetWorldShape();
                }
                // A new solid contact stops the body at this sub-step: the rest of its move is
                // dropped and its velocity is left unchanged. Unlike Unity, nothing pushes the
                // bodies apart or bounces them. On the next step the pair is no longer new, so it
                // does not stop the body again, and the body can move on into or through the other
                // collider.
                if (FindContacts()) break;
            }
        }

        // Tests the moving body's colliders against the candidates; true if a new solid contact began.
        private static bool FindContacts()
        {
            bool newSolid = false;
            foreach (int i in bodyEntries)
            {
                ref Entry a = ref entries[i];
                foreach (int j in candidates)
                {
                    ref Entry b = ref entries[j];
                    if (!a.shape.AabbOverlaps(b.shape, ContactMargin)) continue;
                    bool trigger = a.trigger || b.trigger;
                    // Two kinematic/static colliders report no collision, only triggers.
                    if (!trigger && !a.dynamic && !b.dynamic) continue;
                    long key = PairKey(a.collider, b.collider);
                    if (currentPairs.Contains(key)) continue;
                    if (!Shape2D.Touch(a.shape, b.shape, ContactMargin, contactPoints, contactSeparations, out int count, out _))
                        continue;
                    currentPairs.Add(key);
                    if (previousPairs.Contains(key)) continue;
                    var p = new Pending { a = i, b = j, trigger = trigger };
                    if (!trigger)
                    {
                        p.contacts = new ContactPoint2D[count];
                        for (int k = 0; k < count; k++)
                            p.contacts[k] = new ContactPoint2D { point = contactPoints[k] };
                        newSolid = true;
                    }
                    pending.Add(p);
                }
            }
            return newSolid;
        }

        private static void Deliver(Pending p)
        {
            Entry a = entries[p.a], b = entries[p.b];
            if (p.trigger)
            {
                SendToSide(a, "OnTriggerEnter2D", b.collider);
                SendToSide(b, "OnTriggerEnter2D", a.collider);
                return;
            }
            // a's view: the other collider is b.
            var forA = new Collision2D { collider = b.collider, contacts = new ContactPoint2D[p.contacts.Length] };
            var forB = new Collision2D { collider = a.collider, contacts = new ContactPoint2D[p.contacts.Length] };
            for (int k = 0; k < p.contacts.Length; k++)
            {
                ContactPoint2D c = p.contacts[k];
                forA.contacts[k] = new ContactPoint2D { point = c.point };
                forB.contacts[k] = new ContactPoint2D { point = c.point };
            }
            SendToSide(a, "OnCollisionEnter2D", forA);
            SendToSide(b, "OnCollisionEnter2D", forB);
        }

        // The message goes to the collider's GameObject and, if elsewhere, to its body's GameObject.
        private static void SendToSide(Entry e, string method, object arg)
        {
            GameObject go = e.collider != null ? e.collider.gameObject : null;
            if (go != null) Engine.SendMessageTo(go, method, arg);
            if (e.body != null && e.body.gameObject != go && e.body.gameObject != null)
                Engine.SendMessageTo(e.body.gameObject, method, arg);
        }

        private static readonly List<RaycastHit2D> rayHits = new List<RaycastHit2D>();
        private static readonly Comparison<RaycastHit2D> ByDistance = (x, y) => x.distance.CompareTo(y.distance);

        /// <summary>
        /// Casts a ray against the enabled colliders on the mask's layers; writes the hits nearest first
        /// into results and returns how many it wrote.
        /// </summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            rayHits.Clear();
            colliders.RemoveAll(RemoveDestroyed);
            foreach (Collider2D c in colliders)
            {
                if (!c.enabled) continue;
                GameObject go = c.gameObject;
                if (!InScene(go) || ((1 << go.layer) & layerMask) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                Shape2D s = c.GetWorldShape();
                if (!s.Raycast(origin, dir, distance, out float d, out _)) continue;
                rayHits.Add(new RaycastHit2D
                {
                    point = origin + dir * d, distance = d,
                    collider = c
                });
            }
            rayHits.Sort(ByDistance);
            int count = Math.Min(rayHits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = rayHits[i];
            return count;
        }
    }
}
