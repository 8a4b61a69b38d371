// The host's part, as the Unity engine's player would do it: builds level 0 from the game's scripts,
// drives frames from typed input and prints what a player would see and hear. Art is a blank
// placeholder and clips are named placeholders.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Only the exact arguments "--pads N" plug N pads; anything else starts with none, and a
		// non-numeric N makes int.Parse throw before the level is built.
		Start(args.Length == 2 && args[0] == "--pads" ? int.Parse(args[1]) : 0);
		string line;
		// Quit is checked before each read, so once a frame calls Application.Quit no further line
		// is read.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Run(line);
	}

	/// <summary>Plugs the pads and builds level 0.</summary>
	public static void Start(int pads)
	{
		// InputManager counts these names and adds one pad device per name after its two keyboard
		// devices, so only the count matters; a negative count makes Enumerable.Range throw.
		Input.joystickNames = Enumerable.Range(1, pads).Select(pad => "pad " + pad).ToArray();
		// Registered before Engine.Start, which builds the level by calling this entry;
		// Application.LoadLevel(0) later rebuilds through it too.
		Engine.levels[0] = BuildLevel;
		Engine.Start(0);
	}

	/// <summary>"frames [name, name=value, ...]" holds those keys and axes for that many frames; "show" prints the last frame.</summary>
	public static void Run(string line)
	{
		line = line.Split('#')[0].Trim();
		if (line == "show") {
			Show();
			return;
		}
		if (line == "")
			return;
		string[] words = line.Split(' ', 2);
		// Cleared before parsing: keys and axes last only for this line's frames, and even a line
		// that can't be read releases what was held.
		Input.held.Clear();
		Input.axes.Clear();
		// For "3 d, joystick 1 axis 0=-0.5" this runs 3 frames holding key d with that axis at
		// -0.5; a bare "10" runs frames with nothing held, and a negative count runs none.
		if (!int.TryParse(words[0], out int frames) || !(words.Length == 1 || words[1].Split(',').All(Hold))) {
			Console.Error.WriteLine("can't read: " + line);
			return;
		}
		for (int i = 0; i < frames && !Engine.quit; i++)
			Engine.Frame();
	}

	static bool Hold(string name)
	{
		// A name with '=' sets an axis, read in the invariant culture so "-0.5" parses the same
		// under any locale.
		string[] parts = name.Split('=');
		if (parts.Length == 1)
			Input.held.Add(parts[0].Trim());
		else if (float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
			Input.axes[parts[0].Trim()] = value;
		else
			return false;
		return true;
	}

	static void Show()
	{
		Console.WriteLine("frame " + Time.frameCount);
		foreach (var (text, position, fontStyle) in GUI.labels)
			Console.WriteLine($"label \"{text.Replace("\n", "\\n")}\" at ({position.x}, {position.y})" + (fontStyle == FontStyle.Bold ? " bold" : ""));
		// Only objects whose Renderer is enabled and active in the hierarchy are listed; the rain
		// has no Renderer and never is.
		foreach (var o in Engine.scene.Where(o => o.GetComponent<Renderer>()?.isVisible == true)) {
			var sheet = o.GetComponent<AnimateTiledTexture>();
			Console.WriteLine($"shows {o.name} at {o.transform.position} scale {o.transform.localScale.x:0.###}" + (sheet ? " frame " + sheet.index : ""));
		}
	}

	static void BuildLevel()
	{
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();

		var title = new GameObject("title");
		title.AddComponent<Renderer>();
		var sun = new GameObject("sun");
		sun.AddComponent<Renderer>();
		var titleSun = sun.AddComponent<TitleSun>();
		titleSun.title = title;
		titleSun.droplets = new GameObject("rain").AddComponent<ParticleSystem>();

		var coin = new GameObject("coin");
		coin.AddComponent<Renderer>();
		var coinScript = coin.AddComponent<Coin>();
		coinScript.camerap = camera;
		coinScript.pickup = new AudioClip("pickup");
		coinScript.style = new GUIStyle();
		coinScript.credits_style = new GUIStyle();
		coinScript.credits_style2 = new GUIStyle();

		var splash = new GameObject("splash");
		var coinget = new GameObject("coinget");
		// The players stand at x -0.75, -0.25, 0.25 and 0.75; input names devices 2 to 5, the pads
		// in InputManager's list, and alt_input alternates keyboard devices 0 and 1.
		for (int i = 0; i < 4; i++) {
			var player = new GameObject("P" + (i + 1));
			player.transform.position = new Vector3(-0.75f + 0.5f * i, -1, 0);
			player.AddComponent<Rigidbody>();
			player.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 1);
			player.AddComponent<AudioSource>();
			var sprite = new GameObject(player.name + " sprite");
			sprite.AddComponent<Renderer>();
			var sheet = sprite.AddComponent<AnimateTiledTexture>();
			sheet.columns = 8;
			sheet.rows = 4;
			// The sprite is parented first and the parachute second, so they are children 0 and 1,
			// the indices the tests read.
			sprite.transform.parent = player.transform;
			var parachute = new GameObject(player.name + " parachute");
			parachute.AddComponent<Renderer>();
			parachute.transform.parent = player.transform;
			parachute.SetActive(false);

			var script = player.AddComponent<Player>();
			script.sprite = sprite;
			script.coin = coin;
			script.splash = splash;
			script.coinget = coinget;
			script.splashaudio = new AudioClip("splash");
			script.spawnaudio = new AudioClip("spawn");
			script.jumpsounds = new[] { new AudioClip("jump") };
			script.angrysounds = new[] { new AudioClip("angry1"), new AudioClip("angry2") };
			script.style = new GUIStyle();
			script.style2 = new GUIStyle();
			script.name = player.name;
			script.GUIposX = 40 + 200 * i;
			script.GUIposY = 60;
			script.input = 2 + i;
			script.alt_input = i % 2;
		}

		// Kinematic bodies get no gravity and are never pushed when boxes overlap, so only the
		// players move.
		foreach (float x in new[] { -0.6f, 0, 0.6f }) {
			var platform = new GameObject("platform");
			platform.AddComponent<Renderer>();
			platform.transform.position = new Vector3(x, 0.2f, 0);
			platform.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.05f, 1);
			platform.AddComponent<Rigidbody>().isKinematic = true;
		}
	}
}
