// A plain stand-in for the Unity engine's physics: axis-aligned boxes, rays, rigid bodies, and the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	// a box of this size centred on its object; its rotation is ignored
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		internal Vector3 min { get { return transform.position - size / 2; } }
		internal Vector3 max { get { return transform.position + size / 2; } }

		internal bool Overlaps(Collider other)
		{
			Vector3 low = min, high = max, otherLow = other.min, otherHigh = other.max;
			return low.x < otherHigh.x && high.x > otherLow.x && low.y < otherHigh.y && high.y > otherLow.y && low.z < otherHigh.z && high.z > otherLow.z;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public static class LayerMask
	{
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Ignore Raycast", 2 }, { "Machine", 8 }, { "Track", 9 } };

		public static int GetMask(params string[] layerNames) { return layerNames.Aggregate(0, (mask, layer) => mask | 1 << layers[layer]); }
	}

	// forces are summed and applied in the physics step; a body gets no gravity of its own
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		Vector3 force, torque, impulse, angularImpulse;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) impulse += force; else this.force += force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) angularImpulse += torque; else this.torque += torque;
		}

		internal void Step(float deltaTime)
		{
			Vector3 box = GetComponent<Collider>().size;
			float inertia = mass * Vector3.Dot(box, box) / 12;
			velocity += force / mass * deltaTime + impulse / mass;
			angularVelocity += torque / inertia * deltaTime + angularImpulse / inertia;
			if (angularVelocity.magnitude > 7) angularVelocity = angularVelocity.normalized * 7;
			force = torque = impulse = angularImpulse = Vector3.zero;
			transform.position += velocity * deltaTime;
			transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * deltaTime * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		// each body's box with each box it touched in the last step
		internal static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		// the nearest box of the masked layers along the ray; a box that holds the origin is passed over
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 ray = direction.normalized;
			if (ray.magnitude == 0) return false;
			foreach (Collider box in Engine.All<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
			{
				float enter = 0, exit = maxDistance;
				Vector3 normal = Vector3.zero, boxLow = box.min, boxHigh = box.max;
				bool inside = true;
				for (int axis = 0; axis < 3; axis++)
				{
					float from = Axis(origin, axis), step = Axis(ray, axis), low = Axis(boxLow, axis), high = Axis(boxHigh, axis);
					inside &= from > low && from < high;
					if (step == 0)
					{
						if (from < low || from > high) exit = -1;
						continue;
					}
					float near = ((step > 0 ? low : high) - from) / step, far = ((step > 0 ? high : low) - from) / step;
					if (near > enter)
					{
						enter = near;
						normal = Unit(axis) * (step > 0 ? -1 : 1);
					}
					exit = Math.Min(exit, far);
				}
				if (!inside && enter <= exit && (hitInfo.collider == null || enter < hitInfo.distance))
					hitInfo = new RaycastHit { point = origin + ray * enter, normal = normal, distance = enter, collider = box };
			}
			return hitInfo.collider != null;
		}

		// moves the bodies, pushes them out of solid boxes and sends the collision and trigger messages
		internal static void Step()
		{
			List<Collider> boxes = Engine.All<Collider>();
			var now = new HashSet<Tuple<Collider, Collider>>();
			foreach (Rigidbody body in Engine.All<Rigidbody>())
			{
				body.Step(Time.deltaTime);
				Collider own = body.GetComponent<Collider>();
				foreach (Collider other in boxes.Where(c => c != own && own.Overlaps(c)))
				{
					var pair = Tuple.Create(own, other);
					now.Add(pair);
					bool before = touching.Contains(pair);
					if (other.isTrigger)
					{
						if (!before) Tell(pair, "OnTriggerEnter");
						continue;
					}
					Vector3 point = PushOut(body, own, other);
					Tell(pair, before ? "OnCollisionStay" : "OnCollisionEnter", point);
				}
			}
			foreach (var pair in touching.Where(p => !now.Contains(p))) Tell(pair, pair.Item2.isTrigger ? "OnTriggerExit" : "OnCollisionExit", Vector3.zero);
			touching = now;
		}

		// a trigger message hands each side the other's box, a collision message the other object and the contact
		static void Tell(Tuple<Collider, Collider> pair, string message, Vector3 point = default(Vector3))
		{
			ContactPoint[] contacts = { new ContactPoint { point = point } };
			bool trigger = message.StartsWith("OnTrigger");
			Engine.Send(pair.Item1.gameObject, message, trigger ? (object)pair.Item2 : new Collision { gameObject = pair.Item2.gameObject, contacts = contacts });
			Engine.Send(pair.Item2.gameObject, message, trigger ? (object)pair.Item1 : new Collision { gameObject = pair.Item1.gameObject, contacts = contacts });
		}

		// out along the axis of least overlap, without the velocity into that face; gives the middle of the overlap
		static Vector3 PushOut(Rigidbody body, Collider own, Collider other)
		{
			Vector3 low = Each(own.min, other.min, Math.Max), high = Each(own.max, other.max, Math.Min), overlap = high - low;
			int axis = overlap.x < overlap.y && overlap.x < overlap.z ? 0 : overlap.y < overlap.z ? 1 : 2;
			Vector3 normal = Unit(axis) * (Axis(own.transform.position - other.transform.position, axis) > 0 ? 1 : -1);
			body.transform.position += normal * Axis(overlap, axis);
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0) body.velocity -= normal * into;
			return (low + high) / 2;
		}

		static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
		static Vector3 Unit(int axis) { return new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0); }
		static Vector3 Each(Vector3 a, Vector3 b, Func<float, float, float> pick) { return new Vector3(pick(a.x, b.x), pick(a.y, b.y), pick(a.z, b.z)); }
	}
}
