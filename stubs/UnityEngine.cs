// Stand-in for the Unity engine, not a rebuild of it: the objects, components and life cycle that the menu's code
// calls, a frame loop that the host drives, and a screen that prints each visible change as a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Destroys at once and runs OnDestroy during the call, whereas Unity waits until the frame
		/// ends.
		/// </summary>
		public static void Destroy(GameObject target)
		{
			if (target.m_IsDestroyed)
			{
				return;
			}
			target.Print("destroyed");
			target.transform.SetParent(null);
			target.DestroyTree();
		}

		public static T[] FindObjectsOfType<T>()
		{
			// Includes components on inactive objects, which Unity leaves out.
			return PlayerLoop.s_Components.OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		readonly List<Component> m_Components = new List<Component>();
		internal readonly List<IDisposable> m_OnDestroy = new List<IDisposable>();
		internal bool m_IsDestroyed;
		bool m_IsActive = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }

		/// <summary>
		/// Adds a component; the properties of fields (an anonymous object) are the serialized field values that a
		/// prefab would give, set before Awake.
		/// </summary>
		public T AddComponent<T>(object fields = null) where T : Component, new()
		{
			var component = new T { gameObject = this };
			foreach (var property in fields?.GetType().GetProperties() ?? new PropertyInfo[0])
			{
				PlayerLoop.Find(typeof(T), type => type.GetField(property.Name, PlayerLoop.k_Members)).SetValue(component, property.GetValue(fields));
			}
			m_Components.Add(component);
			PlayerLoop.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return m_Components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Only stores the flag and prints; unlike in Unity, components of an inactive object still
		/// get Start and Update.
		/// </summary>
		public void SetActive(bool value)
		{
			if (m_IsActive != value)
			{
				m_IsActive = value;
				Print(value ? "shown" : "hidden");
			}
		}

		internal void Print(string change)
		{
			Console.WriteLine($"{Path}: {change}");
		}

		string Path => transform.parent == null ? name : transform.parent.gameObject.Path + "/" + name;

		internal void DestroyTree()
		{
			m_IsDestroyed = true;
			foreach (var child in transform.m_Children.ToArray())
			{
				child.gameObject.DestroyTree();
			}
			foreach (var component in m_Components)
			{
				PlayerLoop.s_Components.Remove(component);
				PlayerLoop.Call(component, "OnDestroy");
			}
			foreach (var disposable in m_OnDestroy.ToArray())
			{
				disposable.Dispose();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// Sets a shown value, and prints the change when it is one.
		/// </summary>
		internal void Change<T>(ref T field, T value, string change)
		{
			if (!Equals(field, value))
			{
				field = value;
				gameObject.Print(change);
			}
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public sealed class Transform : Component
	{
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Transform parent { get; private set; }
		/// <summary>
		/// A plain stored value: moving a parent moves no child, unlike Unity's world position.
		/// </summary>
		public Vector3 position { get; set; }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		public void SetParent(Transform value)
		{
			parent?.m_Children.Remove(this);
			parent = value;
			value?.m_Children.Add(this);
		}
	}

	public sealed class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public readonly struct AnimatorStateInfo
	{
		readonly string m_Name;

		public AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		public bool IsName(string name)
		{
			return name == m_Name;
		}
	}

	public class StateMachineBehaviour
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	/// <summary>
	/// Every state lasts one frame: the frame loop ends it and tells the behaviours.
	/// </summary>
	public sealed class Animator : Component
	{
		[SerializeField]
		string m_State;
		[SerializeField]
		StateMachineBehaviour[] m_Behaviours;

		void Awake()
		{
			Play(m_State);
		}

		public void Play(string stateName)
		{
			m_State = stateName;
			gameObject.Print("play " + stateName);
		}

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			return m_Behaviours.OfType<T>().FirstOrDefault();
		}

		internal void EndState()
		{
			if (m_State != null)
			{
				var stateInfo = new AnimatorStateInfo(m_State);
				m_State = null;
				foreach (var behaviour in m_Behaviours)
				{
					behaviour.OnStateExit(this, stateInfo, 0);
				}
			}
		}
	}

	public sealed class AudioSource : Component
	{
		public float volume { get; set; } = 1f;

		public void Play()
		{
			gameObject.Print("audio playing");
		}

		public void Stop()
		{
			gameObject.Print("audio stopped");
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one sixtieth of a second, whereas Unity gives the measured frame time.
		/// </summary>
		public static float deltaTime => 1f / 60f;
	}

	/// <summary>
	/// The host calls RunFrame to advance one frame: pending Starts, then Updates, then each animator ends its state.
	/// Awake, Start, Update and OnDestroy are found by name, as Unity does.
	/// </summary>
	public static class PlayerLoop
	{
		internal const BindingFlags k_Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<Component> s_Components = new List<Component>();
		static readonly List<Component> s_Unstarted = new List<Component>();

		public static void RunFrame()
		{
			var unstarted = s_Unstarted.ToArray();
			s_Unstarted.Clear();
			Array.ForEach(unstarted, component => Call(component, "Start"));
			Array.ForEach(s_Components.ToArray(), component => Call(component, "Update"));
			foreach (var animator in s_Components.OfType<Animator>().ToArray())
			{
				if (!animator.gameObject.m_IsDestroyed)
				{
					animator.EndState();
				}
			}
		}

		internal static void Add(Component component)
		{
			s_Components.Add(component);
			s_Unstarted.Add(component);
			Call(component, "Awake");
		}

		internal static void Call(Component component, string method)
		{
			if (!component.gameObject.m_IsDestroyed || method == "OnDestroy")
			{
				Find(component.GetType(), type => type.GetMethod(method, k_Members | BindingFlags.DeclaredOnly, Type.EmptyTypes))?.Invoke(component, null);
			}
		}

		internal static T Find<T>(Type type, Func<Type, T> lookup) where T : class
		{
			return type == null ? null : lookup(type) ?? Find(type.BaseType, lookup);
		}
	}
}

namespace UnityEngine.UI
{
	public sealed class Image : Component
	{
		Sprite m_Sprite;

		public Sprite sprite
		{
			get => m_Sprite;
			set => Change(ref m_Sprite, value, $"<{value?.name}>");
		}
	}

	public sealed class Text : Component
	{
		string m_Text;

		public string text
		{
			get => m_Text;
			set => Change(ref m_Text, value, $"\"{value}\"");
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			// Only prints; unlike in Unity, no object of the current scene is unloaded.
			Console.WriteLine($"scene {sceneName} loaded");
		}
	}
}

namespace UnityEngine.AddressableAssets
{
	/// <summary>
	/// The asset database: a builder per address fills a new object, as a prefab would.
	/// </summary>
	public static class Addressables
	{
		static readonly Dictionary<string, Action<GameObject>> s_Builders = new Dictionary<string, Action<GameObject>>();

		public static void Register(string address, Action<GameObject> builder)
		{
			s_Builders[address] = builder;
		}

		public static Task<GameObject> InstantiateAsync(string address, Transform parent = null)
		{
			var instance = new GameObject(address.Substring(address.LastIndexOf('/') + 1));
			instance.transform.SetParent(parent);
			instance.Print("shown");
			s_Builders[address](instance);
			return Task.FromResult(instance);
		}

		public static void ReleaseInstance(GameObject instance)
		{
			Object.Destroy(instance);
		}
	}
}
