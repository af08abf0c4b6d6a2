// Stand-in for Unity (UnityEngine): not the engine, only what the scripts in src/ call, with a frame
// loop that a host drives (Engine.Frame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// An active copy, its components' fields copied, woken at once.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var copy = new GameObject(original.name);
			copy.transform.position = position;
			foreach (var component in original.components.Skip(1))
				copy.components.Add(component.CopyTo(copy));
			copy.SetActive(true);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Engine.objects.Remove((GameObject)obj);
			Engine.invokes.RemoveAll(i => i.target.gameObject == obj);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;

		// Components that have not woken yet wake on activation.
		public void SetActive(bool value)
		{
			active = value;
			if (value)
				foreach (var component in components.ToList())
					Engine.Wake(component);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (active)
				Engine.Wake(component);
			return component;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
	}

	public class Component : Object
	{
		internal bool awake;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awake = false;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class MonoBehaviour : Component
	{
		// Calls the named method, a private one too, after the delay on the engine's clock.
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

		public static void print(object message) => Debug.Log(message);
	}

	// The engine's clock, its objects and its log; the host calls Frame.
	public static class Engine
	{
		public static double time;
		static double fixedTime;
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<(MonoBehaviour target, string method, double at)> invokes = new();
		static readonly List<string> log = new();

		public static IReadOnlyList<GameObject> Objects => objects;

		// Empties the scene for a new one.
		public static void Reset()
		{
			objects.Clear();
			invokes.Clear();
			time = fixedTime = 0;
			TakeLog();
		}

		// One frame at Application.targetFrameRate: the fixed steps of 0.02 s that are due, Update, then the invokes that are due.
		public static void Frame()
		{
			time += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			for (; fixedTime + 0.02 <= time + 1e-9; fixedTime += 0.02)
				Each("FixedUpdate");
			Each("Update");
			foreach (var due in invokes.Where(i => i.at <= time + 1e-9).OrderBy(i => i.at).ToList())
				if (invokes.Remove(due))
					Call(due.target, due.method);
		}

		static void Each(string method)
		{
			foreach (var gameObject in objects.ToList())
				if (gameObject.activeSelf && objects.Contains(gameObject))
					foreach (var component in gameObject.components.ToList())
						Call(component, method);
		}

		internal static void Wake(Component component)
		{
			if (component.awake)
				return;
			component.awake = true;
			Call(component, "Awake");
		}

		// As Unity, an exception from a script is logged and the engine goes on.
		static void Call(Component component, string method)
		{
			try
			{
				component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		internal static void Log(string line)
		{
			lock (log)
				log.Add(line);
		}

		// What was logged since the last call: sounds, ads, print and Debug.
		public static List<string> TakeLog()
		{
			lock (log)
			{
				var lines = log.ToList();
				log.Clear();
				return lines;
			}
		}
	}
}
