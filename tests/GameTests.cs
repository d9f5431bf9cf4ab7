// One test a job through the example's scene and player loop, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Scene.Build in the constructor fills this. Tests that seed PlayerPrefs.txt build the scene
	/// again, so the new scene reads the file.
	/// </summary>
	Main main;
	/// <summary>
	/// The stub's Handheld.Vibrate prints "vibrate", so counting those lines in the captured
	/// console gives the number of vibrations so far.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// xUnit makes a new instance for each test, so every test starts with no saved best.
		// Scene.Build also drops the cached prefs, so the file is read again.
		File.Delete("PlayerPrefs.txt");
		Console.SetOut(output);
		main = Scene.Build();
	}

	Main.状态 state => main.当前状态;
	int vibrations => output.ToString().Split('\n').Count(l => l.Trim() == "vibrate");
	GameObject child(Component parent, string name) => parent.transform.FindChild(name).gameObject;
	void Run(int frames, Func<bool> until = null)
	{
		// The condition is checked before each frame, so Run(3000, c) stops at the first frame
		// where c holds, or after 3000 frames.
		for (var i = 0; i < frames && until?.Invoke() != true; i++) Engine.Frame();
	}
	void StartGame()
	{
		// The 100 frames let the title land, since a tap after only 10 frames is ignored. Pixel
		// 144,256 is the centre of the 288 by 512 screen.
		Run(100);
		Scene.Tap(144, 256);
	}
	/// <summary>Taps whenever the bird falls below the nearest gap ahead (y 0 with none) plus offset.</summary>
	void Fly(float offset, Func<bool> until)
	{
		// It taps only while the bird is falling and at least 0.2 below its target, which gives
		// one tap per dip rather than one every frame. Engine.Tap only arms the Frame that follows
		// it.
		for (var i = 0; i < 3000 && !until(); i++)
		{
			var gap = Scene.Gap(main);
			if (main.bird.transform.position.y < (gap == null ? 0 : gap.position.y) + offset - 0.2f && main.bird.rigidbody.velocity.y < 0)
				Engine.Tap(Vector3.zero);
			Engine.Frame();
		}
	}
	/// <summary>
	/// It gives up after 3000 frames, so a state that is never reached leaves the test's next
	/// assertion to fail.
	/// </summary>
	void RunTo(Main.状态 wanted) => Run(3000, () => state == wanted);

	[Fact]
	public void ReadyScreenDropsTheTitleInThenBlinksTheHint()
	{
		// Build clears the PlayerPrefs cache, so the new scene reads the best of 7 from this file.
		File.WriteAllText("PlayerPrefs.txt", "best=7");
		main = Scene.Build();
		Run(1);
		Assert.Equal((7, Main.状态.准备界面), (main.bestscore, state));
		// Exactly one of the three bird frame children is shown.
		Assert.Single(main.bird.transform.Cast<Transform>(), b => b.gameObject.activeSelf);
		Assert.False(main.scoreboard.gameObject.activeSelf || main.staticsdlg.gameObject.activeSelf);
		Run(200);
		Assert.Equal(Main.状态.准备界面2, state);
		var hint = child(main.readydlg, "Icon_Type").GetComponent<SpriteRenderer>();
		var alpha = hint.color.a;
		var y = main.bird.transform.position.y;
		Run(10);
		Assert.NotEqual(alpha, hint.color.a);
		Assert.NotEqual(y, main.bird.transform.position.y);
		Assert.InRange(main.bird.transform.position.y, 0, 0.1f);
		// road01 has leapfrogged road02, with no pipes.
		Assert.True(main.roadlooper.road1.position.x > main.roadlooper.road2.position.x);
		Assert.Null(Scene.Gap(main));
	}

	[Fact]
	public void TapStartsTheGameOnlyOnceTheTitleHasLanded()
	{
		Run(10);
		Scene.Tap(144, 256);
		Assert.Equal(Main.状态.准备界面, state);
		StartGame();
		Assert.Equal(Main.状态.游戏中, state);
		Assert.Equal("0", Scene.Shown(main.scoreboard));
		Assert.False(child(main.readydlg, "Icon_Type").activeSelf);
		Run(60);
		Assert.False(child(main.readydlg, "Icon_GetReady").activeSelf);
	}

	[Fact]
	public void GravityPullsATapLiftsAndTheBirdTilts()
	{
		StartGame();
		Run(10);
		Assert.Equal(-1.5f, main.bird.rigidbody.velocity.y, 3);
		var y = main.bird.transform.position.y;
		Scene.Tap(144, 256);
		Assert.Equal((2.5f, 37.5f), (main.bird.rigidbody.velocity.y, main.bird.transform.eulerAngles.z));
		Assert.True(main.bird.transform.position.y > y);
	}

	[Theory]
	[InlineData(-10, -90)]
	[InlineData(0, -2.25f)]
	[InlineData(10, 45)]
	public void TiltFollowsTheVerticalSpeedBetweenItsEnds(float speed, float tilt)
	{
		// The cases cover both ends where the tilt is held, -90 and 45, and a speed of zero.
		StartGame();
		main.bird.rigidbody.velocity = new Vector3(0, speed);
		Run(1);
		Assert.Equal(tilt, main.bird.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void TheRoadLeapfrogsAndPlacesTwoPipePairs()
	{
		StartGame();
		Fly(0, () => Scene.Gap(main) != null);
		var placed = Scene.Gap(main).parent;
		var other = placed == main.roadlooper.road1 ? main.roadlooper.road2 : main.roadlooper.road1;
		// The placed segment sits one road length, 2.88, ahead of the other.
		Assert.Equal(other.position.x + 2.88f, placed.position.x, 3);
		var floor = placed.FindChild("down01").localPosition.y;
		var gap = placed.FindChild("cross01").GetComponent<BoxCollider>().size.y;
		Assert.InRange(floor, 0, 2);
		// The down pipe is 2.4 high and centred on floor, so its top is floor + 1.2. For example,
		// with floor 1 and a gap of 1.2, cross01 is centred at 2.8 and up01 at 1 + 2.4 + 1.2 =
		// 4.6.
		Assert.Equal(floor + 1.2f + gap / 2, placed.FindChild("cross01").localPosition.y, 3);
		Assert.Equal(floor + 2.4f + gap, placed.FindChild("up01").localPosition.y, 3);
		// The second pair sits half a segment, 1.44, along.
		Assert.Equal(1.44f, placed.FindChild("up02").localPosition.x, 3);
		Assert.Equal(floor, placed.FindChild("down02").localPosition.y);
	}

	[Theory]
	[InlineData(10, 1.1f, 1.3f)]
	[InlineData(11, 0.7f, 1.1f)]
	public void GapsNarrowAboveTenPoints(int points, float min, float max)
	{
		StartGame();
		// The score is set directly, before the next pipe placement reads it.
		main.scoreboard._score = points;
		Fly(0, () => Scene.Gap(main) != null);
		Assert.InRange(Scene.Gap(main).GetComponent<BoxCollider>().size.y, min, max);
	}

	[Fact]
	public void FlyingThroughAGapScoresAndPopsTheBoard()
	{
		StartGame();
		Fly(0, () => main.scoreboard._score > 0);
		Assert.Equal((Main.状态.游戏中, "1"), (state, Scene.Shown(main.scoreboard)));
		var board = main.scoreboard.transform.FindChild("board");
		Assert.True(board.localScale.x > 1);
		Run(15);
		// Within 15 frames the board's scale is back to exactly 1.
		Assert.Equal(1, board.localScale.x);
	}

	[Theory]
	[InlineData(0, new[] { 0f })]
	[InlineData(12, new[] { -0.15f, 0.15f })]
	public void DigitsAreCentredFromLeftToRight(int points, float[] xs)
	{
		StartGame();
		main.scoreboard._score = points;
		Run(1);
		var digits = main.scoreboard.transform.FindChild("board").FindChild("score").Cast<Transform>();
		Assert.Equal(points.ToString(), Scene.Shown(main.scoreboard));
		// The digits are sorted by x. Two digits sit at -0.15 and 0.15 about the centre, and one
		// digit sits at 0.
		Assert.Equal(xs, digits.Select(d => (float)Math.Round(d.localPosition.x, 3)).OrderBy(x => x));
	}

	[Fact]
	public void APipeTakesControlAwayAndTheGroundEndsTheRound()
	{
		StartGame();
		// At y 2.8 the bird's box lies inside topcol, a solid box. The check after one frame shows
		// that touching it neither ends play nor vibrates.
		main.bird.transform.position = new Vector3(-0.5f, 2.8f);
		Run(1);
		Assert.Equal((Main.状态.游戏中, 0), (state, vibrations));
		// The bird steers 0.9 above each gap centre, high enough that the test expects it to
		// strike a pipe.
		Fly(0.9f, () => state != Main.状态.游戏中);
		Assert.Equal((Main.状态.失控, 1), (state, vibrations));
		var camera = Camera.main.transform.position;
		var speed = main.bird.rigidbody.velocity.y;
		Scene.Tap(144, 256);
		Assert.NotEqual(camera, Camera.main.transform.position);
		// In 失控 a tap adds no lift. The speed only drops by 18/60, one frame of a pull of 18 per
		// second at the stub's 60 frames a second.
		Assert.Equal(speed - 18 / 60f, main.bird.rigidbody.velocity.y, 3);
		RunTo(Main.状态.死亡3);
		// Hitting the ground adds no second vibration, and the round ends with no point scored.
		Assert.Equal((1, 0), (vibrations, main.scoreboard._score));
	}

	[Fact]
	public void ResultsSaveTheBestAndRevealThePanelBeforeAcceptingTaps()
	{
		StartGame();
		Fly(0, () => main.scoreboard._score > 0);
		RunTo(Main.状态.死亡2);
		Assert.Equal("best=1", File.ReadAllText("PlayerPrefs.txt").Trim());
		var road = main.roadlooper.road1.position.x;
		Run(1);
		Assert.True(main.staticsdlg.Icon_gameover.activeSelf);
		Assert.False(main.staticsdlg.btn_play.activeSelf || main.staticsdlg.localscore.activeSelf);
		Run(150);
		// The road stays still while the results are shown.
		Assert.Equal(road, main.roadlooper.road1.position.x);
		Assert.True(main.staticsdlg.btn_play.activeSelf);
		// The stub's camera maps pixel 84,156 to world (-0.6, -1.0): x is (84/288 - 0.5) × 2.88
		// and y is (156/512 - 0.5) × 5.12. That point is the centre of btnPlay's box.
		Scene.Tap(84, 156);
		Assert.Equal(Main.状态.死亡3, state);
		RunTo(Main.状态.得分界面);
		Assert.EndsWith("| panel score=1 best=1 medal=none", Scene.Status(main));
		// A rebuilt scene reads the saved best back from the file.
		main = Scene.Build();
		Run(1);
		Assert.Equal(1, main.bestscore);
	}

	[Fact]
	public void BestIsKeptWhenNotBeaten()
	{
		File.WriteAllText("PlayerPrefs.txt", "best=5");
		main = Scene.Build();
		StartGame();
		RunTo(Main.状态.得分界面);
		Assert.Equal("best=5", File.ReadAllText("PlayerPrefs.txt").Trim());
		Assert.EndsWith("| panel score=0 best=5 medal=none", Scene.Status(main));
	}

	[Fact]
	public void TheResultsShowTheMedalOfTheScore()
	{
		StartGame();
		main.scoreboard._score = 20;
		RunTo(Main.状态.得分界面);
		Assert.Equal("jp01", Scene.Medal(main.staticsdlg));
	}

	[Fact]
	public void MedalBandsReplaceTheOldMedal()
	{
		var medal = main.staticsdlg.medal;
		medal.SetActive(true);
		// The points go up and down across the band edges 15/16 and 30/31. A childCount of at most
		// 1 shows that each new medal replaces the old one.
		foreach (var (points, shown) in new[] { (31, "jp02"), (16, "jp01"), (30, "jp01"), (15, "none") })
		{
			medal.GetComponent<medal>().SetScore(points);
			Run(1);
			Assert.Equal(shown, Scene.Medal(main.staticsdlg));
			Assert.InRange(medal.transform.childCount, 0, 1);
		}
	}

	[Fact]
	public void OnlyThePlayButtonRestarts()
	{
		StartGame();
		RunTo(Main.状态.得分界面);
		Assert.Equal(1, vibrations);
		// Pixel 228 maps to x 0.84, which is outside btnPlay's box (-1.05 to -0.15). btn_top has
		// no box at all, so the tap does nothing.
		Scene.Tap(228, 156);
		Assert.Equal(Main.状态.得分界面, state);
		Scene.Tap(84, 156);
		Assert.Equal((Main.状态.准备界面, 0), (state, main.scoreboard._score));
		Assert.False(main.staticsdlg.gameObject.activeSelf || main.staticsdlg.btn_play.activeSelf);
		Assert.True(child(main.readydlg, "Icon_GetReady").activeSelf);
		Run(100);
		Assert.Equal(Main.状态.准备界面2, state);
	}

	[Fact]
	public void TheBackgroundCoversTheView()
	{
		Run(1);
		var scale = UnityEngine.Object.FindObjectOfType<FitScreen>().transform.localScale;
		// The view is 2 × 2.56 × 288/512 = 2.88 wide and 5.12 high. Over a 1 by 2 sprite, that
		// gives scales of 2.88 and 2.56.
		Assert.Equal((2.88f, 2.56f), ((float)Math.Round(scale.x, 3), (float)Math.Round(scale.y, 3)));
	}
}
