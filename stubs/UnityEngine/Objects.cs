// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects, components and the scene,
// with only the members that the game's scripts and player/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	/// <summary>
	/// Unlike Unity, there is no == override here, so a destroyed object still compares unequal to
	/// null.
	/// </summary>
	public class Object
	{
		public string name;

		/// <summary>
		/// Destroys at once rather than at the end of the frame as Unity does, and a component
		/// passed here is ignored, where Unity would remove it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			(obj as GameObject)?.DestroyHierarchy(true);
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject may be passed, and any other object throws an
			// InvalidCastException, while Unity also accepts a component.
			return EngineStandIn.Clone((GameObject)original);
		}

		public static T[] FindObjectsOfType<T>()
		{
			return EngineStandIn.Scene.Where(item => item.activeInHierarchy).SelectMany(item => item.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool inScene;
		internal bool destroyed;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			inScene = EngineStandIn.AddToScene(this);
		}

		public Transform transform { get; }
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only sets the flag; Unity would also call OnEnable or OnDisable.
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (inScene)
			{
				(component as MonoBehaviour)?.Call("Awake");
			}
			return component;
		}

		internal void DestroyHierarchy(bool detach)
		{
			destroyed = true;
			EngineStandIn.Scene.Remove(this);
			if (detach)
			{
				transform.parent?.children.Remove(transform);
			}
			transform.children.ForEach(item => item.gameObject.DestroyHierarchy(false));
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal bool started;

		// Awake, Start and Update are found by name, private ones in base classes too, as the engine does.
		internal void Call(string message)
		{
			MethodInfo method;
			if (!messages.TryGetValue((GetType(), message), out method))
			{
				for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				messages[(GetType(), message)] = method;
			}
			if (method != null)
			{
				((Action)method.CreateDelegate(typeof(Action), this))();
			}
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}
		public int childCount
		{
			get { return children.Count; }
		}
		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}
		// The world position: the parent's, plus the parent's scale times the local position (rotation is left out).
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set
			{
				if (parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 scale = parent.lossyScale;
				Vector3 offset = value - parent.position;
				localPosition = new Vector3(scale.x == 0 ? 0 : offset.x / scale.x, scale.y == 0 ? 0 : offset.y / scale.y, scale.z == 0 ? 0 : offset.z / scale.z);
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// A child by name, or by a path of names such as "A/B".
		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string childName in path.Split('/'))
			{
				found = found?.children.FirstOrDefault(item => item.gameObject.name == childName);
			}
			return found;
		}

		// Keeps the world position, as the engine does by default.
		public void SetParent(Transform newParent)
		{
			Vector3 worldPosition = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = worldPosition;
		}
	}
}
