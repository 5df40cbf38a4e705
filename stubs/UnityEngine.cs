// Stand-in for the Unity engine: only the parts of UnityEngine that the game's scripts call, and
// Engine, this stand-in's own (not Unity's) way for a host program to run frames and unload the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object is false and equals null.
		public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Components are copied field by field with MemberwiseClone, so reference fields stay
			// shared with the original, whereas Unity deep-copies serialized fields. An original
			// that is not a GameObject throws InvalidCastException here, whereas Unity also clones
			// components.
			foreach(Component component in source.components)
				if(!(component is Transform))
					copy.Add((Component)component.MemberwiseClone());
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Takes effect at once, whereas Unity destroys the object only after the current
			// frame's updates.
			obj.destroyed = true;
			if(obj is GameObject gameObject)
				foreach(Component component in gameObject.components)
					component.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Camera : Component
	{
		// The active camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach(GameObject obj in Engine.objects)
					if(obj && obj.activeSelf && obj.tag == "MainCamera")
						return obj.GetComponent<Camera>();
				return null;
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component component in components)
				if(component is T)
					return (T)component;
			return null;
		}

		// Calls the named method, private ones too, on each of this object's scripts.
		public void SendMessage(string methodName, object value)
		{
			// A script without the method is skipped silently, whereas Unity by default logs an
			// error when no script receives the message.
			foreach(Component component in components.ToArray())
				if(component is MonoBehaviour behaviour)
					behaviour.Call(methodName, value);
		}

		internal void Add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if(component is MonoBehaviour behaviour)
			{
				behaviour.started = false;
				behaviour.Call("Awake");
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal object Call(string methodName, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, args);
		}

		public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(this, routine, null); }

		public void StartCoroutine(string methodName, params object[] args) { Engine.StartRoutine(this, (IEnumerator)Call(methodName, args), methodName); }

		// As in Unity, this stops only the routines started by name.
		public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.StartRoutine(this, Repeat(methodName, time, repeatRate), "Invoke " + methodName);
		}

		public void CancelInvoke(string methodName) { Engine.StopRoutines(this, "Invoke " + methodName); }

		IEnumerator Repeat(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while(true)
			{
				Call(methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class HideInInspector : Attribute
	{
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
	}

	public enum KeyCode { B, UpArrow, RightArrow }

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public static class Application
	{
		// The device the game runs on; a host program may set it.
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		internal static KeyCode[] keysDown = new KeyCode[0];
		public static bool GetKeyDown(KeyCode key) { return Array.IndexOf(keysDown, key) >= 0; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class AudioClip : Object
	{
	}

	public static class AudioSource
	{
		/// <summary>
		/// Plays nothing and only prints the clip's name, whereas Unity creates a temporary audio
		/// source.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("Sound: " + clip.name); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept only in memory for the process, whereas Unity saves PlayerPrefs to disk across
		/// runs.
		/// </summary>
		static Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public double resumeAt;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static double clock;

		// One frame: Start where it has not run yet, then Update, on the scripts of active objects;
		// then the routines that are due.
		public static void RunFrame(float seconds, params KeyCode[] keys)
		{
			clock += seconds;
			Time.deltaTime = seconds;
			Input.keysDown = keys;
			objects.RemoveAll(obj => obj.destroyed);
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach(GameObject obj in objects)
				if(obj.activeSelf)
					foreach(Component component in obj.components)
						if(component is MonoBehaviour behaviour)
							behaviours.Add(behaviour);
			foreach(MonoBehaviour behaviour in behaviours)
				if(behaviour && !behaviour.started)
				{
					behaviour.started = true;
					if(behaviour.Call("Start") is IEnumerator routine)
						behaviour.StartCoroutine(routine);
				}
			foreach(MonoBehaviour behaviour in behaviours)
				if(behaviour)
					behaviour.Call("Update");
			foreach(Routine routine in routines.ToArray())
				if(!routine.owner)
					routines.Remove(routine);
				else if(routines.Contains(routine) && clock >= routine.resumeAt)
					Step(routine);
		}

		// Destroys every object, as loading a new scene does.
		public static void UnloadScene()
		{
			foreach(GameObject obj in objects)
				Object.Destroy(obj);
			objects.Clear();
			routines.Clear();
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			Routine routine = new Routine { owner = owner, body = body, name = name };
			routines.Add(routine);
			Step(routine);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(routine => ReferenceEquals(routine.owner, owner) && routine.name == name);
		}

		static void Step(Routine routine)
		{
			if(!routine.body.MoveNext())
				routines.Remove(routine);
			else if(routine.body.Current is WaitForSeconds wait)
				routine.resumeAt = clock + wait.seconds;
			else
				routine.resumeAt = clock;
		}
	}
}
