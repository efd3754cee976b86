// Stand-in for the Unity engine's physics, without simulation: bodies and colliders hold their values, contacts come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public Vector3 centerOfMass;
		public bool freezeRotation;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				// The change lands on velocity at once and scales with Time.deltaTime, unlike
				// Unity, which applies Force and Acceleration at the next physics step over the
				// fixed timestep; example: force 10, deltaTime 0.02 and mass 2 add 0.1.
				case ForceMode.Force: velocity += force * Time.deltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// <summary>
		/// The position is ignored, so no torque is added, unlike Unity.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
		{
			Vector3 dir = transform.position - position;
			if (dir.magnitude > radius && radius > 0) return;
			// The full force applies anywhere inside the radius, unlike Unity, whose explosion
			// force falls off with distance.
			AddForce((dir.normalized + Vector3.up * upwardsModifier).normalized * force, mode);
		}
	}

	public class PhysicMaterial : Object
	{
		public float bounciness, dynamicFriction = 0.6f, staticFriction = 0.6f;
		public PhysicMaterialCombine bounceCombine;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		PhysicMaterial _material;
		public PhysicMaterial material
		{
			get { if (_material == null) _material = new PhysicMaterial(); return _material; }
			set { _material = value; }
		}

		/// <summary>
		/// The base returns the object's position whatever the point, unlike Unity, which gives the
		/// closest point on the collider's bounding box.
		/// </summary>
		public virtual Vector3 ClosestPointOnBounds(Vector3 p) { return transform.position; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Vector3 c = transform.TransformPoint(center), h = Vector3.Scale(size, transform.lossyScale) / 2;
			return new Vector3(Mathf.Clamp(p.x, c.x - Mathf.Abs(h.x), c.x + Mathf.Abs(h.x)),
				Mathf.Clamp(p.y, c.y - Mathf.Abs(h.y), c.y + Mathf.Abs(h.y)),
				Mathf.Clamp(p.z, c.z - Mathf.Abs(h.z), c.z + Mathf.Abs(h.z)));
		}
	}

	public class MeshCollider : Collider {}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float mass = 20;
		public float steerAngle;
		public float motorTorque;
		// the arena floor is under the wheels unless the host says otherwise
		public bool isGrounded = true;

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			quat = transform.rotation;
		}
	}

	public class FixedJoint : Component
	{
		public Rigidbody connectedBody;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	// a contact the host delivers to OnCollisionEnter/Exit
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		// the project's layer table; the host fills in the game's layers
		public static string[] layers = new string[32];
		public int value;

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		public static int NameToLayer(string name) { return System.Array.IndexOf(layers, name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 && layers[layer] != null ? layers[layer] : ""; }

		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}

	public static class Physics
	{
		// no scene geometry here: rays hit nothing
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }

		// the enabled colliders of active objects on the mask's layers whose object lies within the radius
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col != null && col.enabled && Vector3.Distance(col.ClosestPointOnBounds(position), position) <= radius) result.Add(col);
				}
			}
			return result.ToArray();
		}
	}
}
