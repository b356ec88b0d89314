// Stand-in for Unity's engine: objects, the scene graph and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override string ToString() { return name; }

		/// <summary>Clones a whole hierarchy into the scene; references inside it point at the clone.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, null, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Component) && !(c is Transform); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Only a field that itself holds an Object is pointed at the clone.
						// References kept inside lists or arrays still point at the original,
						// while Unity remaps those too.
						Object value = f.GetValue(c) as Object;
						if ((object)value != null && map.ContainsKey(value))
							f.SetValue(c, map[value]);
					}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.name = source.name + "(Clone)";
			return original is GameObject ? copy : map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, null);
			copy.tag = source.tag;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				// MemberwiseClone copies every field, private and unserialized ones included, and
				// the copy shares any list or array with the original. Unity copies only
				// serialized fields and gives the copy its own lists.
				Component k = c.Copy();
				k.gameObject = copy;
				copy.components.Add(k);
				map[c] = k;
			}
			copy.transform.parentTransform = parent;
			if (parent != null)
				parent.children.Add(copy.transform);
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.doomed.Add(obj);
		}

		/// <summary>The scene's objects of a type, the newest first.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = Engine.scene.AsEnumerable().Reverse().Where(g => !g.destroyed).SelectMany(g => new Object[] { g }.Concat(g.components)).Where(type.IsInstanceOfType).ToArray();
			Array result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool asset;

		public GameObject(string name) : this(name, new Transform()) { }

		internal GameObject(string name, Transform transform)
		{
			this.name = name;
			asset = Engine.makingAssets;
			(asset ? Engine.assets : Engine.scene).Add(this);
			if (transform != null)
				Attach(transform);
		}

		public Transform transform { get { return GetComponent<Transform>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }

		public T GetComponent<T>() where T : Component
		{
			return (T)components.FirstOrDefault(c => c is T && !c.destroyed);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>Finds a scene object by name, or by a path "a/b" (from a root object if it starts with "/").</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Engine.scene)
			{
				if (g.destroyed || g.name != path[0] || (name.StartsWith("/") && g.transform.parent != null))
					continue;
				if (path.Length == 1)
					return g;
				Transform t = g.transform.Find(path[1]);
				if (t != null)
					return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			return Engine.scene.FirstOrDefault(g => !g.destroyed && g.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Animation animation { get { return gameObject.animation; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public NetworkView networkView { get { return gameObject.networkView; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		/// <summary>The copy Instantiate makes; a component with state of its own copies it deeper.</summary>
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool started;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		internal override Component Copy()
		{
			var copy = (Behaviour)base.Copy();
			copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine that another
		/// routine can yield on.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine, null); }

		public void StartCoroutine(string methodName)
		{
			Engine.StartCoroutine(this, (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Engine.Routine r in Engine.routines)
				if (r.owner == this && r.name == methodName)
					r.stopped = true;
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		internal Vector3 lossyScale { get { return parent != null ? Vector3.Scale(parent.lossyScale, localScale) : localScale; } }

		public Vector3 position
		{
			get { return parent != null ? parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition) : localPosition; }
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 d = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parent != null ? parent.rotation * localRotation : localRotation; }
			set { localRotation = parent != null ? Quaternion.Inverse(parent.rotation) * value : value; }
		}

		/// <summary>
		/// Set-only in this stub; Unity's eulerAngles can also be read.
		/// </summary>
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform root { get { return parent != null ? parent.root : this; } }

		/// <summary>Finds a child by name, or a descendant by a path "a/b".</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d.sqrMagnitude > 1e-8f)
				rotation = Quaternion.LookRotation(d);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		internal override Component Copy()
		{
			var copy = (Transform)base.Copy();
			copy.children = new List<Transform>();
			return copy;
		}
	}
}
