/*
 * Exercises the intro, menu, level select, credits and banner ad through clicks and simulated
 * time. Results are read from Engine.Scene, Engine.Log lines and PlayerPrefs. Start deletes the
 * prefs file, so the progress keys LevelComplete and StarComplete are set by hand to reach each
 * state. The last test quits, lets the prefs file be written, and starts again without deleting
 * it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
	/// <summary>
	/// Last throws when no banner line exists. Tests read it only after a normal Start, which logs
	/// "banner loaded" and "banner hidden".
	/// </summary>
	static string LastBanner => Engine.Log.Last(l => l.StartsWith("banner"));
	/// <summary>
	/// Buttons are numbered from 1, so Button(1) is level index 0.
	/// </summary>
	static Transform Button(int number) => Engine.Objects.Single(o => o.name == "Level" + number).transform;

	[Fact]
	public void IntroFadesInAndOutPlaysTheMovieAndOpensTheMenu()
	{
		Start();
		Engine.Run(1);
		Assert.True(Named("IntroImage").Single().GetComponent<Image>().color.a > 0.9f);
		Engine.Run(2.5f);
		Assert.Equal("MenuScene", Engine.Scene);
		// Starting from the first movie line, the very next line must be the menu scene load.
		Assert.Equal(new[] { "movie: intro.mp4", "scene: MenuScene" }, Engine.Log.SkipWhile(l => !l.StartsWith("movie")).Take(2));

		Start();
		// The intro click skips the timed fade, and the menu opens one frame later.
		Do("click IntroCinema PlayIntroCinema");
		Engine.Step();
		Assert.Equal("MenuScene", Engine.Scene);
		Assert.Contains("movie: intro.mp4", Engine.Log);
	}

	[Fact]
	public void MenuHidesContinueUntilALevelIsWonAndItsButtonsWork()
	{
		Start();
		Engine.Run(4);
		Assert.False(Named("Continue").Single().activeSelf);
		Assert.Equal("banner hidden", LastBanner);
		Do("click Canvas OnScore");
		Assert.Equal("sound: ButtonClicked (pitch 1.00)", Engine.Log.Last());
		Do("click Canvas OnContinue");
		Do("click Canvas OnReturnToMenuScene");
		Do("click Canvas OnTest");
		Engine.Step();
		Assert.Equal("CreditScene", Engine.Scene);
		Assert.Single(Engine.Log, "music: MenuSceneMusic");
		// Skip(2) drops the two scene loads logged before these clicks. What remains is the order
		// the three buttons load their scenes.
		Assert.Equal(new[] { "scene: LevelScene", "scene: MenuScene", "scene: CreditScene" }, Engine.Log.Where(l => l.StartsWith("scene")).Skip(2));

		PlayerPrefs.SetInt("LevelComplete", 3);
		PlayerPrefs.SetInt("StarComplete", 7);
		Do("click Canvas OnNewGame");
		Engine.Step();
		Assert.Equal("MainScene", Engine.Scene);
		// A new game clears both saved keys and starts at level index 0, whatever was saved
		// before.
		Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("LevelComplete"), PlayerPrefs.GetInt("StarComplete"), GameManager.Instance.currentLevel));
	}

	[Fact]
	public void LevelSelectLocksLevelsAboveProgressAndStarsThoseWonWithoutDying()
	{
		Start();
		PlayerPrefs.SetInt("LevelComplete", 5);
		// StarComplete is a bit mask with one bit per level index. Bits 0, 5 and 7 are set, but
		// level index 7 is above LevelComplete 5 and locked, so only buttons 1 and 6 show a star.
		PlayerPrefs.SetInt("StarComplete", 1 | 1 << 5 | 1 << 7);
		Do("click Canvas OnContinue");
		Engine.Run(0.1f);
		Assert.Equal("banner shown", LastBanner);
		for (int i = 0; i < 15; i++)
		{
			Transform button = Button(i + 1);
			// The button sprite changes every five levels: indices 0–4 use LevelButton0, 5–9
			// LevelButton1 and 10–14 LevelButton2.
			Assert.Equal("LevelButton" + i / 5, button.GetComponent<Image>().sprite.name);
			// LevelComplete 5 opens indices 0 to 5. Locked buttons show a lock and an empty label.
			Assert.Equal(i > 5, button.FindChild("Lock").gameObject.activeSelf);
			Assert.Equal(i > 5 ? "" : (i + 1).ToString(), button.FindChild("Text").GetComponent<Text>().text);
			Assert.Equal(i == 0 || i == 5, button.FindChild("Star").gameObject.activeSelf);
		}
		// Index 6 is locked, so the click leaves level select open.
		Do("click Canvas OnStartLevel 6");
		Engine.Run(0.5f);
		Assert.Equal("LevelScene", Engine.Scene);
		Do("click Canvas OnStartLevel 5");
		Engine.Step();
		Assert.Equal(("MainScene", 5), (Engine.Scene, GameManager.Instance.currentLevel));
	}

	[Fact]
	public void HardResetClearsProgress()
	{
		Start();
		PlayerPrefs.SetInt("LevelComplete", 4);
		PlayerPrefs.SetInt("StarComplete", 3);
		Do("click GameManager OnHardReset");
		Do("click Canvas OnContinue");
		Engine.Run(0.1f);
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("LevelComplete"), PlayerPrefs.GetInt("StarComplete")));
		// After the reset only index 0 is open, so button 2 (index 1) is locked.
		Assert.True(Button(2).FindChild("Lock").gameObject.activeSelf);
	}

	[Fact]
	public void CreditsPlayTheirMovieThenTheMenu()
	{
		Start();
		Do("click Canvas OnTest");
		Engine.Run(0.2f);
		Assert.Equal(new[] { "scene: CreditScene", "movie: credit.mp4", "scene: MenuScene" }, Engine.Log.SkipWhile(l => l != "scene: CreditScene").Take(3));
	}

	[Fact]
	public void BannerLoadsHiddenShowsForTheLatestTimerAndGoesOnQuit()
	{
		Start();
		Assert.Equal(new[] { "banner loaded", "banner hidden" }, Engine.Log.Where(l => l.StartsWith("banner")));
		// The second call at one second restarts the timer. The banner is still shown at 2.5 s,
		// after the first two-second timer would end, and hidden by 3.1 s, after the second one
		// ends at 3 s.
		Do("click AdsManager ShowAdsWithTimer 2");
		Engine.Run(1);
		Do("click AdsManager ShowAdsWithTimer 2");
		Engine.Run(1.5f);
		Assert.Equal("banner shown", LastBanner);
		Engine.Run(0.6f);
		Assert.Equal("banner hidden", LastBanner);
		Engine.Quit();
		Assert.Equal("banner destroyed", LastBanner);

		// When the game is ads-free, no banner line is logged at all, not even when a timer is
		// asked for.
		Start(adsFree: true);
		Do("click Canvas OnContinue");
		Do("click AdsManager ShowAdsWithTimer 2");
		Engine.Run(3);
		Engine.Quit();
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("banner"));
	}

	[Fact]
	public void ProgressIsSavedOnQuitAndReadAtTheNextStart()
	{
		Start();
		Do("click Canvas OnNewGame");
		Engine.Run(3);
		WalkTo(Named("Exit").Single().transform.position);
		Engine.Quit();
		// Quitting writes the prefs file as key=value lines.
		Assert.Contains("LevelComplete=1", File.ReadAllLines(Engine.PrefsFile));

		// Engine.Reset without deleting the file, so the next start reads the saved progress.
		Engine.Reset();
		Host.Setup();
		Engine.Run(4);
		Assert.True(Named("Continue").Single().activeSelf);
		// One win of level index 0 gives LevelComplete 1 and star bit 0, which makes StarComplete
		// 1.
		Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("LevelComplete"), PlayerPrefs.GetInt("StarComplete"), PlayerPrefs.GetInt("Wins")));
	}
}
