// Stand-in for Unity's engine (not the real engine): plain 2D physics - box colliders, bodies with
// gravity and impulses, landing on ground, trigger enter/stay messages and ray casts. No rotation and
// no pushing between bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		bool kinematic;
		/// <summary>Setting it (either way) zeroes the velocity.</summary>
		public bool isKinematic { get => kinematic; set { kinematic = value; velocity = new Vector2(0, 0); } }
		/// <summary>Mass is 1: an impulse adds the force to the velocity.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
			velocity += mode == ForceMode2D.Impulse ? force : force * Engine.FrameStep;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector2 Size => new Vector2(0, 0);
		public Bounds bounds
		{
			get
			{
				Vector3 p = transform.position, s = transform.lossyScale;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
					new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y), 0));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 Size => size;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public static class Physics2D
	{
		const float Eps = 1e-4f;
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>Nearest enabled collider on a layer in the mask; a ray starting inside or on the edge
		/// of a collider hits it at distance 0.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			var best = new RaycastHit2D();
			float bestT = float.PositiveInfinity, len = direction.magnitude;
			Vector2 d = len > 0 ? direction / len : direction;
			foreach (var c in Engine.colliders)
			{
				if (!c.eLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float tmin = 0, tmax = distance;
				if (Slab(origin.x, d.x, b.min.x, b.max.x, ref tmin, ref tmax) && Slab(origin.y, d.y, b.min.y, b.max.y, ref tmin, ref tmax) && tmin < bestT)
				{
					bestT = tmin;
					best = new RaycastHit2D { collider = c };
				}
			}
			return best;
		}

		static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
		{
			min -= Eps; max += Eps;
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) (t1, t2) = (t2, t1);
			tmin = Math.Max(tmin, t1);
			tmax = Math.Min(tmax, t2);
			return tmin <= tmax;
		}

		// One physics step: bodies move, falling ones land on ground, then trigger messages.
		internal static void Step(float dt)
		{
			var live = Engine.colliders.FindAll(c => c.eLive);
			int n = live.Count;
			var hasBody = new bool[n];
			var box = new Bounds[n];
			var ground = new List<Collider2D>();
			for (int i = 0; i < n; i++)
			{
				hasBody[i] = live[i].GetComponent<Rigidbody2D>() != null;
				if (!hasBody[i] && !live[i].isTrigger) ground.Add(live[i]);
			}
			foreach (var body in Engine.bodies.ToArray())
				if (body.eLive) Move(body, dt, ground);
			for (int i = 0; i < n; i++) box[i] = live[i].bounds;

			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < n; i++)
			{
				if (!hasBody[i]) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (hasBody[j] && j < i) || !(live[i].isTrigger || live[j].isTrigger)) continue;
					if (live[i].gameObject == live[j].gameObject) continue;
					Bounds a = box[i], b = box[j];
					if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
						now.Add((live[i], live[j]));
				}
			}
			foreach (var (a, b) in now)
			{
				int message = contacts.Contains((a, b)) ? Engine.OnTriggerStay2D : Engine.OnTriggerEnter2D;
				if (a.eLive && b.eLive) Engine.SendToObject(a.gameObject, message, b);
				if (a.eLive && b.eLive) Engine.SendToObject(b.gameObject, message, a);
			}
			contacts = now;
		}

		static void Move(Rigidbody2D body, float dt, List<Collider2D> ground)
		{
			if (!body.isKinematic) body.velocity.y -= 9.81f * body.gravityScale * dt;
			Vector2 v = body.velocity;
			if (v.x == 0 && v.y == 0) return;
			Transform t = body.transform;
			Collider2D col = null;
			foreach (var c in body.gameObject.components)
				if (c is Collider2D cc && cc.eLive) { col = cc; break; }
			float prevBottom = col ? col.bounds.min.y : 0;
			Vector3 p = t.position;
			p.x += v.x * dt;
			p.y += v.y * dt;
			t.position = p;
			if (body.isKinematic || v.y >= 0 || !col) return;
			// Lands only when its collider bottom crosses a ground top from above.
			Bounds nb = col.bounds;
			float best = float.NegativeInfinity;
			foreach (var g in ground)
			{
				Bounds gb = g.bounds;
				float top = gb.max.y;
				if (gb.max.x <= nb.min.x || gb.min.x >= nb.max.x) continue;
				if (prevBottom >= top - Eps && nb.min.y < top && top > best) best = top;
			}
			if (best == float.NegativeInfinity) return;
			float sy = t.lossyScale.y;
			p.y = best - col.offset.y * sy + Math.Abs(col.Size.y * sy) / 2;
			t.position = p;
			body.velocity.y = 0;
		}
	}

	/// <summary>3D collider and collision: only parameter types here.</summary>
	public class Collider : Component { }
	public class Collision { }
}
