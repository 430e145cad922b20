// Stand-in for the Unity engine (UnityEngine): its objects, components, devices and player loop,
// and for the Unity Remote Settings service. Only the members that src/ calls, plus the host's
// side (Engine, RemoteSettings.Send, Application.productName's setter).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public class Object
	{
		public string name { get; set; }
		public static GameObject Instantiate(GameObject original) => original.Clone();
		/// <summary>
		/// Takes only game objects, casting the argument to GameObject, whereas Unity can also
		/// destroy a single component.
		/// </summary>
		public static void Destroy(Object obj) => ((GameObject)obj).destroyed = true;
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			var t = types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
			foreach (var c in types.Where(c => c != t).Prepend(t)) Add(c);
			Engine.scene.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public void SetActive(bool value) => activeSelf = value;
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Transform transform => GetComponent<Transform>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		internal IEnumerable<T> GetComponents<T>() => components.OfType<T>();
		public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

		Component Add(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject Clone()
		{
			var copy = new GameObject(name) { activeSelf = activeSelf };
			copy.components.Clear();
			var map = new Dictionary<object, object> { [this] = copy };
			foreach (var c in components)
			{
				var k = c.Copy();
				k.gameObject = copy;
				map[c] = k;
				copy.components.Add(k);
			}
			foreach (var k in copy.components)
				for (var t = k.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(k) is Object v && map.TryGetValue(v, out var n)) f.SetValue(k, n);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent { get; private set; }
		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		/// <summary>
		/// World position comes only from parent positions and scales, with no rotation.
		/// </summary>
		public Vector3 position => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
		public void Translate(Vector3 translation) => localPosition += translation;
		/// <summary>
		/// worldPositionStays is ignored here and the local position is always kept, which Unity
		/// does only when the flag is false.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays) => this.parent = parent;
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			// Here the anchored position is just localPosition's x and y, with none of the anchors
			// or pivot that Unity uses.
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal override Component Copy()
		{
			var copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}

		internal void Call(string methodName) =>
			GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.calls.Add(new Engine.Call { target = this, method = methodName, due = Engine.clock + time, repeat = repeatRate });
	}

	// The player loop, as Unity runs it: the host hands it the scene-building code and steps frames.
	public static class Engine
	{
		internal class Call { public MonoBehaviour target; public string method; public double due; public float repeat; }
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Call> calls = new List<Call>();
		internal static double clock;
		internal static bool reload;
		static Action build;

		public static IEnumerable<GameObject> Objects => scene;

		public static void Load(Action buildScene)
		{
			build = buildScene;
			reload = false;
			foreach (var b in scene.SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.started).ToList()) b.Call("OnDestroy");
			scene.Clear();
			calls.Clear();
			build();
		}

		public static GameObject Prefab(GameObject obj)
		{
			scene.Remove(obj);
			return obj;
		}

		public static void Step(float seconds)
		{
			if (reload) Load(build);
			Time.deltaTime = seconds;
			clock += seconds;
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
				foreach (var b in fresh) { b.started = true; b.Call("Start"); }
			foreach (var b in Behaviours().Where(b => b.started).ToList()) b.Call("Update");
			foreach (var c in calls.Where(c => c.due <= clock).OrderBy(c => c.due).ToList())
			{
				c.target.Call(c.method);
				if (c.repeat > 0) c.due += c.repeat;
				else calls.Remove(c);
			}
			scene.RemoveAll(o => o.destroyed);
			calls.RemoveAll(c => !scene.Contains(c.target.gameObject));
		}

		static IEnumerable<MonoBehaviour> Behaviours() => scene.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>());
	}

	public class Camera : Component
	{
		/// <summary>
		/// Returns the first object in the scene that has a Camera, with no MainCamera tag or
		/// enabled check as in Unity.
		/// </summary>
		public static Camera main => Engine.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class CanvasGroup : Component
	{
		public bool blocksRaycasts = true;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public float time;
		/// <summary>
		/// No sound plays: each call only writes a line to the console.
		/// </summary>
		public void Play() => Console.WriteLine($"{gameObject.name}: plays from {time} s");
		public void Stop() => Console.WriteLine($"{gameObject.name}: stops");
		public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name}: plays {clip.name} once");
	}

	public class Animator : Component
	{
		public void SetTrigger(string name) => Console.WriteLine($"{gameObject.name}: animation {name}");
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine($"log: {message}");
	}

	public static class Application
	{
		public static string productName { get; set; } = "";
		public static void OpenURL(string url) => Console.WriteLine($"open URL: {url}");
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the process, whereas Unity saves them between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? (int)v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? (string)v : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
	}

	public static class RemoteSettings
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		public static event Action Updated;

		public static void Send(string key, string value)
		{
			values[key] = value;
			Updated?.Invoke();
		}

		public static bool GetBool(string key, bool defaultValue) =>
			values.TryGetValue(key, out var v) && bool.TryParse(v, out var b) ? b : defaultValue;
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
	}
}
