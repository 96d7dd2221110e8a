// Stand-in for the Unity engine: the members the game calls, and the frame loop that the console host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static GameObject Instantiate(GameObject original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, copies);
			foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component).ToList())
			{
				CopyFields(pair.Key, pair.Value, copies);
			}
			foreach (Object o in copies.Values.ToList())
			{
				// Awake runs on every copied behaviour, inactive ones included; Unity calls Awake
				// only once the object is active in the hierarchy.
				Engine.Awake(o as MonoBehaviour);
			}
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
		{
			// The copy keeps the original's name, unlike Unity, which appends "(Clone)" to the
			// copied root.
			GameObject copy = new GameObject(original.name);
			copy.SetActive(original.activeSelf);
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component c in original.components)
			{
				copies[c] = copy.Attach(c.GetType());
			}
			foreach (Transform child in original.transform.children)
			{
				CopyTree(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
		{
			// Public and [SerializeField] fields are what a prefab saves.
			for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
					{
						field.SetValue(to, Remap(field.GetValue(from), copies));
					}
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> copies)
		{
			// References into the copied tree point at the copies; outside ones stay.
			if (value is Object original && copies.TryGetValue(original, out Object copy))
			{
				return copy;
			}
			if (value is IList list && !(value is Array))
			{
				// A copy gets lists of its own, never the prefab's.
				IList fresh = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					fresh.Add(Remap(item, copies));
				}
				return fresh;
			}
			return value;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			// Only the flag changes here: no OnEnable or OnDisable is sent, as Unity would send.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Attach(typeof(T));
			// Awake runs at once even on an inactive object, unlike Unity, which waits until the
			// object is active in the hierarchy.
			Engine.Awake(component as MonoBehaviour);
			return component;
		}

		internal Component Attach(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.behaviours.Add(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			// Inactive children are included here, unlike Unity, whose GetComponentsInChildren
			// skips them by default.
			return GetComponents<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default;
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToList())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A message that no component takes is dropped silently here, unlike Unity's
				// default, which logs an error when there is no receiver.
				method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			// The routine is not tied to this behaviour: it keeps running when the object goes
			// inactive, unlike Unity, which stops the object's coroutines then.
			Engine.StartCoroutine(routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * MathF.PI / 360f;
			float s = MathF.Sin(half) / MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + w t + u x t, with u the vector part and t = 2 u x v.
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color green => new Color(0f, 1f, 0f);
		public static Color red => new Color(1f, 0f, 0f);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// An axis never set reads 0 here, unlike Unity, which throws for an axis not defined in
		/// its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

		// The host moves an axis, such as the mouse wheel, for the next frame.
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Resources
	{
		// Assets are the files under Resources/ beside the program; every one here is an image.
		private static string Folder(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path);

		public static Object Load(string path)
		{
			string folder = Path.GetDirectoryName(Folder(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new Texture { name = Path.GetFileNameWithoutExtension(file) };
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = Folder(path);
			if (!Directory.Exists(folder))
			{
				return new Object[0];
			}
			// The type argument is ignored and every file becomes a Texture, unlike Unity, which
			// returns only assets of that type.
			return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f => new Texture { name = Path.GetFileNameWithoutExtension(f) }).ToArray<Object>();
		}
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material instance;

		// Each renderer has a material of its own.
		public Material material => instance ?? (instance = new Material());
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ScriptableObject : Object
	{
	}

	public class Gradient
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenuAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Application
	{
		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in Engine.behaviours.Where(Engine.IsLive).ToList())
			{
				Engine.Send(behaviour, "OnApplicationQuit");
			}
			Engine.quit = true;
		}
	}

	/// <summary>
	/// The engine's frame loop: Start once, then Update each frame, then the coroutines that are due.
	/// </summary>
	public static class Engine
	{
		// Game time of one frame at time scale 1.
		public const float frameStep = 0.02f;

		public static bool quit { get; internal set; }

		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static int frameCount;

		private class Routine
		{
			public IEnumerator body;
			public float resumeAt;
			public int frame;
		}

		public static void Reset()
		{
			behaviours.Clear();
			started.Clear();
			routines.Clear();
			Input.axes.Clear();
			quit = false;
			frameCount = 0;
			Time.time = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Networking.NetworkServer.Reset();
		}

		public static void Frame()
		{
			frameCount++;
			Time.time += frameStep * Time.timeScale;

			// What is created during this frame starts in the next.
			List<MonoBehaviour> frame = behaviours.ToList();
			foreach (MonoBehaviour behaviour in frame)
			{
				if (IsLive(behaviour) && started.Add(behaviour))
				{
					Send(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in frame)
			{
				if (IsLive(behaviour) && started.Contains(behaviour))
				{
					Send(behaviour, "Update");
				}
			}
			foreach (Routine routine in routines.ToList())
			{
				if (routine.frame < frameCount && Time.time >= routine.resumeAt && !Step(routine))
				{
					routines.Remove(routine);
				}
			}
			Input.axes.Clear();
		}

		internal static bool IsLive(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (behaviour != null)
			{
				Send(behaviour, "Awake");
			}
		}

		internal static void StartCoroutine(IEnumerator body)
		{
			Routine routine = new Routine { body = body };
			if (Step(routine))
			{
				routines.Add(routine);
			}
		}

		// Runs a coroutine to its next yield; false once it has ended.
		private static bool Step(Routine routine)
		{
			if (!routine.body.MoveNext())
			{
				return false;
			}
			// WaitForSeconds counts game time; any other yield waits one frame.
			routine.resumeAt = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0f);
			routine.frame = frameCount;
			return true;
		}

		internal static void Send(MonoBehaviour behaviour, string message)
		{
			(Type, string) key = (behaviour.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				method = methods[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			}
			method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
