// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Canvas and the inspector attributes). It keeps objects and components
// in memory and sends the messages Awake, Start and Update as the engine does; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override string ToString() { return name; }

		/// <summary>Makes a new copy of a prefab that Resources.Load returned, calling Awake.</summary>
		public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject prefab = original as GameObject;
			if (prefab == null || prefab.prefab == null)
				throw new NotSupportedException("The stand-in copies only prefabs that Resources.Load returned.");
			return (T)(Object)Prefab.Instantiate(prefab.prefab.Value);
		}

		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				go.DestroyTree();
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		/// <summary>Keeps the object's root when a scene loads.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.persistent = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				T found = go.GetComponent<T>();
				if (found != null) return found;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool persistent;
		internal System.Text.Json.JsonElement? prefab;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			AddComponent<RectTransform>();
			Engine.objects.Add(this);
		}

		// A prefab asset: kept out of the scene, only copied by Instantiate.
		internal GameObject(string name, System.Text.Json.JsonElement data)
		{
			this.name = name;
			prefab = data;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (activeInHierarchy) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Engine.behaviours.Add(mb);
				if (activeInHierarchy) Engine.Awake(mb);
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>The components of this object and its active children, as the engine gives them.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> list)
		{
			if (!go.activeInHierarchy) return;
			list.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, list);
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		internal void DestroyTree()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyTree();
			transform.parent = null;
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}
}
