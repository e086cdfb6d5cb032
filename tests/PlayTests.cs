/*
 * Plays levels by holding input axes and stepping frames. The cases check movement against walls,
 * pick-ups, bomb blasts, deaths from traps and monsters, the light left where the player died,
 * winning, the ending movies, and the pause, reset and map buttons. Most cases begin with
 * Level(n), which waits for the maze to finish, and then move with WalkTo along the shortest open
 * path to the target. Results are read from transforms, GameManager counters, PlayerPrefs keys and
 * Engine.Log lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class PlayTests
{
	/// <summary>
	/// The player's start cell, which is also where it respawns after a death.
	/// </summary>
	static Vector3 Start1 => new Vector3(1, 1, 0);

	[Fact]
	public void PlayerStopsAtWallsAndCountsPickUps()
	{
		Level(4);
		// Left of (1,1) is the frame at x 0, so half a second of holding left must leave the
		// player where it was.
		Engine.SetAxis("Horizontal", -1);
		Engine.Run(0.5f);
		Assert.Equal(Start1, Play.Player.transform.position);

		var powerUps = Named("BombPowerUp").Concat(Named("LightHatPowerUp")).ToList();
		Assert.Equal(2, powerUps.Count);
		foreach (GameObject powerUp in powerUps) WalkTo(powerUp.transform.position);
		// One extra frame lets the last pick-up be taken before its state is checked.
		Engine.Step();
		Assert.All(powerUps, p => Assert.False(p.activeSelf));
		// Only the total is checked, so how the two pick-ups split between bombs and light hats is
		// left open.
		Assert.Equal(2, GameManager.Instance.BombCount + GameManager.Instance.LightHatCount);
		Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("sound: PickUp")));
		Assert.Equal("X" + GameManager.Instance.LightHatCount, Named("LightHatUI").Single().GetComponent<Text>().text);
	}

	[Fact]
	public void BombBlastsTheWallsAroundItAndOpensTheWay()
	{
		Level(0);
		GameManager.Instance.OnBombIncrease();
		// One of the start's two neighbours is open. Either way, (2,2) lies straight ahead of it:
		// up from (2,1) or right from (1,2).
		Vector3 side = Open(new Vector3(2, 1, 0)) ? new Vector3(2, 1, 0) : new Vector3(1, 2, 0);
		Vector3 wall = new Vector3(2, 2, 0);
		WalkTo(side);
		string toWall = side.x == 2 ? "Vertical" : "Horizontal";
		Engine.SetAxis(toWall, 1);
		Engine.Run(0.5f);
		Assert.Equal(side, Play.Player.transform.position);
		Engine.SetAxis(toWall, 0);
		Do("press Fire1");
		// Firing uses the single bomb that OnBombIncrease gave.
		Assert.Equal(0, GameManager.Instance.BombCount);
		// The wall still stands at 1.9 s and is gone by 2.1 s, which brackets the fuse.
		Engine.Run(1.9f);
		Assert.Contains(Named("Wall"), w => w.transform.position == wall && w.activeSelf);
		Engine.Run(0.2f);
		Assert.Contains("sound: BombExploded", Engine.Log.Last(l => l.StartsWith("sound")));
		Assert.DoesNotContain(Named("Wall"), w => w.transform.position == wall && w.activeSelf);
		Assert.NotEmpty(Named("Fragment"));
		// The blast must not reach (4,2), two cells past the blown wall.
		Assert.Contains(Named("Wall"), w => w.transform.position == new Vector3(4, 2, 0) && w.activeSelf);
		Engine.SetAxis(toWall, 1);
		Engine.Run(0.2f);
		Engine.SetAxis(toWall, 0);
		Engine.Run(0.3f);
		// The player can now enter the cell where the wall stood.
		Assert.Equal(wall, Play.Player.transform.position);
	}

	[Fact]
	public void TrapsAndMonstersKillAndCostTheStar()
	{
		Level(3);
		WalkTo(Named("Trap").First().transform.position);
		// One frame lets the death register. The player respawns at the start, and a LightHatch is
		// left behind.
		Engine.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));
		Assert.Equal(Start1, Cell(Play.Player.transform.position));
		Assert.Single(Named("LightHatch"));
		Assert.StartsWith("sound: PlayerDeath", Engine.Log.Last());
		WalkTo(Named("Monster1").First().transform.position);
		Assert.Equal(2, PlayerPrefs.GetInt("Deaths"));
		Assert.Equal(2, Named("LightHatch").Count);
		WalkTo(Named("Exit").Single().transform.position);
		// Winning index 3 after two deaths gives LevelComplete 4, but StarComplete stays 0 because
		// the star is only given for a win without dying.
		Assert.Equal((1, 4, 0), (PlayerPrefs.GetInt("Wins"), PlayerPrefs.GetInt("LevelComplete"), PlayerPrefs.GetInt("StarComplete")));
	}

	[Fact]
	public void LightHatchSwingsItsSpotAndMakesWhatItLightsOpaque()
	{
		Level(1);
		WalkTo(Named("Trap").First().transform.position);
		Vector3 hatch = Named("LightHatch").Single().transform.position;
		// Samples the spot angle for 60 frames. It should swing between about 60° and 65°.
		float[] angles = Enumerable.Range(0, 60).Select(_ => { Engine.Step(); return Engine.Objects.Single(o => o.name == "Light").GetComponent<Light>().spotAngle; }).ToArray();
		Assert.InRange(angles.Min(), 60, 60.5f);
		Assert.InRange(angles.Max(), 64.5f, 65);
		foreach (GameObject o in Named("Wall").Concat(Named("Trap")).Concat(Named("Border")))
		{
			// Only objects less than two cells from the hatch in both x and y, which is the 3 × 3
			// block around it, must be fully opaque.
			bool lit = System.Math.Abs(o.transform.position.x - hatch.x) < 2 && System.Math.Abs(o.transform.position.y - hatch.y) < 2;
			Assert.Equal(lit, o.GetComponent<SpriteRenderer>().color.a == 1);
		}
	}

	[Fact]
	public void WinningUnlocksTheNextLevelWithAStarAndLoadsIt()
	{
		Start();
		Do("click Canvas OnNewGame");
		Engine.Run(3);
		for (int level = 1; level <= 2; level++)
		{
			WalkTo(Named("Exit").Single().transform.position);
			Assert.False(Play.Player.enabled);
			Assert.False(Play.Player.GetComponent<SpriteRenderer>().enabled);
			Assert.Single(Named("PlayerWon"));
			// After each win: level 1 gives (1, 1, 1) and level 2 gives (2, 2, 3), with one star
			// bit added per win.
			Assert.Equal((level, level, (1 << level) - 1), (PlayerPrefs.GetInt("Wins"), PlayerPrefs.GetInt("LevelComplete"), PlayerPrefs.GetInt("StarComplete")));
			Engine.Run(1.3f);
			// The camera zooms out past size 5 before the next level loads.
			Assert.True(Camera.main.orthographicSize > 5);
			Engine.Run(0.5f);
			Assert.Equal(level, GameManager.Instance.currentLevel);
			// MainScene is logged once at the start and once more for each win.
			Assert.Equal(level + 1, Engine.Log.Count(l => l == "scene: MainScene"));
			// The extra four seconds let the next maze finish before the next walk.
			Engine.Run(4);
		}
	}

	[Theory]
	[InlineData(0, "movie: badending.mp4")]
	[InlineData(0x3FFF, "movie: goodending.mp4")]
	public void WinningLevelFifteenPlaysAnEndingThenTheCredits(int starComplete, string ending)
	{
		Level(14, starComplete: starComplete);
		// Monsters are turned off so that no death ends WalkTo before it reaches the exit.
		foreach (GameObject monster in Named("Monster")) monster.SetActive(false);
		WalkTo(Named("Exit").Single().transform.position);
		Engine.Run(0.2f);
		// Once the ending starts, the credits scene, its movie and the menu must follow with no
		// other movie or scene between them.
		Assert.Equal(new[] { ending, "scene: CreditScene", "movie: credit.mp4", "scene: MenuScene" }, Engine.Log.SkipWhile(l => l != ending).Where(l => l.StartsWith("movie") || l.StartsWith("scene")));
	}

	[Fact]
	public void ResetPauseAndMapButtonsWork()
	{
		Level(0);
		int[,] maze = GameManager.Instance.MapData;
		Do("click GameManager OnPause");
		Engine.SetAxis(Open(new Vector3(2, 1, 0)) ? "Horizontal" : "Vertical", 1);
		Engine.Run(1);
		// Pausing sets timeScale to 0, keeps the player at the start despite the held axis, and
		// pauses the menu music.
		Assert.Equal((0f, Start1, "music paused: MenuSceneMusic"), (Time.timeScale, Play.Player.transform.position, Engine.Log.Last()));
		Do("click GameManager OnUnpause");
		Engine.Run(0.5f);
		Assert.NotEqual(Start1, Play.Player.transform.position);
		Assert.Contains("music resumed: MenuSceneMusic", Engine.Log);

		Do("click InputManager OnResetButtonClicked");
		Engine.Run(5);
		Assert.Equal((2, "MainScene"), (PlayerPrefs.GetInt("Runs"), Engine.Scene));
		// NotSame checks the array reference, so the reset must build a new map rather than refill
		// the old one.
		Assert.NotSame(maze, GameManager.Instance.MapData);
		Assert.True(GameManager.Instance.IsGenerated);
		// The map button goes back to level select.
		Do("click GameManager OnMap");
		Engine.Step();
		Assert.Equal("LevelScene", Engine.Scene);
	}
}
