// The start: does the host's part for the scripts in src/ and no more. It builds the scene that
// they look up, then reads commands from standard input, one a line: N runs N frames, `tap` taps
// at the screen centre, `tap X Y` at pixel X,Y. After each command it prints one status line.
using System;
using System.Linq;
using UnityEngine;

var main = Scene.Build();
var camera = Camera.main;
string line;
while ((line = Console.ReadLine()) != null)
{
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	float x = camera.pixelWidth / 2, y = camera.pixelHeight / 2;
	if (words.Length == 1 && int.TryParse(words[0], out var frames))
		for (var i = 0; i < frames; i++) Engine.Frame();
	else if (words.FirstOrDefault() == "tap" && (words.Length == 1 || words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y)))
		Scene.Tap(x, y);
	else
		Console.WriteLine("usage: N (runs N frames) | tap (at the screen centre) | tap X Y (at pixel X,Y)");
	Console.WriteLine(Scene.Status(main));
}

/// <summary>The scene that src/ implies, with every public reference set as the inspector would.</summary>
public static class Scene
{
	const float roadLength = 2.88f;

	public static Main Build()
	{
		Engine.NewScene();
		var main = New("Main", null, 0, 0).AddComponent<Main>();
		var camera = New("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
		camera.orthographicSize = 2.56f;
		camera.pixelWidth = 288;
		camera.pixelHeight = 512;
		var background = New("bg", null, 0, 0, 5);
		WithSprite(background).sprite = new Sprite { bounds = new Bounds { size = new Vector3(1, 2) } };
		background.AddComponent<FitScreen>();
		WithBox(New("topcol", null, 0, 2.8f), 3, 0.5f, false);

		var ready = New("getready", null, 0, 0);
		New("Icon_GetReady", ready, 0, 0.7f);
		WithSprite(New("Icon_Type", ready, 0, -0.5f));
		main.readydlg = ready.AddComponent<GetReadyDlg>();

		var flyer = New("bird", null, -0.5f, 0);
		for (var i = 0; i < 3; i++) WithSprite(New("bird" + i, flyer, 0, 0, 0, false));
		flyer.AddComponent<Rigidbody>();
		WithBox(flyer, 0.3f, 0.25f, false);
		main.bird = flyer.AddComponent<bird>();
		main.bird.main = main;

		// Each segment is the ground strip, holding two pipe pairs and their gaps.
		var looper = New("road", null, 0, -2.2f);
		for (var i = 1; i <= 2; i++)
		{
			var segment = New("road0" + i, looper, (i - 1) * roadLength, 0);
			foreach (var n in new[] { "01", "02" })
			{
				WithBox(New("up" + n, segment, 0, 0), 0.5f, 2.4f, true);
				WithBox(New("down" + n, segment, 0, 0), 0.5f, 2.4f, true);
				WithBox(New("cross" + n, segment, 0, 0), 0.1f, 1, true);
			}
			WithBox(segment, roadLength, 0.6f, false);
			segment.AddComponent<road>();
		}
		main.roadlooper = looper.AddComponent<RoadLooper>();
		main.roadlooper.main = main;
		main.scoreboard = WithScore(New("scoreboard", null, 0, 1.8f));

		var panel = New("statics", null, 0, 0).AddComponent<statics>();
		panel.main = main;
		panel.Icon_gameover = New("Icon_gameover", panel.gameObject, 0, 1.5f);
		WithSprite(panel.Icon_dlg = New("Icon_dlg", panel.gameObject, 0, 0.3f));
		WithSprite(panel.btn_play = New("btnPlay", panel.gameObject, -0.6f, -1));
		WithBox(panel.btn_play, 0.9f, 0.5f, false);
		panel.btn_play.layer = 8;
		WithSprite(panel.btn_top = New("btn_top", panel.gameObject, 0.6f, -1));
		(panel.medal = New("medal", panel.gameObject, -0.6f, 0.3f)).AddComponent<medal>();
		panel.localscore = WithScore(New("localscore", panel.gameObject, 0.6f, 0.5f)).gameObject;
		panel.bestscore = WithScore(New("bestscore", panel.gameObject, 0.6f, 0.1f)).gameObject;
		main.staticsdlg = panel;
		return main;
	}

	static GameObject New(string name, GameObject parent, float x, float y, float z = 0, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}
	static SpriteRenderer WithSprite(GameObject g) => g.AddComponent<SpriteRenderer>();
	static void WithBox(GameObject g, float width, float height, bool trigger)
	{
		var box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1);
		box.isTrigger = trigger;
	}
	static score WithScore(GameObject g)
	{
		New("board", g, 0, 0);
		return g.AddComponent<score>();
	}

	/// <summary>A tap at pixel x,y: Fire1 is down for one frame.</summary>
	public static void Tap(float x, float y)
	{
		Engine.Tap(new Vector3(x, y));
		Engine.Frame();
	}

	/// <summary>The nearest gap whose pipes the bird has not yet passed, or null.</summary>
	public static Transform Gap(Main main) => new[] { main.roadlooper.road1, main.roadlooper.road2 }
		.SelectMany(r => r.Cast<Transform>())
		.Where(c => c.name.StartsWith("cross") && c.gameObject.activeSelf && c.position.x + 0.4f > main.bird.transform.position.x)
		.OrderBy(c => c.position.x).FirstOrDefault();

	/// <summary>The number that a score's digit objects show, or - while it is hidden.</summary>
	public static string Shown(score s)
	{
		var number = s.transform.FindChild("board").FindChild("score");
		return !s.gameObject.live || number == null ? "-"
			: string.Concat(number.Cast<Transform>().OrderBy(d => d.localPosition.x).Select(d => d.GetComponent<SpriteRenderer>().sprite.name.Substring(1)));
	}

	/// <summary>The medal that the results panel shows, none, or - while it is hidden.</summary>
	public static string Medal(statics panel)
	{
		var jp = panel.medal.transform.FindChild("jp");
		return !panel.medal.activeSelf ? "-" : jp == null ? "none" : jp.GetComponent<SpriteRenderer>().sprite.name;
	}

	public static string Status(Main main)
	{
		var flyer = main.bird.transform;
		var gap = Gap(main);
		var panel = main.staticsdlg;
		var status = $"frame {Engine.frame} {main.当前状态} bird y={flyer.position.y:0.00} tilt={flyer.eulerAngles.z:0} "
			+ $"score={Shown(main.scoreboard)} best={main.bestscore} gap={(gap == null ? "-" : gap.position.y.ToString("0.00"))}";
		if (panel.gameObject.activeSelf)
			status += $" | panel score={Shown(panel.localscore.GetComponent<score>())} best={Shown(panel.bestscore.GetComponent<score>())} medal={Medal(panel)}";
		return status;
	}
}
