// Stand-in for the Unity engine (UnityEngine), not the engine: only the members that the scripts in
// src/ call, and the few that the console host (example/) and the tests need to run a scene's frames
// and feed it input. No rendering, physics or sound; ../shared/DESIGN.md says how frames run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// A missing object tests false, as `if (GameObject.Find(...))` expects.
		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null);
		}

		public static Object FindObjectOfType(Type type)
		{
			return Player.objects.Where(gameObject => gameObject.activeSelf)
				.SelectMany(gameObject => gameObject.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class AudioSource : Component
	{
		public void Play()
		{
			Debug.Log("AudioSource on " + gameObject.name + " plays");
		}
	}

	public class GameObject : Object
	{
		public readonly List<Component> components = new List<Component>();

		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			Player.objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Player.objects.FirstOrDefault(gameObject => gameObject.activeSelf && gameObject.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this, name = name };
			// Unity's serializer leaves no public string field null: an unset one is "".
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (field.FieldType == typeof(string) && field.GetValue(component) == null)
					field.SetValue(component, string.Empty);
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>Calls the public method of that name on each component that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			Type[] parameters = value == null ? Type.EmptyTypes : new[] { value.GetType() };
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, parameters);
				if (method != null)
				{
					received = true;
					Player.Invoke(component, method, value == null ? null : new[] { value });
				}
			}
			if (!received)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	/// <summary>
	/// Not Unity's: the part of the player that holds the loaded scene and runs its frames, for the
	/// host and the tests.
	/// </summary>
	public static class Player
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>Messages from the Android stand-ins: object, method, argument.</summary>
		internal static readonly Queue<string[]> messages = new Queue<string[]>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();

		public static void Frame()
		{
			string[][] delivered = messages.ToArray();
			messages.Clear();
			foreach (string[] message in delivered)
			{
				GameObject receiver = GameObject.Find(message[0]);
				if (receiver)
					receiver.SendMessage(message[1], message[2]);
				else
					Debug.Log("SendMessage: object " + message[0] + " not found!");
			}
			Run("Awake", awoken);
			Run("Start", started);
			Run("Update", null);
			GUI.controls.Clear();
			Run("OnGUI", null);
			GUI.clickedCaption = null;
			GUI.typedText = null;
			Input.pressedKey = KeyCode.None;
		}

		/// <summary>Ends the scene: every awoken component's OnDestroy, then nothing is left.</summary>
		public static void End()
		{
			foreach (Component component in awoken.ToArray())
				Call(component, "OnDestroy");
			objects.Clear();
			messages.Clear();
			awoken.Clear();
			started.Clear();
			GUI.controls.Clear();
			Application.quitRequested = false;
		}

		static void Run(string methodName, HashSet<Component> once)
		{
			foreach (Component component in objects.Where(gameObject => gameObject.activeSelf).SelectMany(gameObject => gameObject.components).ToArray())
				if (once == null || once.Add(component))
					Call(component, methodName);
		}

		static void Call(Component component, string methodName)
		{
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
			if (method != null)
				Invoke(component, method, null);
		}

		/// <summary>A script's exception is logged and the frame goes on, as in Unity.</summary>
		internal static void Invoke(Component component, MethodInfo method, object[] arguments)
		{
			try
			{
				method.Invoke(component, arguments);
			}
			catch (TargetInvocationException exception)
			{
				Exception cause = exception.InnerException;
				Debug.Log(cause.GetType().Name + ": " + cause.Message + " (" + component.GetType().Name + "." + method.Name + ")");
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Application
	{
		/// <summary>Not Unity's: set by Quit, for the host.</summary>
		public static bool quitRequested;

		/// <summary>UNITY_PERSISTENT_DATA_PATH points it elsewhere (the tests use a temporary folder).</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	/// <summary>Kept in PlayerPrefs.json under persistentDataPath, so they last between runs.</summary>
	public static class PlayerPrefs
	{
		static string FileName
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, string> Read()
		{
			return File.Exists(FileName)
				? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName))
				: new Dictionary<string, string>();
		}

		static void Write(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			File.WriteAllText(FileName, JsonSerializer.Serialize(prefs));
		}

		public static string GetString(string key)
		{
			return Read().TryGetValue(key, out string value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Write(key, value);
		}

		public static int GetInt(string key)
		{
			int.TryParse(GetString(key), out int value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			Write(key, value.ToString());
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return "(" + x + "," + y + "," + width + "," + height + ")";
		}
	}

	public static class GUI
	{
		/// <summary>Not Unity's: a control as the last frame drew it, for the host to print.</summary>
		public class Control
		{
			public string kind;
			public Rect rect;
			public string text;
		}

		public static readonly List<Control> controls = new List<Control>();
		/// <summary>Not Unity's: the host's input for the next frame.</summary>
		public static string clickedCaption;
		public static float typedX, typedY;
		public static string typedText;

		public static bool Button(Rect position, string text)
		{
			controls.Add(new Control { kind = "button", rect = position, text = text });
			return text == clickedCaption;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (typedText != null && typedX >= position.x && typedX < position.x + position.width
				&& typedY >= position.y && typedY < position.y + position.height)
				text = typedText.Length > maxLength ? typedText.Substring(0, maxLength) : typedText;
			controls.Add(new Control { kind = "field", rect = position, text = text });
			return text;
		}

		public static void Label(Rect position, string text)
		{
			controls.Add(new Control { kind = "label", rect = position, text = text });
		}
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public static class Input
	{
		/// <summary>Not Unity's: the key the host presses in the next frame.</summary>
		public static KeyCode pressedKey;

		public static bool GetKeyDown(KeyCode key)
		{
			return key == pressedKey;
		}
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>The upper bound is excluded, as in Unity's int overload.</summary>
		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public class WaitForSeconds
	{
		public WaitForSeconds(float seconds)
		{
		}
	}

	/// <summary>The Java class is the C# stand-in class of the same full name; none is an error.</summary>
	public class AndroidJavaClass
	{
		readonly Type type;

		public AndroidJavaClass(string className)
		{
			type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(className)).FirstOrDefault(found => found != null);
			if (type == null)
				throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
		}
	}
}

namespace com.unity3d.player
{
	/// <summary>The Java side's way back to the scripts: the named object gets the message at the next frame.</summary>
	public static class UnityPlayer
	{
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			UnityEngine.Player.messages.Enqueue(new[] { gameObjectName, methodName, message });
		}
	}
}
