using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own persistentDataPath, the scripts' static state as a new start of the game
/// has it (Unity reloads the scripts' domain), the log captured, and its scene ended afterwards.
/// </summary>
public abstract class SceneTest : IDisposable
{
	readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected Host host;

	/// <summary>The scripts' static fields as the game starts with them.</summary>
	static readonly (FieldInfo field, object value)[] startingStatics = typeof(MainScene).Assembly.GetTypes()
		.Where(type => type.Namespace != "UnityEngine" && !type.Name.Contains('<'))
		.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(field => !field.IsInitOnly && !field.IsLiteral).Select(field => (field, field.GetValue(null))).ToArray();

	protected SceneTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
		foreach ((FieldInfo field, object value) in startingStatics)
			field.SetValue(null, value);
		Console.SetOut(output);
	}

	protected void Start(string scene, params string[] lines)
	{
		Player.End();
		Scenes.Build(scene);
		host = new Host();
		Run(lines);
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines)
			host.Apply(line);
	}

	protected string Log => output.ToString();

	/// <summary>The log so far, which is then cleared.</summary>
	protected string TakeLog()
	{
		string log = Log;
		output.GetStringBuilder().Clear();
		return log;
	}

	protected string DataFile(string name) => Path.Combine(dataPath, name);

	protected static T Script<T>(string objectName) where T : Component => GameObject.Find(objectName).GetComponent<T>();

	protected static string LabelText(string objectName) => Script<UILabel>(objectName).text;

	/// <summary>The text of the GUI control drawn at x,y in the last frame, or null.</summary>
	protected static string Drawn(float x, float y) => GUI.controls.FirstOrDefault(control => control.rect.x == x && control.rect.y == y)?.text;

	public void Dispose()
	{
		Player.End();
		Console.SetOut(console);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
		Directory.Delete(dataPath, true);
	}
}
