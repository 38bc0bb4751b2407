// The console host: does the Unity player's part. It builds a scene, runs its frames with the input
// typed on standard input, one command a line, and prints what the player would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Host
{
	bool started;
	readonly Dictionary<string, string> shownLabels = new Dictionary<string, string>();

	public static int Main(string[] args)
	{
		if (args.Length != 1 || !Scenes.Build(args[0]))
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- demo|game");
			return 2;
		}
		Host host = new Host();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			host.Apply(line);
		host.End();
		return 0;
	}

	/// <summary>One command line. The scene starts (its first frame runs) with the first line that is not `set`.</summary>
	public void Apply(string line)
	{
		string[] words = line.Trim().Split(' ');
		try
		{
			if (words[0] != "set" && !started)
			{
				Frame();
				if (words[0] == "frame" || words[0] == "")
					return;
			}
			switch (words[0])
			{
				case "set":
					Set(words[1], words[2], words[3], Rest(line, 4));
					return;
				case "call":
					Find(words[1]).SendMessage(words[2]);
					break;
				case "click":
					GUI.clickedCaption = Rest(line, 1);
					break;
				case "type":
					GUI.typedX = float.Parse(words[1], CultureInfo.InvariantCulture);
					GUI.typedY = float.Parse(words[2], CultureInfo.InvariantCulture);
					GUI.typedText = Rest(line, 3);
					break;
				case "key":
					Input.pressedKey = Enum.Parse<KeyCode>(words[1]);
					break;
				case "show":
					foreach (KeyValuePair<string, string> control in Controls())
						Console.WriteLine(control.Key + ": " + control.Value);
					return;
				case "frame":
				case "":
					break;
				default:
					throw new ArgumentException("no such command");
			}
			Frame();
		}
		catch (Exception exception)
		{
			Console.WriteLine("can't apply \"" + line + "\": " + exception.Message);
		}
	}

	/// <summary>Ends the scene: OnDestroy of every script.</summary>
	public void End()
	{
		if (!started)
			Frame();
		Player.End();
	}

	void Frame()
	{
		started = true;
		Player.Frame();
		foreach (KeyValuePair<string, string> label in Controls().Where(control => control.Key.StartsWith("label") || control.Key.StartsWith("UILabel")))
			if (!shownLabels.TryGetValue(label.Key, out string shown) || shown != label.Value)
			{
				shownLabels[label.Key] = label.Value;
				Console.WriteLine(label.Key + ": " + label.Value);
			}
	}

	/// <summary>The GUI controls of the last frame, then every UILabel, keyed "kind (rect)" and "UILabel object".</summary>
	static IEnumerable<KeyValuePair<string, string>> Controls()
	{
		foreach (GUI.Control control in GUI.controls)
			yield return new KeyValuePair<string, string>(control.kind + " " + control.rect, control.text);
		foreach (UILabel label in Player.objects.Select(gameObject => gameObject.GetComponent<UILabel>()).Where(label => label != null))
			yield return new KeyValuePair<string, string>("UILabel " + label.name, label.text);
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name) ?? throw new ArgumentException("no object " + name);
	}

	/// <summary>Sets a public field, as the inspector does.</summary>
	static void Set(string objectName, string componentName, string fieldName, string value)
	{
		Component component = Find(objectName).components.FirstOrDefault(candidate => candidate.GetType().Name == componentName)
			?? throw new ArgumentException("no component " + componentName);
		FieldInfo field = component.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance)
			?? throw new ArgumentException("no field " + fieldName);
		field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value)
			: Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
	}

	/// <summary>The line after its first `words` words.</summary>
	static string Rest(string line, int words)
	{
		string[] parts = line.Trim().Split(' ', words + 1);
		return parts.Length > words ? parts[words] : string.Empty;
	}
}
