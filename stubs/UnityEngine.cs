// Stand-in for the Unity engine (UnityEngine): only the members this project calls, plus the engine's
// own loop (Engine) that a host calls to load a scene and run frames. Rendering, physics and sound
// output are the engine's and are not rebuilt.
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
		internal bool m_Destroyed;
		
		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.m_Destroyed;
		}
		
		/// <summary>
		/// As in the engine, the object is gone only at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.s_Destroying.Add(obj);
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject;
		
		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
		
		public void SendMessage(string methodName, object value)
		{
			// A message that no component receives is dropped silently here; with Unity's default
			// options it logs an error.
			foreach (Component component in gameObject.m_Components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, Engine.k_Methods);
				if (method != null)
				{
					method.Invoke(component, new object[] { value });
				}
			}
		}
	}
	
	public class Behaviour : Component
	{
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine)
		{
			// A coroutine here has no owner and keeps running after its object is destroyed or
			// deactivated; Unity stops it then.
			Engine.Step(new Engine.Routine { body = routine });
		}
		
		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}
	
	public class Transform : Component
	{
		internal readonly List<Transform> m_Children = new List<Transform>();
		Transform m_Parent;
		public Quaternion rotation = Quaternion.identity;
		
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent != null)
				{
					m_Parent.m_Children.Remove(this);
				}
				m_Parent = value;
				if (value != null)
				{
					value.m_Children.Add(this);
				}
			}
		}
	}
	
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform = new Transform();
		internal readonly List<Component> m_Components = new List<Component>();
		bool m_Active = true;
		
		public GameObject(string name)
		{
			this.name = name;
			transform.gameObject = this;
			Engine.s_Objects.Add(this);
		}
		
		public bool activeInHierarchy
		{
			get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		
		public void SetActive(bool value)
		{
			// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
			// scripts.
			m_Active = value;
		}
		
		public T AddComponent<T>() where T : Component, new()
		{
			// Awake waits for the next Frame here; Unity calls it inside AddComponent when the
			// object is active.
			T component = new T();
			component.gameObject = this;
			m_Components.Add(component);
			Engine.s_Components.Add(component);
			return component;
		}
		
		public T GetComponent<T>() where T : Component
		{
			return m_Components.OfType<T>().FirstOrDefault();
		}
		
		/// <summary>
		/// Components of this object and its children that are active in the hierarchy.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (activeInHierarchy)
			{
				Collect(found);
			}
			return found.ToArray();
		}
		
		void Collect<T>(List<T> found)
		{
			found.AddRange(m_Components.OfType<T>());
			foreach (Transform child in transform.m_Children.Where(c => c.gameObject.m_Active))
			{
				child.gameObject.Collect(found);
			}
		}
		
		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here; Unity throws.
			return Engine.s_Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}
	
	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
		public float x, y, z, w;
		
		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}
	
	public class Texture : Object
	{
	}
	
	public class AudioClip : Object
	{
		public float length;
	}
	
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		
		public void Play()
		{
			isPlaying = true;
		}
		
		public void Stop()
		{
			isPlaying = false;
		}
	}
	
	public static class AudioListener
	{
		public static float volume = 1;
	}
	
	public class HideInInspector : Attribute
	{
	}
	
	public class WaitForSeconds
	{
		internal readonly float m_Seconds;
		
		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
	
	public static class Time
	{
		public static float time;
		/// <summary>
		/// Fixed at 0.02 here; in Unity it is each frame's measured duration.
		/// </summary>
		public static readonly float deltaTime = 0.02f;
		public static int frameCount;
	}
	
	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}
	
	public enum KeyCode
	{
		None,
		K
	}
	
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.s_KeyDown == key;
		}
	}
	
	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
	
	/// <summary>
	/// A Texture named as asked when that image is in the program's Resources folder, else null.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Texture));
		}
		
		public static Object Load(string path, Type type)
		{
			// The type argument is ignored and any found image comes back as a Texture; Unity
			// loads an asset of the asked type.
			if (!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")))
			{
				return null;
			}
			return new Texture { name = path };
		}
	}
	
	public static class Application
	{
		/// <summary>
		/// The scene is built anew through the host's builder at the start of the next frame.
		/// </summary>
		public static void LoadLevel(int index)
		{
			Engine.s_Loading = true;
		}
		
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
		
		public static void Quit()
		{
			Engine.quitting = true;
		}
	}
	
	/// <summary>
	/// Saved in a small key=value file beside the program, so values outlive it; read once.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly string s_Path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> s_Prefs;
		
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (s_Prefs == null)
				{
					s_Prefs = !File.Exists(s_Path) ? new Dictionary<string, string>()
						: File.ReadAllLines(s_Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]);
				}
				return s_Prefs;
			}
		}
		
		public static int GetInt(string key, int defaultValue)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}
		
		public static void SetInt(string key, int value)
		{
			Prefs[key] = value.ToString();
			File.WriteAllLines(s_Path, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
	
	/// <summary>
	/// The engine's own loop, called by the host: load a scene from a builder, run frames (Awake,
	/// then Start before the first Update, Update, coroutines, then the objects destroyed this frame
	/// go), press a key for one frame.
	/// </summary>
	public static class Engine
	{
		internal const BindingFlags k_Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<Object> s_Destroying = new List<Object>();
		static readonly List<Routine> s_Routines = new List<Routine>();
		static readonly HashSet<Component> s_Awoken = new HashSet<Component>();
		static readonly HashSet<Component> s_Started = new HashSet<Component>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
		static Action s_Builder;
		internal static bool s_Loading;
		internal static KeyCode s_KeyDown;
		public static bool quitting;
		
		internal class Routine
		{
			public IEnumerator body;
			public float until;
			public int frame;
		}
		
		public static void Load(Action builder)
		{
			s_Builder = builder;
			s_Loading = true;
			quitting = false;
		}
		
		public static void PressKey(KeyCode key)
		{
			s_KeyDown = key;
		}
		
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
			{
				Frame();
			}
		}
		
		public static void Frame()
		{
			if (s_Loading)
			{
				s_Loading = false;
				s_Objects.Clear();
				s_Components.Clear();
				s_Destroying.Clear();
				s_Routines.Clear();
				s_Awoken.Clear();
				s_Started.Clear();
				s_Builder();
			}
			Send("Awake", s_Awoken);
			Send("Start", s_Started);
			Send("Update", null);
			foreach (Routine routine in s_Routines.ToArray())
			{
				if (Time.frameCount >= routine.frame && Time.time >= routine.until)
				{
					Step(routine);
				}
			}
			foreach (Object obj in s_Destroying.ToArray())
			{
				Remove(obj);
			}
			s_Destroying.Clear();
			s_KeyDown = KeyCode.None;
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
		}
		
		/// <summary>
		/// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its seconds.
		/// </summary>
		internal static void Step(Routine routine)
		{
			s_Routines.Remove(routine);
			if (!routine.body.MoveNext())
			{
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.until = Time.time + (wait == null ? 0 : wait.m_Seconds);
			routine.frame = Time.frameCount + 1;
			s_Routines.Add(routine);
		}
		
		static void Send(string message, HashSet<Component> once)
		{
			foreach (Component component in s_Components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				// Disabled behaviours are skipped for Awake too, while Unity calls Awake on a
				// disabled script of an active object. Only Awake, Start and Update are sent here;
				// Unity also sends others, such as LateUpdate.
				if (behaviour == null || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy
					|| s_Destroying.Contains(behaviour) || (once != null && !once.Add(behaviour)))
				{
					continue;
				}
				(Type, string) key = (behaviour.GetType(), message);
				MethodInfo method;
				if (!s_Messages.TryGetValue(key, out method))
				{
					method = s_Messages[key] = behaviour.GetType().GetMethod(message, k_Methods, null, Type.EmptyTypes, null);
				}
				if (method != null)
				{
					method.Invoke(behaviour, null);
				}
			}
		}
		
		static void Remove(Object obj)
		{
			obj.m_Destroyed = true;
			Component component = obj as Component;
			if (component != null)
			{
				component.gameObject.m_Components.Remove(component);
				s_Components.Remove(component);
				return;
			}
			GameObject gameObject = (GameObject)obj;
			foreach (Component each in gameObject.m_Components)
			{
				each.m_Destroyed = true;
				s_Components.Remove(each);
			}
			foreach (Transform child in gameObject.transform.m_Children.ToArray())
			{
				Remove(child.gameObject);
			}
			gameObject.transform.parent = null;
			s_Objects.Remove(gameObject);
		}
	}
}
