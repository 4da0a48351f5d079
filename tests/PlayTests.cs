/*
 * Exercises the game loop: the countdown, score growth, level scrolling and speed-ups, tilt
 * steering, pickups, hazards, game over, pause and debug start. Most tests take a scene already in
 * play from Game.Playing. "enter Name santa" fires the trigger between a level object and the
 * player, "tilt" sets the accelerometer and "wait" advances time. Assertions read fields of the
 * game, level, GUI and clock managers and the text from Show, often at precise times after an
 * event, so the waits form timelines that matter.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void PlayCountsDownFlashesTheTintAtHalfASecondLeftThenPlays()
	{
		Scene scene = Game.Start();
		// Timeline after Play: at 0.5 s the counter shows 3 with fog off, and at 1.5 s it shows 2
		// with the state still none. At 2.6 s the tint is fully opaque, at 3.2 s play has begun
		// with fog on, and at 3.7 s the tint is clear again.
		scene.Run("wait 0.1", "click Button1", "wait 0.1", "click Play", "wait 0.5");
		Assert.Contains("label Counter: 3", scene.Show());
		Assert.False(RenderSettings.fog);
		scene.Run("wait 1");
		Assert.Contains("label Counter: 2", scene.Show());
		Assert.Equal(GameManager.GameState.none, scene.gameManager.currentState);
		scene.Run("wait 1.1");
		Assert.Equal(1f, scene.gameManager.tint.alpha);
		scene.Run("wait 0.6");
		Assert.Equal(GameManager.GameState.playing, scene.gameManager.currentState);
		Assert.True(RenderSettings.fog);
		scene.Run("wait 0.5");
		Assert.Equal(0f, scene.gameManager.tint.alpha);
		Assert.Contains("audio: gameLoop", Game.output.ToString());
	}

	[Fact]
	public void ScoreGrowsWithTheSquareOfPlayTimeWhileTheChimneyScrollsAtTheTargetSpeed()
	{
		Scene scene = Game.Playing();
		float score = scene.gameManager.score, from = scene.gameManager.elapsedTime;
		float y = scene.levelManager.levelRoot.transform.localPosition.y;
		float offset = scene.levelManager.chimneyMaterial.GetTextureOffset("_MainTex").y;
		scene.Run("wait 3");
		float to = scene.gameManager.elapsedTime;
		// The gain equals to² − from², the integral of 2t over the span. For example, from 1 s to
		// 4 s gives 16 − 1 = 15. The extra 0.2 allows for frame steps.
		Assert.InRange(scene.gameManager.score - score, to * to - from * from, to * to - from * from + 0.2f);
		Assert.Equal(Mathf.Floor(scene.gameManager.score).ToString(), scene.guiManager.scoreLabel.text);
		// The base chimney speed is 1.25, with a small tolerance for timing.
		Assert.InRange(scene.levelManager.chimneyMaterialSpeed, 1.25f, 1.2701f);
		Assert.True(scene.levelManager.levelRoot.transform.localPosition.y < y - 10f);
		Assert.NotEqual(offset, scene.levelManager.chimneyMaterial.GetTextureOffset("_MainTex").y);
	}

	[Fact]
	public void LevelEndRewindsTheLevelSpeedsUpAndReloadsTheSections()
	{
		Scene scene = Game.Playing();
		// Entering LevelRoot's Level trigger marks the level's end. The root returns to y 15 and
		// speed becomes 1.25 × 1.1 = 1.375.
		scene.Run("enter Presents/0 santa", "enter Presents/1 santa", "wait 1", "enter Level LevelRoot");
		Assert.Equal(15f, scene.levelManager.levelRoot.transform.localPosition.y);
		Assert.Equal(1.25f * 1.1f, scene.gameManager.speed, 4);
		Assert.True(GameObject.Find("Presents/0").renderer.enabled);
		// After the reload, the third present counts as the first of a fresh set, so no bonus wind
		// starts.
		scene.Run("enter Presents/2 santa");
		Assert.False(scene.gameManager.wind.enableEmission);
	}

	[Fact]
	public void TiltSteersWithinThePanLimitAndTheCameraFollows()
	{
		Scene scene = Game.Playing();
		// A tilt of 0.5 turns right and reaches x ≈ 2 within about a second. A full left tilt
		// holds at the −3 limit, and the camera follows to the same x.
		scene.Run("tilt 0.5", "wait 0.1");
		Assert.True(scene.santa.GetComponent<Animator>().GetBool("turnRight"));
		scene.Run("wait 1");
		Assert.Equal(2f, scene.santa.transform.localPosition.x, 1);
		scene.Run("tilt -1", "wait 2");
		Assert.Equal(-3f, scene.santa.transform.localPosition.x, 3);
		Assert.Equal(-3f, scene.gameManager.camera.transform.position.x, 1);
		// PushDown is called through Engine.Run, and 0.4 s later the player sits at y −1.
		Engine.Run(() => scene.gameManager.accelerometerPaning.PushDown());
		scene.Run("wait 0.4");
		Assert.Equal(-1f, scene.santa.transform.localPosition.y);
	}

	[Fact]
	public void PresentsStandEvenlyAlongTheirSectionsPath()
	{
		Game.Start();
		Transform section = GameObject.Find("Presents").transform;
		// Three presents stand one unit apart, going down from the section's position.
		Assert.Equal(3, section.GetComponent<SectionScore>().presents.Count);
		for (int i = 0; i < 3; i++)
			Assert.Equal(section.position + new Vector3(0f, -i, 0f), GameObject.Find("Presents/" + i).transform.position);
	}

	[Fact]
	public void EachPresentGivesThirtyAndTheWholeSectionDoublesItWithASpeedUp()
	{
		Scene scene = Game.Playing();
		float score = scene.gameManager.score;
		scene.Run("enter Presents/0 santa");
		// Each present scores 30. Completing all three gives 3 × 30 plus 90 more, 180 in total,
		// and turns on the wind.
		Assert.Equal(score + 30f, scene.gameManager.score);
		Assert.False(GameObject.Find("Presents/0").renderer.enabled);
		scene.Run("enter Presents/1 santa", "enter Presents/2 santa");
		Assert.Equal(score + 180f, scene.gameManager.score);
		Assert.True(scene.gameManager.wind.enableEmission);
		scene.Run("wait 1");
		// During the speed-up the chimney runs at about 1.55, up from 1.25, and the wind stops
		// within the following 3 s.
		Assert.InRange(scene.levelManager.chimneyMaterialSpeed, 1.55f, 1.5701f);
		scene.Run("wait 3");
		Assert.False(scene.gameManager.wind.enableEmission);

		// The level's end reloads the sections: what was earned toward a bonus before it is dropped.
		scene.Run("enter Presents/0 santa", "enter Level LevelRoot");
		score = scene.gameManager.score;
		// The full set after the reload again gives exactly 180, so the present taken before the
		// reload counts toward nothing.
		scene.Run("enter Presents/0 santa", "enter Presents/1 santa", "enter Presents/2 santa");
		Assert.Equal(score + 180f, scene.gameManager.score);
	}

	[Fact]
	public void TwoCoalHitsMarkCrossesAndTheThirdEndsTheGame()
	{
		Scene scene = Game.Playing();
		// Each coal hit lights one cross 0.4 s later. The state stays playing until the third hit,
		// which ends the game at once.
		scene.Run("enter Coal/0 santa", "wait 0.4");
		Assert.Equal(1f, scene.guiManager.cross1.alpha);
		Assert.Equal(0f, scene.guiManager.cross2.alpha);
		Assert.Equal(Vector3.one, scene.guiManager.coal1.transform.localScale);
		scene.Run("enter Coal/1 santa", "wait 0.4");
		Assert.Equal(1f, scene.guiManager.cross2.alpha);
		Assert.Equal(GameManager.GameState.playing, scene.gameManager.currentState);
		scene.Run("enter Coal/2 santa");
		Assert.Equal(GameManager.GameState.gameOver, scene.gameManager.currentState);
	}

	[Fact]
	public void CogsFlyToTheClockAndTheThirdStartsTheMultiplierUntilItsDurationEnds()
	{
		Scene scene = Game.Playing();
		scene.Run("enter Cogs/0 santa", "wait 0.2");
		// A cog in flight is placed between x 1 and just short of the clock face. By 0.5 s it is
		// gone and the first cog icon is lit.
		float x = GameObject.Find("InGameScreen/FlyingCog(Clone)").transform.position.x;
		Assert.InRange(x, 1f, scene.guiManager.clockFace.transform.position.x - 1f);
		scene.Run("wait 0.3");
		Assert.Null(GameObject.Find("InGameScreen/FlyingCog(Clone)"));
		Assert.Equal(1f, scene.guiManager.cog1.alpha);
		Assert.Equal(0f, scene.guiManager.cog2.alpha);
		scene.Run("enter Cogs/1 santa", "enter Cogs/2 santa", "wait 2");
		// The third cog raises the multiplier from 4 to 8, shows the clock face and multiplier,
		// and lifts the chimney speed to about 1.75.
		Assert.Equal(8f, scene.gameManager.scoreMultiplier);
		Assert.Equal(1f, scene.guiManager.clockFace.alpha);
		Assert.Equal(1f, scene.guiManager.multiplier.alpha);
		Assert.InRange(scene.levelManager.chimneyMaterialSpeed, 1.75f, 1.7701f);
		scene.Run("wait 9");
		// After the boost's duration, about 11 s after the third cog, the multiplier drops back to
		// 4 and the clock face hides.
		Assert.Equal(4f, scene.gameManager.scoreMultiplier);
		Assert.False(scene.clockManager.isMultiplying);
		Assert.Equal(0f, scene.guiManager.clockFace.alpha);

		// A restart ends the boost and its timer, so a new boost runs its full duration.
		scene.Run("enter Cogs/0 santa", "enter Cogs/1 santa", "enter Cogs/2 santa", "wait 2", "enter Pipes/0 santa", "wait 2", "click Restart", "wait 3.2");
		// The multiplier is still 8 after 4 s, so the earlier boost's timer did not carry past the
		// restart.
		scene.Run("enter Cogs/0 santa", "enter Cogs/1 santa", "enter Cogs/2 santa", "wait 4");
		Assert.Equal(8f, scene.gameManager.scoreMultiplier);
	}

	[Fact]
	public void PipeKillsAtOnceUnderWhiteSoot()
	{
		Scene scene = Game.Playing();
		// A pipe ends the game on contact and sets the soot overlay to the white texture.
		scene.Run("enter Pipes/0 santa");
		Assert.Equal(GameManager.GameState.gameOver, scene.gameManager.currentState);
		UITexture soot = scene.guiManager.soot.GetComponent<UITexture>();
		Assert.Same(scene.guiManager.whiteSoot, soot.mainTexture);
		scene.Run("wait 1");
		Assert.Contains("texture Soot", scene.Show());
		// One second later the soot sheet's texture offset stands at x 0.5, y 0.625.
		Vector2 frame = soot.material.GetTextureOffset("_MainTex");
		Assert.Equal(0.5f, frame.x);
		Assert.Equal(0.625f, frame.y);
	}

	[Fact]
	public void TntExplodesThenKillsASecondLaterUnderBlackSootScoringThirtyOnce()
	{
		Scene scene = Game.Playing();
		float score = scene.gameManager.score;
		// At contact the score does not change, the player is hidden and the TNT's particles play.
		// Play continues through 0.9 s and has ended by 1.1 s.
		scene.Run("enter Tnt/0 santa");
		Assert.Equal(score, scene.gameManager.score);
		Assert.False(scene.santa.activeSelf);
		Assert.True(GameObject.Find("Tnt/0").particleSystem.isPlaying);
		scene.Run("wait 0.9");
		Assert.Equal(GameManager.GameState.playing, scene.gameManager.currentState);
		scene.Run("wait 0.2");
		Assert.Equal(GameManager.GameState.gameOver, scene.gameManager.currentState);
		Assert.Same(scene.guiManager.blacksoot, scene.guiManager.soot.GetComponent<UITexture>().mainTexture);
		// The final score lies 30 to 40 above the start, the one 30 plus what play time added
		// during the fuse.
		Assert.InRange(float.Parse(scene.guiManager.finalScore.text), score + 30f, score + 40f);
	}

	[Fact]
	public void GameOverKeepsTheHighScoreWithItsCaptionAndALowerScoreDoesNot()
	{
		Scene scene = Game.Playing();
		// One present before the pipe guarantees at least 30, which becomes the stored best. The
		// game-over screen shows the high score caption and moves its pieces to their
		// destinations.
		scene.Run("enter Presents/0 santa", "enter Pipes/0 santa", "wait 2");
		Assert.StartsWith("screen: GameOverScreen", scene.Show());
		int best = PlayerPrefs.GetInt("highscore");
		Assert.True(best >= 30);
		Assert.Equal(1f, scene.guiManager.highScoreCaption.alpha);
		Assert.Equal(scene.guiManager.oopsDestination, scene.guiManager.oops.transform.localPosition);
		Assert.Equal(scene.guiManager.restartDestination, scene.guiManager.gameOverRestartButton.transform.localPosition);
		Assert.Equal(1f, scene.guiManager.lighting.alpha);
		// Restart clears the final score label. The next game ends on a pipe with no pickups and
		// scores less, so the stored best stays and the caption hides.
		scene.Run("click Restart", "wait 0.1");
		Assert.Equal("0", scene.guiManager.finalScore.text);
		scene.Run("wait 3.2", "enter Pipes/1 santa");
		Assert.Equal(best, PlayerPrefs.GetInt("highscore"));
		Assert.Equal(0f, scene.guiManager.highScoreCaption.alpha);
	}

	[Fact]
	public void PauseHoldsTheGameAndResumeCountsDownWithInvincibility()
	{
		Scene scene = Game.Playing();
		// The score is read after the pause settles, and one second later it has not moved.
		scene.Run("click Pause", "wait 0.1");
		float score = scene.gameManager.score;
		scene.Run("wait 1");
		Assert.StartsWith("screen: PauseScreen", scene.Show());
		Assert.Equal(score, scene.gameManager.score);
		// Half a second into resuming, a coal contact is ignored and logged as no contact. The
		// player's collider is back on by 1.6 s, and the state is still playing by 3.2 s.
		scene.Run("click Resume", "wait 0.5", "enter Coal/0 santa");
		Assert.Contains("no contact: 0 and santa", Game.output.ToString());
		scene.Run("wait 1.1");
		Assert.True(scene.santa.GetComponent<Collider>().enabled);
		scene.Run("wait 1.6");
		Assert.Equal(GameManager.GameState.playing, scene.gameManager.currentState);
		// Leaving for the main menu from pause sets the state back to none.
		scene.Run("click Pause", "click MainMenu", "wait 0.5");
		Assert.StartsWith("screen: MainMenuScreen", scene.Show());
		Assert.Equal(GameManager.GameState.none, scene.gameManager.currentState);
	}

	[Fact]
	public void DebugModeGoesStraightIntoPlayWithTheFpsLabel()
	{
		// Debug mode skips the menu and the Facebook prompt, goes straight into play, and shows
		// the FPS label.
		Scene scene = Game.Start(debug: true);
		scene.Run("wait 1");
		Assert.Equal(GameManager.GameState.playing, scene.gameManager.currentState);
		Assert.DoesNotContain("CONNECT TO FACEBOOK", scene.Show());
		Assert.Contains("label FPS: FPS: 60", scene.Show());
	}
}
