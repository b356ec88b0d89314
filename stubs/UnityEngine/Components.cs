// Stand-in for Unity's engine: animation, physics, rendering, sound and camera components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float length;
		public float speed = 1;
		public bool loop;
		/// <summary>A child (name or path) that the clip moves out by reach and back over its length.</summary>
		public string mover;
		public Vector3 reach;
		internal float time;

		public AnimationState(string name, float length, bool loop)
		{
			this.name = name;
			this.length = length;
			this.loop = loop;
		}
	}

	/// <summary>Legacy animation: clips in a fixed order, one playing at a time.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> clips = new List<AnimationState>();
		AnimationState playing;
		Transform moved;
		Vector3 rest;

		public AnimationState this[string name] { get { return clips.FirstOrDefault(c => c.name == name); } }
		public int GetClipCount() { return clips.Count; }
		public IEnumerator GetEnumerator() { return clips.GetEnumerator(); }
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }
		public void CrossFade(string name) { Play(name); }

		/// <summary>Starts a clip from its beginning, unless it is already playing.</summary>
		public bool Play(string name)
		{
			AnimationState clip = this[name];
			if (clip == null || clip == playing)
				return clip != null;
			Stop();
			playing = clip;
			clip.time = 0;
			moved = clip.mover != null ? transform.Find(clip.mover) : null;
			if (moved != null)
				rest = moved.localPosition;
			return true;
		}

		void Stop()
		{
			if (moved != null)
				moved.localPosition = rest;
			playing = null;
			moved = null;
		}

		internal void Advance(float dt)
		{
			if (playing == null)
				return;
			playing.time += dt * playing.speed;
			if (!playing.loop && playing.time >= playing.length)
				Stop();
			else if (moved != null)
				moved.localPosition = rest + playing.reach * (float)Math.Sin(Math.PI * (playing.time % playing.length) / playing.length);
		}

		internal override Component Copy()
		{
			var copy = (Animation)base.Copy();
			copy.clips = clips.Select(c => new AnimationState(c.name, c.length, c.loop) { speed = c.speed, mover = c.mover, reach = c.reach }).ToList();
			copy.playing = null;
			copy.moved = null;
			return copy;
		}
	}

	/// <summary>A box collider: size in local units, scaled with the object; trigger or solid.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		internal Vector3 min { get { return transform.position - half; } }
		internal Vector3 max { get { return transform.position + half; } }
		Vector3 half
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		internal bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}

		internal bool Overlaps(Collider o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> Enabled() { return Engine.Live<Collider>().Where(c => c.enabled); }

		/// <summary>Casts against solid colliders, leaving out any that holds the ray's start.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction.normalized;
			foreach (Collider c in Enabled().Where(c => !c.isTrigger && !c.Contains(origin)))
			{
				float near = 0, far = distance;
				float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
				float[] lo = { c.min.x, c.min.y, c.min.z }, hi = { c.max.x, c.max.y, c.max.z };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(v[i]) < 1e-6f)
					{
						if (o[i] < lo[i] || o[i] > hi[i])
							far = -1;
						continue;
					}
					float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
			}
			return hitInfo.collider != null;
		}

		/// <summary>Sends OnTriggerEnter and OnTriggerExit to both objects as a trigger and another collider start and stop overlapping.</summary>
		internal static void Step()
		{
			Collider[] all = Enabled().ToArray();
			var now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].Overlaps(all[j]))
						now.Add(Pair(all[i], all[j]));
			foreach (var p in now.Except(touching).ToArray())
				Tell("OnTriggerEnter", p);
			foreach (var p in touching.Except(now).Where(p => p.Key.enabled && p.Value.enabled && !p.Key.destroyed && !p.Value.destroyed).ToArray())
				Tell("OnTriggerExit", p);
			touching = now;
		}

		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b)
		{
			return a.GetHashCode() < b.GetHashCode() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
		}

		static void Tell(string message, KeyValuePair<Collider, Collider> p)
		{
			Engine.SendTo(p.Key.gameObject, message, p.Value);
			Engine.SendTo(p.Value.gameObject, message, p.Key);
		}

		internal static void Clear() { touching.Clear(); }
	}

	public class Rigidbody : Component
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>There is no sound device: playing a clip is written to the log.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { Debug.Log("Sound " + (clip != null ? clip.name : "none") + " from " + name); }
	}

	/// <summary>A perspective camera looking along its forward axis, 60 degrees high.</summary>
	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Screen.height / 2 / (float)Math.Tan(Math.PI / 6) / Math.Max(p.z, 1e-3f);
			return new Vector3(Screen.width / 2 + p.x * f, Screen.height / 2 + p.y * f, p.z);
		}
	}
}
