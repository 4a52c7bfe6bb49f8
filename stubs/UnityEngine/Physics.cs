// Stand-in for Unity's UnityEngine.Physics (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Rays against the boxes of enabled colliders on active objects, and trigger enter/exit
	/// messages: once per physics step, each collider with a rigidbody is tested against each
	/// enabled trigger of another (or no) rigidbody.
	/// </summary>
	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast" (2).</summary>
		const int DefaultRaycastLayers = ~(1 << 2);

		static List<Collider[]> _ignored = new List<Collider[]>();
		/// <summary>Overlapping pairs: trigger, other, and the rigidbody each had at the enter.</summary>
		static List<Component[]> _touching = new List<Component[]>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, maxDistance, layerMask).Count > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers).ToArray();
		}

		/// <summary>The pair no longer raises trigger messages with each other.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			if (!IsIgnored(collider1, collider2))
				_ignored.Add(new Collider[] { collider1, collider2 });
		}

		static bool IsIgnored(Collider a, Collider b)
		{
			foreach (Collider[] p in _ignored) {
				if ((ReferenceEquals(p[0], a) && ReferenceEquals(p[1], b)) || (ReferenceEquals(p[0], b) && ReferenceEquals(p[1], a)))
					return true;
			}
			return false;
		}

		static bool IsLive(Collider c)
		{
			return c && c.enabled && c.gameObject.activeInHierarchy;
		}

		/// <summary>Hits nearest first; a box that holds the origin is not hit, as in Unity.</summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			Collider._all.RemoveAll(c => !c);
			foreach (Collider c in Collider._all) {
				if (!IsLive(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector3 min, max;
				if (!c.GetBounds(out min, out max))
					continue;
				float t;
				if (Slab(origin, d, min, max, out t) && t <= maxDistance)
					hits.Add(new RaycastHit(origin + d * t, t, c));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		/// <summary>Distance along the ray to where it enters the box; false when it misses or starts inside.</summary>
		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			t = 0f;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
				float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
				float mini = i == 0 ? min.x : (i == 1 ? min.y : min.z);
				float maxi = i == 0 ? max.x : (i == 1 ? max.y : max.z);
				if (System.Math.Abs(di) < 1E-12f) {
					if (oi < mini || oi > maxi)
						return false;
					continue;
				}
				float t1 = (mini - oi) / di;
				float t2 = (maxi - oi) / di;
				if (t1 > t2) {
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				if (t1 > near)
					near = t1;
				if (t2 < far)
					far = t2;
				if (near > far)
					return false;
			}
			if (near < 0f)
				return false;
			t = near;
			return true;
		}

		/// <summary>
		/// Called by the engine after FixedUpdate: moves the bodies that are not kinematic by their
		/// velocity, then sends OnTriggerExit for pairs that stopped overlapping (or where one side
		/// went away) and OnTriggerEnter for new ones.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			Rigidbody._all.RemoveAll(r => !r);
			foreach (Rigidbody r in Rigidbody._all.ToArray()) {
				if (r && !r.isKinematic && r.velocity != Vector3.zero && r.gameObject.activeInHierarchy)
					r.transform.position += r.velocity * dt;
			}

			Collider._all.RemoveAll(c => !c);
			_ignored.RemoveAll(p => !p[0] || !p[1]);

			List<Collider> live = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Vector3> mins = new List<Vector3>();
			List<Vector3> maxs = new List<Vector3>();
			foreach (Collider c in Collider._all) {
				Vector3 min, max;
				if (!IsLive(c) || !c.GetBounds(out min, out max))
					continue;
				live.Add(c);
				bodies.Add(c.attachedRigidbody);
				mins.Add(min);
				maxs.Add(max);
			}

			List<Component[]> current = new List<Component[]>();
			for (int i = 0; i < live.Count; i++) {
				if (bodies[i] == null)
					continue;
				for (int j = 0; j < live.Count; j++) {
					if (i == j || !live[j].isTrigger || ReferenceEquals(bodies[i], bodies[j]))
						continue;
					if (!Overlap(mins[i], maxs[i], mins[j], maxs[j]) || IsIgnored(live[i], live[j]))
						continue;
					if (Find(current, live[i], live[j]) < 0)
						current.Add(new Component[] { live[j], live[i], bodies[j], bodies[i] });
				}
			}

			List<Component[]> previous = _touching;
			_touching = new List<Component[]>();
			foreach (Component[] p in previous) {
				int k = Find(current, (Collider)p[0], (Collider)p[1]);
				if (k >= 0) {
					_touching.Add(p);
					current.RemoveAt(k);
				} else {
					Send(p, "OnTriggerExit");
				}
			}
			foreach (Component[] p in current) {
				_touching.Add(p);
				Send(p, "OnTriggerEnter");
			}
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
		{
			return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
		}

		static int Find(List<Component[]> pairs, Collider a, Collider b)
		{
			for (int i = 0; i < pairs.Count; i++) {
				Component[] p = pairs[i];
				if ((ReferenceEquals(p[0], a) && ReferenceEquals(p[1], b)) || (ReferenceEquals(p[0], b) && ReferenceEquals(p[1], a)))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Each side's object hears the message with the other collider, and so does its
		/// rigidbody's object when that is another one; sides that are gone or inactive hear nothing.
		/// </summary>
		static void Send(Component[] pair, string message)
		{
			SendSide(pair[0], pair[2], pair[1], message);
			SendSide(pair[1], pair[3], pair[0], message);
		}

		static void SendSide(Component self, Component body, Component other, string message)
		{
			if (self && self.gameObject.activeInHierarchy)
				Engine.SendMessageTo(self, message, other);
			if (body && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
				Engine.SendMessageTo(body, message, other);
		}
	}
}
