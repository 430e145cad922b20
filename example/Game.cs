// Does Unity's part: builds the scene that the scripts expect (see ../shared/jobs.md), runs frames of
// 1/30 s, and hands the player's taps and button presses, read from standard input, to the scripts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	/// <summary>
	/// Seconds in one simulated frame; each accepted command ends with one step of this length.
	/// </summary>
	public const float Frame = 1f / 30;
	/// <summary>
	/// BuildScene sets this, so after every load or reload it holds the newest scene's script.
	/// </summary>
	public static Visoscriptas Script;

	/// <summary>
	/// Prints the screen, then answers each input line until end of input, giving the help text for
	/// a line that is not a command.
	/// </summary>
	public static void Main()
	{
		Application.productName = "Program";
		Start();
		Console.WriteLine(Screen());
		for (string line; (line = Console.ReadLine()) != null;)
			Console.WriteLine(Command(line) ? Screen() : "commands: tap C (0 to 3), wait S, restart, update, exit, remote KEY VALUE");
	}

	/// <summary>
	/// Load clears the scene and runs BuildScene; the step that follows runs each new script's
	/// Start before the first command.
	/// </summary>
	public static void Start()
	{
		Engine.Load(BuildScene);
		Engine.Step(Frame);
	}

	/// <summary>
	/// A line that is not a command returns false without stepping. wait S steps round(S / Frame)
	/// frames in all: wait 0.9 gives 26 steps in the loop plus the step below, 27 in all, and wait
	/// 0 still gives one.
	/// </summary>
	public static bool Command(string line)
	{
		// Button commands act only while their button's object is active, yet they still count as
		// accepted and step a frame.
		var s = Script;
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "tap" && int.TryParse(words[1], out int column) && column >= 0 && column < 4)
			Tap(column);
		else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
			for (int i = (int)Math.Round(seconds / Frame); i > 1; i--) Engine.Step(Frame);
		else if (words.Length == 3 && words[0] == "remote")
			RemoteSettings.Send(words[1], words[2]);
		else if (line == "restart") { if (s.Deadcanvas.activeSelf) s.RestartTheGame(); }
		else if (line == "update") { if (s.MessageBoard.activeSelf) s.MessageButtonAction(); }
		else if (line == "exit") { if (s.MessageBoard.activeSelf && s.IsejimoMyg.activeSelf) s.MessageCanvasExit(); }
		else return false;
		Engine.Step(Frame);
		return true;
	}

	// Tiles within the screen, 5 units above and below the camera, top row first.
	public static Paspaudimas[] Tiles() => Engine.Objects.Select(o => o.GetComponent<Paspaudimas>())
		.Where(p => p != null && Math.Abs(p.transform.position.y - Camera.main.transform.position.y) <= 5)
		.OrderByDescending(p => p.transform.position.y).ToArray();

	/// <summary>
	/// Index of the tile's x among the four column positions, compared exactly; any other x gives
	/// -1.
	/// </summary>
	public static int Column(Paspaudimas tile) => Array.IndexOf(Script.ikspozicijos, tile.GetComponent<RectTransform>().anchoredPosition.x);

	static void Tap(int column)
	{
		// Tiles lists the top row first, so this is the lowest on-screen tile in the column; the
		// tap is dropped while the canvas or the tile refuses input.
		var tile = Tiles().LastOrDefault(p => Column(p) == column);
		if (tile != null && Script.maincanvas.GetComponent<CanvasGroup>().blocksRaycasts
			&& tile.GetComponent<Image>().raycastTarget && tile.GetComponent<Button>().interactable)
			tile.disablebutton();
	}

	public static string Screen()
	{
		var s = Script;
		// One character per column: '#' for a tile that is still interactable, 'x' once it is not,
		// '.' elsewhere.
		var rows = Tiles().Select(p => string.Concat(Enumerable.Range(0, 4).Select(c =>
			c != Column(p) ? '.' : p.GetComponent<Button>().interactable ? '#' : 'x')));
		var screen = string.Join("\n", rows) + "\nscore: " + s.Taskai.text;
		if (s.Deadcanvas.activeSelf) screen += $"\ndead: score {s.score.text}, best {s.highscore.text}";
		if (s.MessageBoard.activeSelf) screen += "\nmessage board: update" + (s.IsejimoMyg.activeSelf ? ", exit" : "");
		return screen;
	}

	static void BuildScene()
	{
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(Visoscriptas), typeof(AudioSource));
		camera.transform.localPosition = new Vector3(0, 0, -10);
		var s = Script = camera.GetComponent<Visoscriptas>();
		s.maincanvas = new GameObject("maincanvas", typeof(CanvasGroup));
		// Children's positions scale with this, so one 127.1-unit row becomes 2.45 world units.
		float scale = 2.45f / 127.1f;
		s.maincanvas.transform.localScale = new Vector3(scale, scale, scale);
		s.ikspozicijos = new[] { -180f, -60f, 60f, 180f };
		var key = new GameObject("Key", typeof(RectTransform), typeof(Image), typeof(Button), typeof(Animator), typeof(Paspaudimas));
		// The template points at itself; Instantiate remaps that reference so each copy points at
		// its own object, and Prefab drops the template from the scene so it never runs Start or
		// Update.
		key.GetComponent<Paspaudimas>().mirtiestaskas = key;
		s.Key = Engine.Prefab(key);
		var start = UnityEngine.Object.Instantiate(key);
		start.GetComponent<Paspaudimas>().number = 1;
		start.GetComponent<RectTransform>().anchoredPosition = new Vector2(s.ikspozicijos[0], -192.96f);
		start.transform.SetParent(s.maincanvas.transform, false);
		s.starttextonbbutton = Child("start text", start);
		s.uicanvas = new GameObject("uicanvas");
		s.Taskai = Child("Taskai", s.uicanvas).AddComponent<Text>();
		s.Deadcanvas = new GameObject("Deadcanvas");
		s.score = Child("score", s.Deadcanvas).AddComponent<Text>();
		s.highscore = Child("highscore", s.Deadcanvas).AddComponent<Text>();
		s.MessageBoard = new GameObject("MessageBoard");
		s.IsejimoMyg = Child("IsejimoMyg", s.MessageBoard);
		s.MainMusicPlayer = new GameObject("MainMusicPlayer", typeof(AudioSource));
		s.deathsound = new AudioClip { name = "deathsound" };
	}

	static GameObject Child(string name, GameObject parent)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
