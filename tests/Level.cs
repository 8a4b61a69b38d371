using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Level 0 as the example builds it, in a fresh start, driven by input lines as the example reads them.</summary>
class Level
{
	readonly StringWriter output = new StringWriter();

	public Level(int pads = 0, int seed = 0)
	{
		// Statics as a new process has them.
		foreach (var field in typeof(Player).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Concat(typeof(InputManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static)))
			field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
		UnityEngine.Random.seed = seed;
		Screen.showCursor = true;
		Console.SetOut(output);
		Program.Start(pads);
	}

	/// <summary>What the lines made the example print.</summary>
	public string Run(params string[] lines)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string line in lines)
			Program.Run(line);
		return output.ToString().Substring(from);
	}

	public static GameObject Find(string name) => GameObject.Find(name);
	public static Player Player(string name) => Find(name).GetComponent<Player>();
	public static Vector3 Velocity(string name) => Find(name).GetComponent<Rigidbody>().velocity;
	public static string[] Labels => GUI.labels.Select(label => label.text).ToArray();
}
