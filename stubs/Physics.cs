// Stand-in for the engine's physics (UnityEngine): rigidbodies, box/sphere/capsule colliders seen as world
// boxes, contact and trigger messages, ray and sphere casts, overlap queries, hinge and spring joints.
// Plain: one friction for every contact, no spin from contacts; bodies are pushed apart in the x/y play plane.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[System.Flags]
	public enum RigidbodyConstraints { FreezeRotation = 112 }

	public class PhysicMaterial : Object {}

	public class Rigidbody : Component
	{
		internal Vector3 vel, hitVel;
		Vector3 pendingV, pendingW, movePos;
		Quaternion moveRot;
		bool moving, turning, asleep;
		float stillTime;

		public Vector3 angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7, sleepVelocity = 0.14f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;

		protected internal override void OnAttach() { Physics.bodies.Add(this); }
		protected internal override void OnDetach() { Physics.bodies.Remove(this); }

		public Vector3 velocity { get { return vel; } set { vel = value; asleep = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public bool freezeRotation {
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		// Forces take effect at the next physics step, as velocity changes.
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { pendingV += Change(force, mode); asleep = false; }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode) { pendingW += Change(torque, mode); asleep = false; }

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) v = v / mass;
			return mode == ForceMode.Force || mode == ForceMode.Acceleration ? v * Time.fixedDeltaTime : v;
		}

		// Falls off linearly to nothing at radius (radius 0: no fall-off); the upwards modifier lowers
		// the point the push comes from.
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode)
		{
			float dist = Vector3.Distance(position, explosionPosition);
			if (radius > 0 && dist > radius) return;
			Vector3 dir = position - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.sqrMagnitude > 0 ? dir.normalized : Vector3.up;
			AddForce(dir * force * (radius > 0 ? 1 - dist / radius : 1), mode);
		}

		// Done at the next step. A kinematic body gets the velocity of that move.
		public void MovePosition(Vector3 position) { movePos = position; moving = true; }
		public void MoveRotation(Quaternion rotation) { moveRot = rotation; turning = true; }

		public void Sleep() { asleep = true; vel = angularVelocity = Vector3.zero; stillTime = 0; }
		public void WakeUp() { asleep = false; stillTime = 0; }
		public bool IsSleeping() { return asleep; }

		public Vector3 GetPointVelocity(Vector3 worldPoint) { return vel + Vector3.Cross(angularVelocity, worldPoint - position); }

		internal void Step(float dt)
		{
			if (isKinematic) {
				vel = moving ? (movePos - position) / dt : Vector3.zero;
				if (moving) position = movePos;
				if (turning) rotation = moveRot;
				moving = turning = false;
				pendingV = pendingW = Vector3.zero;
				hitVel = vel;
				return;
			}
			if (moving) position = movePos;
			if (turning) rotation = moveRot;
			moving = turning = false;
			if (!asleep) {
				vel += pendingV;
				angularVelocity += pendingW;
				if (useGravity) vel += Physics.gravity * dt;
				vel *= Mathf.Clamp01(1 - drag * dt);
				angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
				if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
				vel = Freeze(vel, 2);
				angularVelocity = Freeze(angularVelocity, 16);
				position += vel * dt;
				float w = angularVelocity.magnitude;
				if (w > 0) rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * rotation;
			}
			pendingV = pendingW = Vector3.zero;
			hitVel = vel;
		}

		// bit: 2 for the position flags, 16 for the rotation flags (x, then y, then z).
		Vector3 Freeze(Vector3 v, int bit)
		{
			int c = (int)constraints;
			return new Vector3((c & bit) != 0 ? 0 : v.x, (c & bit * 2) != 0 ? 0 : v.y, (c & bit * 4) != 0 ? 0 : v.z);
		}

		// A body that stays slower than sleepVelocity for 0.4 s goes to sleep.
		internal void CheckSleep(float dt)
		{
			if (isKinematic || asleep) return;
			stillTime = vel.magnitude < sleepVelocity && angularVelocity.magnitude < sleepVelocity ? stillTime + dt : 0;
			if (stillTime >= 0.4f) Sleep();
		}

		// Wakes a body when something pushes into it.
		internal void Nudge(Vector3 shift, Vector3 velocityChange) { asleep = false; position += shift; vel += velocityChange; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material;

		protected internal override void OnAttach() { Physics.colliders.Add(this); }
		protected internal override void OnDetach() { Physics.colliders.Remove(this); }

		// The rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent(typeof(Rigidbody)) as Rigidbody;
					if (rb) return rb;
				}
				return null;
			}
		}

		public Bounds bounds { get { return WorldBounds(); } }

		// A plain Collider (only added through RequireComponent) is a unit box.
		internal virtual Bounds WorldBounds() { return Box(Vector3.zero, Vector3.one); }

		// World box around the eight corners of a local box, so rotation and scale count.
		protected Bounds Box(Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1);
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, corner)));
			}
			return b;
		}

		protected static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override Bounds WorldBounds() { return Box(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			return new Bounds(transform.TransformPoint(center), Vector3.one * 2 * r);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2;
		public int direction = 1;	// 0 x, 1 y, 2 z

		internal override Bounds WorldBounds()
		{
			Vector3 s = Abs(transform.lossyScale);
			Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
			float along = direction == 0 ? s.x : direction == 1 ? s.y : s.z;
			float across = direction == 0 ? Mathf.Max(s.y, s.z) : direction == 1 ? Mathf.Max(s.x, s.z) : Mathf.Max(s.x, s.y);
			float r = radius * across, half = Mathf.Max(height * along / 2 - r, 0);
			Vector3 c = transform.TransformPoint(center), d = transform.TransformDirection(axis) * half;
			Bounds b = new Bounds(c + d, Vector3.one * 2 * r);
			b.Encapsulate(new Bounds(c - d, Vector3.one * 2 * r));
			return b;
		}
	}

	public struct RaycastHit
	{
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		Vector3 at, toward;
		internal ContactPoint(Vector3 point, Vector3 normal) { at = point; toward = normal; }
		public Vector3 point { get { return at; } }
		// Points away from the other collider: the way the receiver is pushed.
		public Vector3 normal { get { return toward; } }
	}

	public class Collision
	{
		Collider other;
		Rigidbody otherBody;
		ContactPoint[] points;
		Vector3 relative;

		internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] points, Vector3 relative)
		{
			this.other = other; this.otherBody = otherBody; this.points = points; this.relative = relative;
		}

		public Collider collider { get { return other; } }
		public Rigidbody rigidbody { get { return otherBody; } }
		// The other object's rigidbody object, or its collider's when it has none.
		public GameObject gameObject { get { return otherBody ? otherBody.gameObject : other.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get { return points; } }
		// Other's velocity minus the receiver's, as they were before this step's contacts.
		public Vector3 relativeVelocity { get { return relative; } }
	}

	public struct JointLimits
	{
		public float min, max;
	}

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		Rigidbody connected;
		// Where this joint's anchor was, in the connected body's space (world space with none), when
		// the connection was made: the point the joint holds it to.
		internal Vector3 heldAt;
		internal bool anchored;

		public Vector3 anchor = Vector3.zero, axis = Vector3.right;
		public Rigidbody connectedBody { get { return connected; } set { connected = value; anchored = false; } }

		protected internal override void OnAttach() { anchored = false; Physics.joints.Add(this); }
		protected internal override void OnDetach() { Physics.joints.Remove(this); }

		internal Vector3 Anchor() { return transform.TransformPoint(anchor); }
		internal Vector3 Target() { return connected ? connected.transform.TransformPoint(heldAt) : heldAt; }

		// Before the bodies move: fixes the held point of a new connection, then acts.
		internal void Settle(Rigidbody body)
		{
			if (!anchored) heldAt = connected ? connected.transform.InverseTransformPoint(Anchor()) : Anchor();
			anchored = true;
			Pull(body);
		}

		internal virtual void Pull(Rigidbody body) {}
		internal virtual void Hold(Rigidbody body) {}	// after the bodies moved and were pushed apart
	}

	// Keeps its body at the same place relative to the connected body, moving with it (the game's
	// hinges have near-zero limits); with no connected body it does nothing.
	public class HingeJoint : Joint
	{
		public JointLimits limits;

		internal override void Hold(Rigidbody body)
		{
			if (!connectedBody || !anchored) return;
			body.position += Target() - Anchor();
			if (!body.isKinematic) body.vel = connectedBody.vel;
		}
	}

	// Pulls its body back toward where it was attached once it is farther than maxDistance (or nearer
	// than minDistance) from there.
	public class SpringJoint : Joint
	{
		public float spring = 10, damper = 0.2f, minDistance, maxDistance;

		internal override void Pull(Rigidbody body)
		{
			Vector3 d = Target() - Anchor();
			float dist = d.magnitude;
			if (dist < 1e-6f) return;
			Vector3 n = d / dist;
			float stretch = dist > maxDistance ? dist - maxDistance : dist < minDistance ? dist - minDistance : 0;
			Vector3 closing = (connectedBody ? connectedBody.vel : Vector3.zero) - body.vel;
			body.AddForce(n * (spring * stretch + damper * Vector3.Dot(closing, n)), ForceMode.Force);
		}
	}

	public static class Physics
	{
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		internal static List<Joint> joints = new List<Joint>();
		// Pairs touching after the last step: (lower id, higher id, trigger).
		static Dictionary<(int, int, bool), (Collider, Collider)> touching = new Dictionary<(int, int, bool), (Collider, Collider)>();
		const float skin = 0.01f;	// touching within this counts as overlapping
		const float friction = 0.6f;	// the engine's default material
		// Layer pairs the project's settings keep from colliding: they neither push apart nor touch.
		static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static Physics() { Host.resetHooks.Add(Reset); }

		static void Reset()
		{
			colliders.Clear(); bodies.Clear(); joints.Clear(); touching.Clear(); ignoredLayers.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		static bool Live(Component c) { return c && c.gameObject.activeInHierarchy; }
		static bool Live(Collider c) { return Live((Component)c) && c.enabled; }
		static float Ax(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Unit(int i, float s) { return new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0); }
		static bool InLayers(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }
		public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayers.Add((System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2))); }
		static bool Ignored(Collider a, Collider b) { int la = a.gameObject.layer, lb = b.gameObject.layer; return ignoredLayers.Contains((System.Math.Min(la, lb), System.Math.Max(la, lb))); }
		static Vector3 Closest(Bounds b, Vector3 p) { return Vector3.Max(b.min, Vector3.Min(b.max, p)); }

		static bool Under(Transform t, Transform root)
		{
			for (t = t.parent; t != null; t = t.parent) if (t == root) return true;
			return false;
		}
		// Bodies nested in each other's hierarchy move together here, so they never meet.
		static bool Nested(Rigidbody a, Rigidbody b) { return a && b && (Under(a.transform, b.transform) || Under(b.transform, a.transform)); }

		// Smallest overlap of two boxes over the three axes (negative when apart), and, of x and y,
		// the axis with the smaller overlap and that overlap: the way they are pushed apart.
		static float Overlap(Bounds a, Bounds b, out int axis, out float depth)
		{
			float ox = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
			float oy = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
			float oz = Mathf.Min(a.max.z, b.max.z) - Mathf.Max(a.min.z, b.min.z);
			axis = ox <= oy ? 0 : 1;
			depth = Mathf.Min(ox, oy);
			return Mathf.Min(depth, oz);
		}

		// Called by the frame loop once per fixed step, after FixedUpdate.
		internal static void Simulate(float dt)
		{
			List<Rigidbody> live = bodies.FindAll(b => Live(b));
			List<Joint> linked = joints.FindAll(j => Live(j) && j.GetComponent(typeof(Rigidbody)));
			foreach (Joint j in linked) j.Settle((Rigidbody)j.GetComponent(typeof(Rigidbody)));
			foreach (Rigidbody b in live) b.Step(dt);

			var solid = new List<(Collider, Rigidbody)>();
			foreach (Collider c in colliders) if (Live(c) && !c.isTrigger) solid.Add((c, c.attachedRigidbody));
			foreach (Rigidbody b in live) if (!b.isKinematic) PushOut(b, solid);

			foreach (Joint j in linked) j.Hold((Rigidbody)j.GetComponent(typeof(Rigidbody)));
			foreach (Rigidbody b in live) b.CheckSleep(dt);
			Contacts();
		}

		// Moves the body out of every solid collider it sinks into, along x or y, and takes away its
		// velocity into that surface, with friction. A non-kinematic body on the other side shares
		// both by mass.
		static void PushOut(Rigidbody a, List<(Collider, Rigidbody)> solid)
		{
			foreach (var (ca, ra) in solid) {
				if (ra != a) continue;
				foreach (var (cb, rb) in solid) {
					if (rb == a || Nested(a, rb) || Ignored(ca, cb)) continue;
					Vector3 n;
					float depth;
					if (!Push(ca, cb, out n, out depth)) continue;
					float ia = 1 / a.mass, ib = rb && !rb.isKinematic ? 1 / rb.mass : 0, share = ia / (ia + ib);
					if (ib > 0 && Braced(a, n, solid)) share = 0;
					else if (ib > 0 && Braced(rb, -n, solid)) share = 1;
					Vector3 rel = a.vel - (rb ? rb.vel : Vector3.zero);
					float closing = Mathf.Min(Vector3.Dot(rel, n), 0);
					Vector3 slide = rel - n * Vector3.Dot(rel, n);
					float slideSpeed = slide.magnitude;
					// Friction takes up to friction times the stopped closing speed off the sliding.
					Vector3 change = -n * closing - (slideSpeed > 0 ? slide / slideSpeed * Mathf.Min(slideSpeed, -closing * friction) : Vector3.zero);
					a.Nudge(n * depth * share, change * share);
					if (ib > 0) rb.Nudge(-n * depth * (1 - share), -change * (1 - share));
					// A braced body squeezed by the other passes its push on: its contacts feel it.
					if (ib > 0 && share == 0) a.hitVel -= n * closing;
					else if (ib > 0 && share == 1) rb.hitVel += n * closing;
				}
			}
		}

		// Which way and how far collider a is pushed out of b: along x or y, but an upright capsule meets
		// what lies past its straight part with its round end, which rides over edges it presses into.
		static bool Push(Collider ca, Collider cb, out Vector3 n, out float depth)
		{
			Bounds ba = ca.WorldBounds(), bb = cb.WorldBounds();
			int axis;
			n = Vector3.zero;
			if (Overlap(ba, bb, out axis, out depth) <= 0) return false;
			float r = ba.extents.x;
			if (ca is CapsuleCollider && ba.size.y > ba.size.x && (bb.max.y < ba.min.y + r || bb.min.y > ba.max.y - r)) {
				Vector3 end = new Vector3(ba.center.x, bb.max.y < ba.min.y + r ? ba.min.y + r : ba.max.y - r, ba.center.z);
				Vector3 d = end - Closest(bb, end);
				d.z = 0;
				if (d.magnitude >= r) return false;
				if (d.magnitude > 1e-4f) {
					n = d.normalized;
					depth = r - d.magnitude;
					return true;
				}
			}
			n = Unit(axis, Ax(ba.center, axis) >= Ax(bb.center, axis) ? 1 : -1);
			return true;
		}

		// A body touching something immovable on the side it would be pushed to cannot give way: a
		// body squeezed against the ground holds what presses on it.
		static bool Braced(Rigidbody body, Vector3 dir, List<(Collider, Rigidbody)> solid)
		{
			foreach (var (c, r) in solid) {
				if (r != body) continue;
				Bounds b = c.WorldBounds();
				foreach (var (s, rs) in solid) {
					if ((rs && !rs.isKinematic) || rs == body || Nested(body, rs) || Ignored(c, s)) continue;
					Bounds bs = s.WorldBounds();
					int axis;
					float depth;
					if (Overlap(b, bs, out axis, out depth) >= -skin && Ax(dir, axis) != 0 && Vector3.Dot(bs.center - b.center, dir) > 0) return true;
				}
			}
			return false;
		}

		// Finds the touching pairs and sends Enter, Stay and Exit to both sides. Triggers need a
		// rigidbody on one side, solid contacts a non-kinematic one.
		static void Contacts()
		{
			List<Collider> live = colliders.FindAll(c => Live(c));
			int count = live.Count;
			var box = new Bounds[count];
			var body = new Rigidbody[count];
			for (int i = 0; i < count; i++) { box[i] = live[i].WorldBounds(); body[i] = live[i].attachedRigidbody; }

			var now = new Dictionary<(int, int, bool), (Collider, Collider)>();
			var sends = new List<System.Action>();
			for (int i = 0; i < count; i++) {
				for (int j = i + 1; j < count; j++) {
					Rigidbody ra = body[i], rb = body[j];
					Collider a = live[i], b = live[j];
					if ((!ra && !rb) || (ra && ra == rb) || Nested(ra, rb) || Ignored(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra && !ra.isKinematic) && !(rb && !rb.isKinematic)) continue;
					int axis;
					float depth;
					if (Overlap(box[i], box[j], out axis, out depth) < -skin) continue;
					bool lower = a.GetInstanceID() < b.GetInstanceID();
					var key = lower ? (a.GetInstanceID(), b.GetInstanceID(), trigger) : (b.GetInstanceID(), a.GetInstanceID(), trigger);
					now[key] = lower ? (a, b) : (b, a);
					string stage = touching.ContainsKey(key) ? "Stay" : "Enter";
					if (trigger) {
						sends.Add(() => Send(a, "OnTrigger" + stage, b));
						sends.Add(() => Send(b, "OnTrigger" + stage, a));
						continue;
					}
					float s = Ax(box[i].center, axis) >= Ax(box[j].center, axis) ? 1 : -1;
					Vector3 n = Unit(axis, s);
					Vector3 point = (Vector3.Max(box[i].min, box[j].min) + Vector3.Min(box[i].max, box[j].max)) * 0.5f;
					float face = s > 0 ? (Ax(box[i].min, axis) + Ax(box[j].max, axis)) / 2 : (Ax(box[i].max, axis) + Ax(box[j].min, axis)) / 2;
					point = point - Unit(axis, Ax(point, axis)) + Unit(axis, face);
					Vector3 va = ra ? ra.hitVel : Vector3.zero, vb = rb ? rb.hitVel : Vector3.zero;
					var toA = new Collision(b, rb, new[] { new ContactPoint(point, n) }, vb - va);
					var toB = new Collision(a, ra, new[] { new ContactPoint(point, -n) }, va - vb);
					sends.Add(() => Send(a, "OnCollision" + stage, toA));
					sends.Add(() => Send(b, "OnCollision" + stage, toB));
				}
			}
			// Pairs that came apart wake their bodies (a sleeper left without support falls); Exit goes
			// only to pairs that moved apart, not to one lost to a disabled, inactive or destroyed collider.
			foreach (var pair in touching) {
				if (now.ContainsKey(pair.Key)) continue;
				Collider a = pair.Value.Item1, b = pair.Value.Item2;
				foreach (Collider c in new[] { a, b }) { Rigidbody r = c.attachedRigidbody; if (r) r.WakeUp(); }
				if (!Live(a) || !Live(b)) continue;
				if (pair.Key.Item3) {
					sends.Add(() => Send(a, "OnTriggerExit", b));
					sends.Add(() => Send(b, "OnTriggerExit", a));
				} else {
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					Vector3 va = ra ? ra.vel : Vector3.zero, vb = rb ? rb.vel : Vector3.zero;
					sends.Add(() => Send(a, "OnCollisionExit", new Collision(b, rb, new ContactPoint[0], vb - va)));
					sends.Add(() => Send(b, "OnCollisionExit", new Collision(a, ra, new ContactPoint[0], va - vb)));
				}
			}
			touching = now;
			foreach (System.Action send in sends) send();
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Send(Collider to, string message, object arg)
		{
			if (!to) return;
			GameObject own = to.gameObject;
			own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb && rb.gameObject != own) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Queries test the colliders' world boxes, triggers included, and skip colliders the ray or
		// sphere starts inside.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, 0, direction, out hitInfo, distance, layerMask);
		}

		// Sweeps the sphere's centre against each box grown by the radius; distance is how far the
		// sphere travelled.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, radius, direction, out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return colliders.FindAll(c => Live(c) && InLayers(c, layerMask)
				&& (Closest(c.WorldBounds(), position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			if (direction.sqrMagnitude == 0) return false;
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in colliders) {
				if (!Live(c) || !InLayers(c, layerMask)) continue;
				Bounds grown = c.WorldBounds();
				grown.extents += Vector3.one * radius;
				float t;
				int axis;
				if (!Slab(grown, origin, dir, out t, out axis) || t > distance || (found && t >= hit.distance)) continue;
				hit = new RaycastHit { normal = Unit(axis, Ax(dir, axis) > 0 ? -1 : 1), distance = t, collider = c };
				found = true;
			}
			return found;
		}

		// Ray against box: where it enters (not from inside) and across which axis.
		static bool Slab(Bounds b, Vector3 o, Vector3 d, out float enter, out int axis)
		{
			enter = float.MinValue;
			axis = 0;
			float exit = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float oi = Ax(o, i), di = Ax(d, i), lo = Ax(b.min, i), hi = Ax(b.max, i);
				if (Mathf.Abs(di) < 1e-8f) {
					// A ray along a face only grazes it.
					if (oi <= lo || oi >= hi) return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
				if (t1 > enter) { enter = t1; axis = i; }
				if (t2 < exit) exit = t2;
			}
			return enter >= 0 && enter <= exit;
		}
	}
}
