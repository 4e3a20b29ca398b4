// Stand-in of the Unity engine: the physics world behind Physics (not part of Unity's API), by world axis-aligned bounds: after each fixed step bodies move and contacts are raised. No rotation of boxes, no friction.
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class PhysicsWorld
	{
		private static readonly List<Collider> _colliders = new List<Collider>();
		private static readonly List<Rigidbody> _bodies = new List<Rigidbody>();
		private static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();
		private static int _nextId;

		private class Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		internal static void Add(Component component)
		{
			Collider collider = component as Collider;
			if (collider != null) {
				collider._physicsId = ++_nextId;
				_colliders.Add(collider);
			}
			Rigidbody body = component as Rigidbody;
			if (body != null) {
				_bodies.Add(body);
			}
		}

		internal static void Remove(Component component)
		{
			if (component is Collider) _colliders.Remove((Collider)component);
			if (component is Rigidbody) _bodies.Remove((Rigidbody)component);
		}

		/// <summary>Enabled colliders on active objects whose layer is in the mask.</summary>
		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider collider in _colliders) {
				if (!collider._destroyed && collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0) {
					live.Add(collider);
				}
			}
			return live;
		}

		/// <summary>One fixed step: bodies move, wheels drive, then the contacts begun, lasting and ended are sent.</summary>
		internal static void Step(float dt)
		{
			List<Collider> live = Colliders(Physics.AllLayers);
			live.RemoveAll(c => c is WheelCollider);
			Dictionary<Collider, Rigidbody> bodyOf = new Dictionary<Collider, Rigidbody>();
			foreach (Collider collider in live) {
				bodyOf[collider] = collider.attachedRigidbody;
			}
			Dictionary<Rigidbody, Vector3> velocities = new Dictionary<Rigidbody, Vector3>();
			foreach (Rigidbody body in _bodies.ToArray()) {
				if (!body._destroyed && body.gameObject.activeInHierarchy) {
					velocities[body] = body.velocity;
					if (!body.isKinematic) {
						Move(body, dt, live, bodyOf);
					}
				}
			}
			RaiseContacts(live, bodyOf, velocities);
		}

		private static void Move(Rigidbody body, float dt, List<Collider> live, Dictionary<Collider, Rigidbody> bodyOf)
		{
			List<Collider> own = new List<Collider>(), others = new List<Collider>();
			foreach (Collider collider in live) {
				if (collider.isTrigger) continue;
				if (bodyOf[collider] == body) {
					own.Add(collider);
				} else if (!Physics.GetIgnoreLayerCollision(body.gameObject.layer, collider.gameObject.layer)) {
					others.Add(collider);
				}
			}
			Vector3 velocity = body.velocity;
			if (body.useGravity) {
				velocity += Physics.gravity * dt;
			}
			velocity = Drive(body, velocity, dt, others);
			if (body.drag > 0f) {
				velocity *= Mathf.Max(0f, 1f - body.drag * dt);
			}
			// Axis by axis (height first), a move that would newly push into a collider stops at its face; a body
			// already in one (released inside it) moves no deeper across its nearest face.
			foreach (int axis in new[] { 1, 0, 2 }) {
				float delta = velocity[axis] * dt;
				if (delta == 0f) continue;
				Vector3 step = Vector3.zero;
				step[axis] = delta;
				List<Bounds> before = own.ConvertAll(c => c.bounds);
				body.transform.position += step;
				float pullBack = 0f;
				for (int i = 0; i < own.Count; i++) {
					Bounds now = own[i].bounds;
					foreach (Collider other in others) {
						Bounds o = other.bounds;
						if (Overlaps(now, o) && !Overlaps(before[i], o)) {
							float depth = delta > 0f ? now.max[axis] - o.min[axis] : o.max[axis] - now.min[axis];
							pullBack = Mathf.Max(pullBack, Mathf.Min(depth, Mathf.Abs(delta)));
						} else if (Overlaps(before[i], o) && Deeper(before[i], o, axis, delta)) {
							pullBack = Mathf.Abs(delta);
						}
					}
				}
				if (pullBack > 0f) {
					step[axis] = -Mathf.Sign(delta) * pullBack;
					body.transform.position += step;
					velocity[axis] = 0f;
				}
			}
			body.velocity = velocity;
		}

		/// <summary>
		/// Wheels that touch the ground roll the body along its forward: their motor torque speeds it up, their
		/// brake torque slows it, the steering wheels' angle turns it; it does not slide sideways.
		/// </summary>
		private static Vector3 Drive(Rigidbody body, Vector3 velocity, float dt, List<Collider> ground)
		{
			WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>();
			float drive = 0f, brake = 0f, steer = 0f, front = float.NegativeInfinity, rear = float.PositiveInfinity;
			int grounded = 0, steering = 0;
			foreach (WheelCollider wheel in wheels) {
				if (!wheel.enabled || !wheel.UpdateGround(ground)) continue;
				grounded++;
				drive += wheel.motorTorque / wheel.radius;
				brake += wheel.brakeTorque / wheel.radius;
				if (wheel.steerAngle != 0f) {
					steer += wheel.steerAngle;
					steering++;
				}
				float z = body.transform.InverseTransformPoint(wheel.transform.position).z;
				front = Mathf.Max(front, z);
				rear = Mathf.Min(rear, z);
			}
			if (grounded == 0) return velocity;
			Vector3 forward = body.transform.forward;
			forward.y = 0f;
			forward.Normalize();
			float speed = Vector3.Dot(velocity, forward) + drive / body.mass * dt;
			speed = Mathf.Sign(speed) * Mathf.Max(0f, Mathf.Abs(speed) - brake / body.mass * dt);
			if (steering > 0) {
				float wheelbase = Mathf.Max(1f, front - rear);
				float yaw = speed * Mathf.Tan(steer / steering * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt;
				body.transform.rotation = Quaternion.Euler(0f, yaw, 0f) * body.transform.rotation;
				forward = Quaternion.Euler(0f, yaw, 0f) * forward;
			}
			foreach (WheelCollider wheel in wheels) {
				wheel._rpm = speed / (2f * Mathf.PI * wheel.radius) * 60f;
			}
			return forward * speed + new Vector3(0f, velocity.y, 0f);
		}

		/// <summary>Whether a move along the axis takes a box that is in another one deeper in, across the face it is least deep behind.</summary>
		private static bool Deeper(Bounds a, Bounds b, int axis, float delta)
		{
			int nearest = 0;
			float least = float.PositiveInfinity;
			for (int k = 0; k < 3; k++) {
				float depth = Mathf.Min(a.max[k] - b.min[k], b.max[k] - a.min[k]);
				if (depth < least) {
					least = depth;
					nearest = k;
				}
			}
			return nearest == axis && (delta < 0f) == (a.center[axis] > b.center[axis]);
		}

		/// <summary>Boxes that share more than a face (touching is not pushing in).</summary>
		private static bool Overlaps(Bounds a, Bounds b)
		{
			const float skin = 1E-4f;
			Vector3 lo = a.min, hi = a.max, olo = b.min, ohi = b.max;
			return lo.x < ohi.x - skin && hi.x > olo.x + skin && lo.y < ohi.y - skin && hi.y > olo.y + skin && lo.z < ohi.z - skin && hi.z > olo.z + skin;
		}

		/// <summary>
		/// Colliders whose bounds meet, one of them on a body (not both on the same one), layers not ignored: a
		/// trigger among them gives OnTrigger*, else a moving (non-kinematic) body gives OnCollision*, to the
		/// scripts of each collider's object and of its body's object.
		/// </summary>
		private static void RaiseContacts(List<Collider> live, Dictionary<Collider, Rigidbody> bodyOf, Dictionary<Rigidbody, Vector3> velocities)
		{
			Dictionary<Collider, Bounds> bounds = new Dictionary<Collider, Bounds>();
			foreach (Collider collider in live) {
				bounds[collider] = collider.bounds;
			}
			Dictionary<long, Contact> current = new Dictionary<long, Contact>();
			foreach (Collider a in live) {
				Rigidbody bodyA = bodyOf[a];
				if (bodyA == null) continue;
				foreach (Collider b in live) {
					Rigidbody bodyB = bodyOf[b];
					if (a == b || bodyA == bodyB || (bodyB != null && b._physicsId < a._physicsId)) continue;
					if (Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !bounds[a].Intersects(bounds[b])) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && bodyA.isKinematic && (bodyB == null || bodyB.isKinematic)) continue;
					Collider first = a._physicsId < b._physicsId ? a : b, second = first == a ? b : a;
					current[((long)first._physicsId << 32) | (uint)second._physicsId] = new Contact { a = first, b = second, trigger = trigger };
				}
			}
			Dictionary<long, Contact> previous = _contacts;
			_contacts = current;
			foreach (KeyValuePair<long, Contact> pair in current) {
				Contact contact = pair.Value;
				bool began = !previous.ContainsKey(pair.Key);
				if (contact.trigger) {
					SendBoth(contact, began ? "OnTriggerEnter" : "OnTriggerStay", bodyOf, velocities);
				} else {
					SendBoth(contact, began ? "OnCollisionEnter" : "OnCollisionStay", bodyOf, velocities);
				}
			}
			foreach (KeyValuePair<long, Contact> pair in previous) {
				Contact contact = pair.Value;
				if (current.ContainsKey(pair.Key) || contact.a._destroyed || contact.b._destroyed) continue;
				SendBoth(contact, contact.trigger ? "OnTriggerExit" : "OnCollisionExit", null, velocities);
			}
		}

		private static void SendBoth(Contact contact, string message, Dictionary<Collider, Rigidbody> bodyOf, Dictionary<Rigidbody, Vector3> velocities)
		{
			Send(contact.a, contact.b, message, contact.trigger, velocities);
			if (!contact.b._destroyed && !contact.a._destroyed) {
				Send(contact.b, contact.a, message, contact.trigger, velocities);
			}
		}

		private static void Send(Collider self, Collider other, string message, bool trigger, Dictionary<Rigidbody, Vector3> velocities)
		{
			object argument = other;
			if (!trigger) {
				Rigidbody selfBody = self.attachedRigidbody, otherBody = other.attachedRigidbody;
				argument = new Collision {
					collider = other,
					rigidbody = otherBody,
					relativeVelocity = Velocity(otherBody, velocities) - Velocity(selfBody, velocities),
					contacts = new[] { new ContactPoint { point = other.bounds.ClosestPoint(self.bounds.center), thisCollider = self, otherCollider = other } }
				};
			}
			GameObject target = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			SendTo(target, message, argument);
			if (body != null && body.gameObject != target) {
				SendTo(body.gameObject, message, argument);
			}
		}

		private static Vector3 Velocity(Rigidbody body, Dictionary<Rigidbody, Vector3> velocities)
		{
			Vector3 velocity;
			return body != null && velocities.TryGetValue(body, out velocity) ? velocity : Vector3.zero;
		}

		/// <summary>The message to the scripts on the object (disabled ones too, as in Unity).</summary>
		private static void SendTo(GameObject target, string message, object argument)
		{
			if (target._destroyed || !target.activeInHierarchy) return;
			foreach (Component component in target._components.ToArray()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour._destroyed && behaviour._awoken) {
					behaviour.SendMessageToSelf(message, argument);
				}
			}
		}

		internal static void Reset()
		{
			_colliders.Clear();
			_bodies.Clear();
			_contacts = new Dictionary<long, Contact>();
		}
	}
}
