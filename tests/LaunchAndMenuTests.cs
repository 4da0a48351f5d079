using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LaunchAndMenuTests
{
	[Fact]
	public void FirstLaunchNoThenALaterLaunchLoadsThePrivateUserWithTheHighScoreKept()
	{
		// The same temp file backs PlayerPrefs in both launches, so whatever the first run stores
		// is loaded by the second.
		string prefs = Path.GetTempFileName();
		Scene scene = Game.Start(prefs: prefs);
		scene.Run("wait 0.5");
		Assert.Contains("label Title: CONNECT TO FACEBOOK", scene.Show());
		scene.Run("click Button1", "wait 2");
		Assert.StartsWith("screen: MainMenuScreen", scene.Show());
		Assert.True(scene.guiManager.connectRoot.activeSelf);
		Assert.Contains("audio: menuLoop 1", Game.output.ToString());
		scene.Run("click Play", "wait 3.2", "enter Presents/0 santa", "enter Pipes/0 santa");
		// best is whatever the first run left under highscore; the later launch must show the same
		// value on its loaded user.
		int best = PlayerPrefs.GetInt("highscore");

		scene = Game.Start(prefs: prefs);
		scene.Run("wait 4");
		Assert.Contains("LoadPrivateUser", Game.output.ToString());
		Assert.StartsWith("screen: MainMenuScreen", scene.Show());
		// Having answered NO on the first launch, the second shows no Title label, so no
		// first-launch alert appears again.
		Assert.DoesNotContain("label Title:", scene.Show());
		Assert.Equal("false", PlayerPrefs.GetString("connected"));
		Assert.Equal(best, scene.userManager.user.highscore);
	}

	[Fact]
	public void FirstLaunchYesThenALaterLaunchLoadsFacebookAfterTwoSeconds()
	{
		string prefs = Path.GetTempFileName();
		Game.Start(facebook: "1", prefs: prefs).Run("wait 0.1", "click Button2", "wait 2");
		Scene scene = Game.Start(facebook: "1", prefs: prefs);
		// Facebook loads at about two seconds: at 1.9 s no load line is printed yet, and at 2.1 s
		// it is.
		scene.Run("wait 1.9");
		Assert.DoesNotContain("Loaded facebook user", Game.output.ToString());
		scene.Run("wait 0.2");
		Assert.Contains("Loaded facebook user: Robin", Game.output.ToString());
	}

	[Fact]
	public void MainMenuIntroDropsSantaAndStretchesTheButtonsToTheirWidths()
	{
		Scene scene = Game.Start();
		scene.Run("wait 0.1", "click Button1", "wait 0.1");
		// At 0.1 s the Play button is still being stretched (206); after two more seconds each
		// button has reached its full width.
		Assert.Equal(206, scene.guiManager.playButton.width);
		scene.Run("wait 2");
		Assert.Equal(260, scene.guiManager.playButton.width);
		Assert.Equal(300, scene.guiManager.howToPlayButton.width);
		Assert.Equal(320, scene.guiManager.leaderboardButton.width);
		Assert.Equal(1f, scene.guiManager.leaderboardButton.alpha);
		Assert.Equal(Vector3.one, scene.guiManager.leaderboardCaption.transform.localScale);
		Assert.Equal(new Vector3(0f, -205f, 0f), scene.guiManager.mainMenuSanta.localPosition);
	}

	[Fact]
	public void HowToPlaySlidesTheInstructionsInAndBackReturns()
	{
		Scene scene = Game.Start();
		scene.Run("wait 0.1", "click Button1", "wait 0.1", "click HowToPlay", "wait 0.1");
		// Instruction 6 starts off screen at x -885 and has slid to 0 after three seconds.
		Assert.Equal(-885f, scene.guiManager.instruction6.transform.localPosition.x);
		scene.Run("wait 3");
		Assert.StartsWith("screen: HowToPlayScreen", scene.Show());
		Assert.Equal(0f, scene.guiManager.instruction6.transform.localPosition.x);
		Assert.Equal(scene.guiManager.headDestination, scene.guiManager.santaHead.transform.localPosition);
		Assert.Equal(1f, scene.guiManager.santaHands.alpha);
		scene.Run("click Back", "wait 0.1");
		Assert.StartsWith("screen: MainMenuScreen", scene.Show());
	}

	[Fact]
	public void MuteSilencesSantasBumSoundWhileTheMusicDips()
	{
		Scene scene = Game.Start();
		// Mute is clicked before Santa is tapped, so the fart cue is printed with volume 0 while
		// the menu music dips to 0.8.
		scene.Run("wait 0.1", "click Button1", "click Mute", "wait 0.1", "click MainMenuSanta", "wait 0.5");
		Assert.Equal(0.8f, scene.soundManager.menuLoop.volume);
		Assert.Matches(new Regex("^audio: fart\\d 0$", RegexOptions.Multiline), Game.output.ToString());
		scene.Run("click Mute", "wait 2");
		// A second Mute and two seconds bring the listener and the menu music back to full volume.
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, scene.soundManager.menuLoop.volume);
	}

	[Fact]
	public void OptionsBackReturnsToPauseWhenPausedElseToTheMenu()
	{
		Scene scene = Game.Playing();
		// OptionsBack goes to the pause screen while the game is paused; after leaving for the
		// menu, the same button returns to the main menu.
		scene.Run("click Pause", "wait 0.1", "click OptionsBack", "wait 0.1");
		Assert.StartsWith("screen: PauseScreen", scene.Show());
		scene.Run("click MainMenu", "wait 0.1", "click HowToPlay", "wait 0.1", "click OptionsBack", "wait 0.1");
		Assert.StartsWith("screen: MainMenuScreen", scene.Show());
	}

	[Fact]
	public void TwoButtonAlertMatchesItsButtonsAndAnswersWithTheTappedOne()
	{
		Scene scene = Game.Start();
		scene.Run("wait 0.1");
		PopUpManager popUp = scene.popUpManager;
		// The first-launch alert has 140-wide buttons; the longer labels of the later alert widen
		// both to 250 and move the labels.
		Assert.Equal(140, popUp.button1Background.width);
		Assert.Equal(140, popUp.button2Background.width);
		Assert.Equal(new Vector3(-62f, 9f, 0f), popUp.button1.label.transform.localPosition);
		Assert.Equal(new Vector3(38f, 9f, 0f), popUp.button2.label.transform.localPosition);
		scene.Run("click Button1", "wait 0.02");
		// lastButtonClicked counts from zero, so Button1 gives 0 and Button2 gives 1.
		Assert.Equal(0, PopUpManager.lastButtonClicked);

		Engine.Run(() => popUp.StartCoroutine(popUp.ShowAlert("Leaderboard error", "Please try again?", new[] { "PLAY PRIVATE", "TRY AGAIN" })));
		Assert.Equal(250, popUp.button1Background.width);
		Assert.Equal(250, popUp.button2Background.width);
		Assert.Equal(-37f, popUp.button1.label.transform.localPosition.x);
		Assert.Equal(45f, popUp.button2.label.transform.localPosition.x);
		scene.Run("click Button2", "wait 0.02");
		Assert.Equal(1, PopUpManager.lastButtonClicked);
		Assert.False(popUp.alertWindow.activeSelf);
	}

	[Fact]
	public void LoadingWindowSpinsUntilHiddenOverTheMenu()
	{
		Scene scene = Game.Start();
		scene.Run("wait 0.1", "click Button1", "wait 0.1");
		Engine.Run(() => scene.popUpManager.ShowLoading("Loading", true));
		scene.Run("wait 0.5");
		Assert.Contains("label Loading: LOADING", scene.Show());
		// After half a second the spinner's z angle is below -40; the check relies on the stub
		// keeping negative angles as set.
		Assert.True(GameObject.Find("Spinner").transform.localEulerAngles.z < -40f);
		Engine.Run(() => scene.popUpManager.ShowLoading(string.Empty, false));
		Assert.DoesNotContain("LOADING", scene.Show());
		// Hiding the loading window also switches off the pop-up camera.
		Assert.False(scene.popUpManager.popUpCamera.enabled);
	}
}
