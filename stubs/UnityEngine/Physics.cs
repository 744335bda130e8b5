// Stand-in for the Unity engine's physics: rigidbodies moved by velocity, gravity and forces once a
// frame, axis-aligned box colliders with trigger overlaps, and raycasts against boxes on a layer mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		Vector3 force;

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				case ForceMode.VelocityChange: velocity += f; break;
			}
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		internal void Step(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity += force * dt;
			force = Vector3.zero;
			// Position changes by velocity alone, with no drag and no collision response, so a
			// body passes through solid boxes; Unity stops it at colliders that are not triggers.
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			min = c - s;
			max = c + s;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Boxes()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (Component c in EngineHost.all)
			{
				if (c is BoxCollider b && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) boxes.Add(b);
			}
			return boxes;
		}

		/// <summary>Moves the rigidbodies, then sends OnTriggerEnter for boxes that start to overlap.</summary>
		internal static void Step(float dt)
		{
			foreach (Component c in EngineHost.all.ToArray())
			{
				if (c is Rigidbody rb && !rb.destroyed && rb.gameObject.activeInHierarchy) rb.Step(dt);
			}
			List<BoxCollider> boxes = Boxes();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					// Unlike Unity, no Rigidbody is needed on either object for the pair to
					// trigger. Only OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject) continue;
					a.Bounds(out Vector3 amin, out Vector3 amax);
					b.Bounds(out Vector3 bmin, out Vector3 bmax);
					bool overlap = amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
					if (!overlap) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Send(a.gameObject, b);
					Send(b.gameObject, a);
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(GameObject go, Collider other)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.enabledState) EngineHost.Call(mb, "OnTriggerEnter", other, false);
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.MaxValue;
			foreach (BoxCollider box in Boxes())
			{
				if (((1 << box.gameObject.layer) & layerMask) == 0) continue;
				box.Bounds(out Vector3 min, out Vector3 max);
				if (Slab(origin, d, min, max, out float t) && t <= maxDistance && t < best)
				{
					best = t;
					hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = box };
				}
			}
			return best < float.MaxValue;
		}

		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			// Because near starts at 0, an origin inside a box hits it at distance 0; Unity's
			// raycast does not report a collider that contains the origin.
			float near = 0f, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far;
		}
	}
}
