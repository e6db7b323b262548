// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): only the members the game's scripts and the start call. Unity itself is not
// here; Engine.cs runs the messages (Awake, OnEnable, Start, Update, ...) that Unity would send.

using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		static int lastID;
		int id = ++lastID;

		public int GetInstanceID ()
		{
			return id;
		}

		// As in Unity, a destroyed object converts to false.
		public static implicit operator bool (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		// Copies the hierarchy with its components; references inside the copy point at the copy.
		public static GameObject Instantiate (GameObject original)
		{
			var map = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (Object o in map.Values) {
				if (o is Component c)
					Remap (c, map);
			}
			Engine.Activated (copy);
			return copy;
		}

		static GameObject CopyTree (GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject (original.name, original.transform.GetType ());
			go.tag = original.tag;
			go.activeSelf = original.activeSelf;
			map [original] = go;
			foreach (Component c in original.components) {
				Component copy = c is Transform ? go.transform : (Component)c.MemberwiseClone ();
				if (c is Transform t)
					go.transform.CopyLocal (t);
				else
					go.Attach (copy);
				if (copy is MonoBehaviour mb)
					mb.awoken = mb.started = false;
				copy.id = ++lastID;
				map [c] = copy;
			}
			if (parent != null)
				go.transform.Attach (parent);
			foreach (Transform child in original.transform.children)
				CopyTree (child.gameObject, go.transform, map);
			return go;
		}

		// Points the copy's fields (single references, arrays and lists) at the copied objects.
		static void Remap (Component c, Dictionary<Object, Object> map)
		{
			if (c is Transform)
				return;
			for (Type t = c.GetType (); t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
					object v = f.GetValue (c);
					if (v is Object o && map.TryGetValue (o, out Object mapped))
						f.SetValue (c, mapped);
					else if (v is Array a) {
						var copy = (Array)a.Clone ();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue (i) is Object e && map.TryGetValue (e, out Object me))
								copy.SetValue (me, i);
						f.SetValue (c, copy);
					} else if (v is IList l && v.GetType ().IsGenericType) {
						var copy = (IList)Activator.CreateInstance (v.GetType ());
						foreach (object e in l)
							copy.Add (e is Object eo && map.TryGetValue (eo, out Object me) ? me : e);
						f.SetValue (c, copy);
					}
				}
			}
		}

		public static void Destroy (Object obj)
		{
			// Only a GameObject is handled here, and it is detached and marked at once with no
			// OnDisable or OnDestroy; any other Object passed in is left as it is. Unity also
			// destroys a single component, and it delays destruction until after the current
			// Update loop.
			if (obj is GameObject go) {
				go.transform.Attach (null);
				MarkDestroyed (go.transform);
			}
		}

		static void MarkDestroyed (Transform t)
		{
			t.gameObject.destroyed = true;
			foreach (Component c in t.gameObject.components) {
				c.destroyed = true;
				Engine.components.Remove (c);
			}
			foreach (Transform child in t.children)
				MarkDestroyed (child);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name) : this (name, typeof(Transform))
		{
		}

		// The start builds UI objects with a RectTransform in place of the Transform.
		public GameObject (string name, Type transformType)
		{
			this.name = name;
			transform = (Transform)Activator.CreateInstance (transformType);
			Attach (transform);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (activeSelf == value)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			// Deactivating sends nothing here, while Unity sends OnDisable to the scripts that
			// leave the active hierarchy.
			if (!was && activeInHierarchy)
				Engine.Activated (this);
		}

		/// <summary>
		/// An undefined tag just gives false here; Unity reports an error for a tag that is not
		/// defined.
		/// </summary>
		public bool CompareTag (string t)
		{
			return tag == t;
		}

		internal void Attach (Component c)
		{
			c.gameObject = this;
			c.name = name;
			components.Add (c);
			Engine.components.Add (c);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T ();
			Attach (c);
			if (c is MonoBehaviour mb && activeInHierarchy)
				Engine.Awaken (mb);
			return c;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		// Unlike Unity, inactive children are searched too (the game reads its inactive paddle's sprite).
		public T GetComponentInChildren<T> ()
		{
			T found = GetComponent<T> ();
			if (found != null)
				return found;
			foreach (Transform child in transform.children) {
				found = child.gameObject.GetComponentInChildren<T> ();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>
		/// Components on inactive children are included here; Unity's parameterless
		/// GetComponentsInChildren leaves them out.
		/// </summary>
		public T[] GetComponentsInChildren<T> ()
		{
			var all = new List<T> ();
			Collect (transform, all);
			return all.ToArray ();
		}

		static void Collect<T> (Transform t, List<T> all)
		{
			foreach (Component c in t.gameObject.components)
				if (c is T x)
					all.Add (x);
			foreach (Transform child in t.children)
				Collect (child, all);
		}

		public T GetComponentInParent<T> ()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T> ();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObject.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return gameObject.GetComponentsInChildren<T> ();
		}

	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				// Disabling sends no OnDisable here, unlike Unity.
				if (value && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
					Engine.Send (mb, "OnEnable");
			}
		}

		public bool isActiveAndEnabled {
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}
}
