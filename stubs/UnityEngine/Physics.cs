// Stand-in for the Unity engine, not the engine: physics, where bodies neither turn nor bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Moves active rigidbodies each step by gravity, drag and velocity, then tests each body's
	/// collider against colliders outside its own hierarchy and sends enter messages to both sides
	/// once per new contact; queries measure shapes through their nearest point.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag;
		public float mass = 1;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode) {
			float perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1 / mass : 1;
			velocity = velocity + force * (perMass * (mode <= ForceMode.Acceleration ? Time.deltaTime : 1));
		}
	}

	public abstract class Collider : Component {
		public bool isTrigger;

		// The point of the shape nearest to p.
		internal abstract Vector3 Closest(Vector3 p);
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;

		internal override Vector3 Closest(Vector3 p) {
			Vector3 d = p - transform.position;
			return d.magnitude <= radius ? p : transform.position + d.normalized * radius;
		}
	}

	// A capsule is taken as a sphere of its radius.
	public class CapsuleCollider : SphereCollider { }

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		internal override Vector3 Closest(Vector3 p) {
			Vector3 c = transform.position, h = size / 2;
			return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public struct ContactPoint {
		public Vector3 point;
	}

	public class Collision {
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public static class Physics {
		static readonly HashSet<(Collider, Collider)> s_touching = new();

		static IEnumerable<Collider> Colliders() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();

		public static Collider[] OverlapSphere(Vector3 center, float radius) => Colliders().Where(c => (c.Closest(center) - center).magnitude <= radius).ToArray();

		// The nearest solid collider; one that holds the origin is not met.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = default;
			direction = direction.normalized;
			foreach (Collider c in Colliders()) {
				float d = Enter(c, origin, direction, maxDistance);
				// Triggers are skipped here, unlike Unity, whose raycasts hit triggers by default.
				if (!c.isTrigger && d >= 0 && (hit.collider is null || d < hit.distance)) {
					hit = new RaycastHit { point = origin + direction * d, distance = d, collider = c };
				}
			}
			return hit.collider is object;
		}

		// Steps by the distance to the shape, so never through it; -1 for a miss.
		static float Enter(Collider c, Vector3 origin, Vector3 direction, float maxDistance) {
			float t = 0;
			for (int i = 0; i < 200 && t <= maxDistance; i++) {
				Vector3 p = origin + direction * t;
				float d = (c.Closest(p) - p).magnitude;
				if (d < 1e-4f) {
					return i == 0 ? -1 : t;
				}
				t += d;
			}
			return -1;
		}

		// Each contact here has a sphere on one side.
		static bool Meets(Collider a, Collider b) {
			SphereCollider s = a as SphereCollider ?? (SphereCollider)b;
			Vector3 c = s.transform.position;
			return s.radius >= ((s == a ? b : a).Closest(c) - c).magnitude;
		}

		static bool Within(Transform t, Transform root) => t is object && (t == root || Within(t.parent, root));

		internal static void Step() {
			float dt = Time.deltaTime;
			List<Rigidbody> bodies = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList();
			foreach (Rigidbody b in bodies) {
				if (b.useGravity) {
					b.velocity = b.velocity + new Vector3(0, -9.81f, 0) * dt;
				}
				b.velocity = b.velocity * Math.Max(0, 1 - b.drag * dt);
				b.transform.position = b.transform.position + b.velocity * dt;
			}
			foreach (Rigidbody b in bodies) {
				Collider own = b.collider;
				if (own == null) {
					continue;
				}
				foreach (Collider other in Colliders().Where(c => !Within(c.transform, b.transform))) {
					if (!Meets(own, other)) {
						s_touching.Remove((own, other));
					} else if (s_touching.Add((own, other))) {
						Touch(own, other);
					}
				}
			}
		}

		// Both objects hear of a new contact; neither needs a receiver.
		static void Touch(Collider a, Collider b) {
			bool trigger = a.isTrigger || b.isTrigger;
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) }) {
				Collision c = new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = other.Closest(self.transform.position) } } };
				self.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : c, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
