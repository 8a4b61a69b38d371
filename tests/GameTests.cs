/*
 * Plays the game's scripts in the engine's frame loop and checks what a player would see and hear.
 * The sprite-sheet test builds its own one-object level. The other tests build level 0 through
 * Level, which resets the statics, seeds Random, captures the console and feeds input lines in the
 * example's format. They then compare the printed text, GUI labels, velocities, sprite frames and
 * which of a player's children is active. The engine state is static, so each test starts the
 * engine afresh and the tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	static AnimateTiledTexture Sheet(string player) => Level.Player(player).sprite.GetComponent<AnimateTiledTexture>();
	/// <summary>
	/// Child 0 is the sprite and child 1 the parachute, in the order BuildLevel parents them.
	/// </summary>
	static bool Active(string player, int child) => Level.Find(player).transform.GetChild(child).gameObject.activeSelf;
	static bool Shows(string name) => Level.Find(name).GetComponent<Renderer>().enabled;

	[Fact]
	public void SpriteSheetStepsThroughItsFramesAtItsRateAndWraps()
	{
		AnimateTiledTexture sheet = null;
		Engine.levels[1] = () => {
			var sprite = new GameObject("sprite");
			sprite.AddComponent<Renderer>();
			sheet = sprite.AddComponent<AnimateTiledTexture>();
			sheet.end = 4;
		};
		Engine.Start(1);
		var steps = new System.Collections.Generic.List<(int frame, int index, Vector2 offset)> { (0, 1, default) };
		for (int frame = 1; frame <= 30; frame++) {
			Engine.Frame();
			if (steps.Last().index != sheet.index)
				steps.Add((frame, sheet.index, sheet.renderer.sharedMaterial.GetTextureOffset("_MainTex")));
		}
		Assert.Equal(new Vector2(0.5f, 0.5f), sheet.renderer.sharedMaterial.GetTextureScale("_MainTex"));
		// Indices run 2, 3, wrap to 1 and reach 2 again; with the 0.5 scale each picks a quarter
		// of the texture, 1 at offset (0.5, 0), 2 at (0, 0.5), 3 at (0.5, 0.5).
		Assert.Equal(new[] { (2, 0, 0.5f), (3, 0.5f, 0.5f), (1, 0.5f, 0), (2, 0, 0.5f) }, steps.Skip(1).Select(s => (s.index, s.offset.x, s.offset.y)));
		// Zip pairs each change with the one before it, so every gap, the first counted from frame
		// 0, is 6 or 7 frames.
		Assert.All(steps.Skip(1).Zip(steps), pair => Assert.InRange(pair.First.frame - pair.Second.frame, 6, 7));
	}

	[Fact]
	public void PadsDropTheirOwnPlayersAndKeyboardsStandInForMissingPads()
	{
		// Without pads, keyboards drive all four: the other tests play on them.
		var level = new Level(pads: 2);
		level.Run("61");
		// With two pads P1 and P2 keep pads 2 and 3, while P3 and P4 end on keyboard devices 0 and
		// 1, their alt_input.
		Assert.Equal(new[] { 2, 3, 0, 1 }, new[] { "P1", "P2", "P3", "P4" }.Select(p => Level.Player(p).input));
		Assert.Contains("sound spawn", level.Run("1 joystick 2 button 0, joystick 1 axis 0=-0.5, joystick 1 button 2"));
		Assert.Equal((true, false), (Active("P2", 1), Active("P1", 1)));
		var pad = InputManager.inputDevices[2];
		// Device 2 is pad 1: axis 0 reads -0.5 as Horizontal, and the held button 2 answers a mask
		// with Action3 but not Action1 alone.
		Assert.Equal((-0.5f, false, true), (pad.GetAxisRaw(AxisType.Horizontal), pad.GetButton(ButtonType.Action1), pad.GetButton(ButtonType.Action1 | ButtonType.Action3)));
	}

	[Fact]
	public void TitleScreenShowsCreditsScoresAndBlinkingPressButtonUntilEscape()
	{
		var level = new Level();
		level.Run("60");
		Assert.StartsWith("Art", Level.Labels[0]);
		Assert.Equal(new[] { "P1:  0$", "P2:  0$", "P3:  0$", "P4:  0$" }, Level.Labels.Skip(2));
		level.Run("2");
		Assert.Equal(4, Level.Labels.Count(l => l == "press"));
		Assert.True(Shows("title"));
		Assert.NotEqual(Quaternion.identity, Level.Find("sun").transform.rotation);
		Assert.False(Screen.showCursor);
		// Escape quits within its frame, so the following "5" runs no frame and "quit" is the last
		// line printed.
		Assert.EndsWith("quit\n", level.Run("1 escape", "5"));
	}

	[Fact]
	public void PressingJoinsTheQueueAndTheFrontDropsUnderAParachute()
	{
		var level = new Level(seed: 11);
		Assert.Equal("sound spawn 1.5 at (-0.02, 1.63, 0.00)\n", level.Run("61", "1 space"));
		Assert.Equal((true, false), (Active("P1", 1), Active("P1", 0)));
		Assert.DoesNotContain(Level.Labels, l => l.StartsWith("Art"));
		// P3 shares the keys: it waits 45 frames, and P2, in front of it without pressing, lets it pass.
		Assert.Equal("", level.Run("45"));
		Assert.Contains("wait...", Level.Labels);
		Assert.StartsWith("sound spawn", level.Run("1"));
	}

	[Fact]
	public void LandingClosesTheParachuteAndTractionTurnsTheRunner()
	{
		var level = new Level(seed: 11);
		level.Run("61", "1 space", "1 d");
		Assert.True(Level.Velocity("P1").x > 0);
		level.Run("100");
		// After 100 frames P1 has landed: the sprite shows, the parachute is closed and the sheet
		// holds frames 28 to 29.
		Assert.Equal((true, false, 28, 29), (Active("P1", 0), Active("P1", 1), Sheet("P1").start, Sheet("P1").end));
		level.Run("5 a");
		float before = Level.Velocity("P1").x;
		level.Run("1 d");
		// Pressing d after running left raises the x velocity by exactly friction in one frame, to
		// four decimals.
		Assert.Equal(before + Level.Player("P1").friction, Level.Velocity("P1").x, 4);
		Assert.Equal((1.275f, 28, 32), (Level.Player("P1").sprite.transform.localScale.x, Sheet("P1").start, Sheet("P1").end));
	}

	[Fact]
	public void JumpNeedsTheButtonReleasedAndReleasingDampsTheRise()
	{
		var level = new Level(seed: 11);
		level.Run("61", "1 space", "100");
		Assert.StartsWith("sound jump 1", level.Run("1 space"));
		Assert.Equal(1, Level.Velocity("P1").y, 4);
		// Holding space plays no further jump; a press counts again only after a frame with it
		// released.
		Assert.Equal("", level.Run("30 space"));
		Assert.StartsWith("sound jump", level.Run("1", "1 space", "1"));
		float rising = Level.Velocity("P1").y;
		level.Run("1");
		// The frame after release scales the rise by drag_resist, then the engine's gravity step
		// takes 9.81/60 off it.
		Assert.Equal(rising * Level.Player("P1").drag_resist - 9.81f / 60, Level.Velocity("P1").y, 4);
	}

	[Fact]
	public void LandingFastSlidesUntilBelowFourFifthsOfSpeed()
	{
		var level = new Level(seed: 24);
		level.Run("61", "1 space", "80", "10 d", "10");
		Assert.Equal((16, 17), (Sheet("P1").start, Sheet("P1").end));
		// The sheet stays on the slide frames from 16 while x velocity is at least 0.8, and
		// switches to 28 one frame after it drops below.
		while (Level.Velocity("P1").x >= 0.8f) {
			Assert.Equal(16, Sheet("P1").start);
			level.Run("1");
		}
		level.Run("1");
		Assert.Equal(28, Sheet("P1").start);
	}

	[Fact]
	public void PlayersBumpApartAndOneOfTheTwoContactsSoundsAngry()
	{
		var level = new Level(pads: 2, seed: 19);
		level.Run("61", "1 joystick 1 button 0, joystick 2 button 0", "150");
		string bump = level.Run("20 joystick 1 axis 0=-1, joystick 2 axis 0=1");
		// Both players get the contact, yet only one angry sound prints, and each ends moving
		// against the way it was pushed.
		Assert.Single(bump.Split('\n'), l => l.StartsWith("sound angry"));
		Assert.True(Level.Velocity("P1").x > 0 && Level.Velocity("P2").x < 0);
	}

	[Fact]
	public void CoinShowsAfterTheStartAndAPickupScoresWhatTheNextDropCosts()
	{
		var level = new Level(pads: 2, seed: 17);
		level.Run("61", "1 joystick 1 button 0", "1 space", "120");
		Assert.False(Shows("coin"));
		// It shows at x 0.26, y 0.59 as P3 passes, and P3 takes it at once.
		Assert.Equal("sound pickup 2 at (0.26, 0.59, 0.00)\nspawn coinget(Clone) at (0.26, 0.59, -2.00)\n", level.Run("1"));
		// The pickup adds 1 to the total and makes P3's score bold; nine frames later it is normal
		// again.
		Assert.Equal((1, FontStyle.Bold), (Player.totalscore, GUI.labels.Single(l => l.text == "P3:  1$").fontStyle));
		level.Run("9");
		Assert.Equal(FontStyle.Normal, GUI.labels.Single(l => l.text == "P3:  1$").fontStyle);
		Assert.Contains("sound splash", level.Run("60 d", "420"));
		level.Run("1 space", "1");
		// P3's next drop takes the coin back: the total returns to 0 and the label after its score
		// reads -1.
		Assert.Equal((0, "P3:  0$", "    -1"), (Player.totalscore, Level.Labels[4], Level.Labels[5]));
	}

	[Fact]
	public void FallingIntoTheWaterSplashesAndQueuesThePlayerAgain()
	{
		var level = new Level(seed: 4);
		Assert.Contains("spawn splash(Clone) at (0.25, 0.00, 0.00)\nsound splash 0.66", level.Run("61", "1 space", "120"));
		level.Run("10");
		Assert.Equal(new[] { "P1:  0$", "press", "button" }, Level.Labels.Take(3));
	}

	[Fact]
	public void WhenAllFourAreInTheWaterTheTotalShowsAndTheLevelRestarts()
	{
		var level = new Level(pads: 2, seed: 4);
		level.Run("61", "1 joystick 1 button 0", "120");
		Assert.Contains("TOTAL SCORE:\n0$", Level.Labels);
		// Nothing prints for 239 frames after the total shows; the next frame reloads level 0,
		// whose title and zeroed scores return.
		Assert.Equal("", level.Run("239"));
		Assert.Equal("load level 0\n", level.Run("1"));
		level.Run("60");
		Assert.Equal(new[] { "P1:  0$", "P2:  0$" }, Level.Labels.Skip(2).Take(2));
		Assert.True(Shows("title"));
	}

	[Fact]
	public void AfterTheStartTheTitleHidesTheSunGrowsSlowerAndTheRainRises()
	{
		var level = new Level();
		level.Run("61", "1 space", "1");
		Assert.False(Shows("title"));
		var sun = Level.Find("sun").transform;
		var rain = Level.Find("rain").GetComponent<ParticleSystem>();
		float first = sun.localScale.x, rate = rain.emissionRate;
		level.Run("60");
		float second = sun.localScale.x;
		// The rain's emission rate rises by 0.0003 each frame, 0.018 over these 60.
		Assert.Equal(rate + 60 * 0.0003f, rain.emissionRate, 5);
		level.Run("60");
		// The sun still grows, by at least 1% over 60 frames, but by a smaller factor than in the
		// 60 frames before.
		Assert.InRange(sun.localScale.x / second, 1.01f, second / first - 0.001f);
	}
}
