/*
 * Exercises the online features by starting a scripted scene with a fake Facebook account id, a
 * Parse data file holding one JSON object per line, and optional player prefs written as
 * tab-separated name, type and value lines. Each test builds that data with the Game helpers and
 * advances the scene with text commands such as "wait", "click" and "enter". It then checks
 * leaderboard rows, the shown screen text, the saved data lines, the prefs and the output log.
 * Saved reads the data file back after the game has written to it, so checks on what the server
 * stored run against the file itself.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Parse;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// A promotion object with an enabled flag. The promotion test flips the flag by replacing
	/// "true" with "false", which works because no other "true" appears in this string.
	/// </summary>
	const string Promotion = "{\"className\":\"promotion\",\"objectId\":\"JOBia3rLwL\",\"enabled\":true}";

	/// <summary>
	/// Returns the one line of the data file whose text holds this objectId. Single throws when no
	/// line or more than one line matches, so a duplicated saved object fails the test rather than
	/// passing on the first match.
	/// </summary>
	static string Saved(string data, string objectId)
	{
		return File.ReadAllLines(data).Single(line => line.Contains("\"objectId\":\"" + objectId + "\""));
	}

	[Fact]
	public void NewPlayersFirstConnectionSignsUpAndListsThePlayersWithTheirRowMarked()
	{
		// Two existing players at 900 and 500. With no prefs, the opening pop-up appears, and its
		// Button2 leads to the sign-up here.
		string data = Game.File(Game.Player(1, 900), Game.Player(2, 500));
		Scene scene = Game.Start(facebook: "77", parse: data);
		scene.Run("wait 0.1", "click Button2", "wait 3");
		var rows = Game.Rows(scene);
		// Rows run by score: 900, then 500, then the newly signed-up player at 0, whose name shows
		// as YOU.
		Assert.Equal(new[] { "PLAYER 1", "PLAYER 2", "YOU" }, rows.Select(r => r.nameLabel.text));
		Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.positionLabel.text));
		Assert.Equal(new[] { "900", "500", "0" }, rows.Select(r => r.highscoreLabel.text));
		Assert.Equal("LeaderboardCellBackgroundYOU", rows[2].highlight.spriteName);
		Assert.Equal("LeaderboardCellBackground", rows[1].highlight.spriteName);
		Assert.Equal(-120f, rows[2].transform.localPosition.y);
		// The sign-up writes the current user's row, including its version field, into the data
		// file.
		Assert.Contains("\"version\":\"1.0.3\"", Saved(data, ParseUser.CurrentUser.ObjectId));

		// Opening the leaderboard screen still shows the same three rows.
		scene.Run("click Leaderboard", "wait 1");
		Assert.Equal(3, Game.Rows(scene).Count);
		Assert.StartsWith("screen: LeaderboardScreen", scene.Show());
		Assert.Contains("label Name: YOU", scene.Show());
	}

	[Fact]
	public void PlayerOutsideTheTopTwentyGetsTheirRankBelowThem()
	{
		// 21 players scoring 1001 to 1021, so the new player at 0 ranks 22nd.
		string data = Game.File(Enumerable.Range(1, 21).Select(n => Game.Player(n, 1000 + n)).ToArray());
		Scene scene = Game.Start(facebook: "77", parse: data);
		scene.Run("wait 0.1", "click Button2", "wait 3");
		var rows = Game.Rows(scene);
		// Twenty top rows plus the player's own row. Row 19 is player 2 at 1002, and player 1 at
		// 1001, who is 21st, gets no row.
		Assert.Equal(21, rows.Count);
		Assert.Equal("PLAYER 21", rows[0].nameLabel.text);
		Assert.Equal("1002", rows[19].highscoreLabel.text);
		Assert.Equal("YOU", rows[20].nameLabel.text);
		Assert.Equal("22", rows[20].positionLabel.text);
		Assert.Equal("LeaderboardCellBackgroundYOU", rows[20].highlight.spriteName);
	}

	[Fact]
	public void LoginKeepsTheHigherOfTheLocalAndServerScores()
	{
		string data = Game.File(Game.Player(1, 500), Game.Player(2, 300));
		// The connected and numLaunches prefs make the game log in on start without any click. The
		// local 800 beats the server's 500, so the server row is raised to 800.
		Scene scene = Game.Start(facebook: "1", parse: data, prefs: Game.File("numLaunches\tint\t1", "connected\tstring\ttrue", "firstTime\tint\t-50", "highscore\tint\t800"));
		scene.Run("wait 3");
		Assert.Contains("\"highscore\":800", Saved(data, "player1"));
		Assert.Equal("800", Game.Rows(scene).Single(r => r.nameLabel.text == "YOU").highscoreLabel.text);

		// Here the server's 300 beats the local 100, so the prefs take 300 and the server keeps
		// 300.
		Game.Start(facebook: "2", parse: data, prefs: Game.File("numLaunches\tint\t1", "connected\tstring\ttrue", "firstTime\tint\t-50", "highscore\tint\t100")).Run("wait 3");
		Assert.Equal(300, PlayerPrefs.GetInt("highscore"));
		Assert.Contains("\"highscore\":300", Saved(data, "player2"));
	}

	[Fact]
	public void GameOverSubmitsAHigherScore()
	{
		// Player 2 at 5000 keeps player 1 in the second row after the submit, which is why row
		// index 1 is checked.
		string data = Game.File(Game.Player(1, 10), Game.Player(2, 5000));
		Scene scene = Game.Start(facebook: "1", parse: data, prefs: Game.File("numLaunches\tint\t1", "connected\tstring\ttrue", "firstTime\tint\t-50"));
		// After the countdown, one present and then a pipe end the game with a score above 10.
		scene.Run("wait 3", "click Play", "wait 3.2", "enter Presents/0 santa", "enter Pipes/0 santa", "wait 1");
		int best = PlayerPrefs.GetInt("highscore");
		Assert.True(best > 10);
		// The trailing comma makes the match cover the whole number, not just a prefix of it.
		Assert.Contains("\"highscore\":" + best + ",", Saved(data, "player1"));
		Assert.Equal(best.ToString(), Game.Rows(scene)[1].highscoreLabel.text);
	}

	[Fact]
	public void EnabledPromotionBringsInTheSantaTweetSprite()
	{
		// With the promotion enabled the santaTwitter sprite is moved to the origin. With it
		// disabled the sprite stays at y -600.
		Scene scene = Game.Start(facebook: "1", parse: Game.File(Game.Player(1, 10), Promotion));
		scene.Run("wait 0.1", "click Button2", "wait 3");
		Assert.Equal(Vector3.zero, scene.guiManager.santaTwitter.transform.localPosition);

		scene = Game.Start(facebook: "1", parse: Game.File(Game.Player(1, 10), Promotion.Replace("true", "false")));
		scene.Run("wait 0.1", "click Button2", "wait 3");
		Assert.Equal(new Vector3(0f, -600f, 0f), scene.guiManager.santaTwitter.transform.localPosition);
	}

	[Fact]
	public void ConnectAfterNoLogsIn()
	{
		Scene scene = Game.Start(facebook: "5", parse: Game.File(Game.Player(1, 10)));
		// Button1 declines the opening pop-up, and Connect on the menu then logs in afterwards.
		scene.Run("wait 0.1", "click Button1", "wait 0.5", "click Connect", "wait 3");
		Assert.Equal("true", PlayerPrefs.GetString("connected"));
		Assert.False(scene.guiManager.connectRoot.activeSelf);
		Assert.NotNull(ParseUser.CurrentUser);
		Assert.Contains("YOU", Game.Rows(scene).Select(r => r.nameLabel.text));
	}

	[Fact]
	public void LoginButtonStartsTheLoginAsACoroutine()
	{
		Scene scene = Game.Start(facebook: "5", parse: Game.File(Game.Player(1, 10)));
		scene.Run("wait 0.1", "click Button1", "wait 0.5", "click Login", "wait 3");
		// The login runs far enough to load the fake account's Facebook user and create a Parse
		// user.
		Assert.Contains("Loaded facebook user: Robin", Game.output.ToString());
		Assert.NotNull(ParseUser.CurrentUser);
	}

	[Fact]
	public void YesWithoutAFacebookAccountShowsTheErrorAlertOverTheMenu()
	{
		// No Facebook account is given, so the Yes answer has nothing to request.
		Scene scene = Game.Start();
		scene.Run("wait 0.1", "click Button2", "wait 0.5");
		string show = scene.Show();
		Assert.StartsWith("screen: MainMenuScreen", show);
		Assert.Contains("label Title: FACEBOOK REQUEST ERROR?", show);
		Assert.Contains("label Label: OK", show);
		// The error alert shows a single button, centred at x 0.
		Assert.False(scene.popUpManager.button2.gameObject.activeSelf);
		Assert.Equal(0f, scene.popUpManager.button1.transform.localPosition.x);
	}

	[Fact]
	public void UnreachableServerShowsTheLoginErrorAndPlayPrivateReturnsToTheMenu()
	{
		// The data file sits in a random directory that the test never creates, so every server
		// call fails.
		Scene scene = Game.Start(facebook: "7007", parse: Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "parse.jsonl"));
		scene.Run("wait 0.1", "click Button2", "wait 3");
		Assert.Contains("label Title: LOGIN REGISTER ERROR", scene.Show());
		// The first error alert's Button1 leads to a second alert. That alert's Button1 returns to
		// the menu with connected set to false and no alert left.
		scene.Run("click Button1", "wait 1");
		Assert.Contains("label Title: LOGIN ERROR", scene.Show());
		scene.Run("click Button1", "wait 1");
		Assert.Equal("false", PlayerPrefs.GetString("connected"));
		Assert.StartsWith("screen: MainMenuScreen", scene.Show());
		Assert.DoesNotContain("label Title:", scene.Show());
	}

	[Fact]
	public void APlayerOffTheCurrentVersionGetsNoRowAndAnEmptyLeaderboardShowsItsError()
	{
		string prefs = Game.File("numLaunches\tint\t1", "connected\tstring\ttrue", "firstTime\tint\t-50");
		// The only player is moved off the current version, so it gets no row and the leaderboard
		// error alert shows.
		Scene scene = Game.Start(facebook: "1", parse: Game.File(Game.Player(1, 40).Replace("1.0.3", "1.0.2")), prefs: prefs);
		scene.Run("wait 4");
		Assert.Contains("label Title: LEADERBOARD ERROR", scene.Show());
		Assert.Empty(Game.Rows(scene));

		// A new sign-up on a phone whose one-time reset already ran has no version yet.
		scene = Game.Start(facebook: "9", parse: Game.File(Game.Player(1, 40)), prefs: prefs);
		scene.Run("wait 4");
		// The sign-up still lists player 1, so the missing version does not break the leaderboard.
		Assert.Equal(new[] { "PLAYER 1" }, Game.Rows(scene).Select(r => r.nameLabel.text));
	}

	[Fact]
	public void PostScorePostsTheFinalScoreAndTheAnswerTurnsTheUiBackOn()
	{
		// Game.Playing returns a scene already in play.
		Scene scene = Game.Playing(facebook: "5");
		// The short 0.02 s wait catches the post while it is in flight, with the UI camera
		// switched off.
		scene.Run("enter Presents/0 santa", "enter Pipes/0 santa", "wait 2", "click PostScore", "wait 0.02");
		Assert.False(scene.uiCamera.enabled);
		Assert.Contains("progress: Facebook: Posting", Game.output.ToString());
		scene.Run("wait 0.1");
		// The posted message carries the stored high score. Once the answer arrives, the success
		// alert shows and the camera is back on.
		Assert.Matches("facebook: .* highscore of " + PlayerPrefs.GetInt("highscore") + " on ", Game.output.ToString());
		Assert.Contains("alert: Posted Sucessfully", Game.output.ToString());
		Assert.True(scene.uiCamera.enabled);
	}

	[Fact]
	public void TweetScoreLogsInFirstThenTweetsTheScore()
	{
		Scene scene = Game.Playing(twitter: "robin");
		scene.Run("enter Presents/0 santa", "enter Pipes/0 santa", "wait 2", "click TweetScore", "wait 0.2");
		string output = Game.output.ToString();
		// The tweet is searched for only after the login line, so a tweet logged before the login
		// would fail the match.
		int login = output.IndexOf("twitter: logged in as robin");
		Assert.True(login >= 0);
		Assert.Matches("twitter: .* highscore of " + PlayerPrefs.GetInt("highscore") + " on ", output.Substring(login));
		Assert.True(scene.uiCamera.enabled);
	}

	[Fact]
	public void PromoOpensThePromoPageAndPostPostsTheTeaser()
	{
		Scene scene = Game.Start(facebook: "5");
		// Button1 first dismisses the opening pop-up. Promo then opens the promo page, and Post
		// publishes the teaser through Facebook.
		scene.Run("wait 0.1", "click Button1", "click Promo", "click Post", "wait 0.1");
		Assert.Contains("open url: https://twitter.com/", Game.output.ToString());
		Assert.Contains("facebook: Testing Facebook", Game.output.ToString());
	}
}
