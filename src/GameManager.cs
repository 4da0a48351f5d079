/*
 * Keeps the game's state (none, playing, paused or gameOver) and coordinates the other managers.
 * StartGame resets values and runs the intro; outside debug the Counter then counts down. Its
 * half-second event shows the tint, and its end event fades the tint, starts the level and enters
 * playing. While playing, Update grows the score and eases the chimney speed toward a target
 * chosen by the clock bonus or SpeedUp. Three coal hits or a collision lead to GameOver, which
 * stores the high score in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour 
{
	public LevelManager levelManager;
	public GuiManager guiManager;
	public ViewManager viewManager;
	public SoundManager soundManager;		
	public UserManager userManager;
	public SocialManager socialManager;
	public AccelerometerPaning accelerometerPaning;
	public ClockManager clockManager;
	public GameObject player;
	public new Camera camera;
	public GameObject environment;
	public GameObject introCamera;
	public Level level;
	public ParticleSystem wind;
	public UISprite tint;
	public Counter counter;
	
	/// <summary>
	/// In debug mode the intro camera and countdown are skipped and play begins at once.
	/// </summary>
	public bool isDebug;
	/// <summary>
	/// 4 is the base value; Update treats anything above 4 as the clock bonus, which raises speed
	/// and turns on the wind.
	/// </summary>
	public float scoreMultiplier;
	
	public float elapsedTime;
	public float score;
	public float constantMultiplier;
	/// <summary>
	/// Coal hits in this run; the third ends the game.
	/// </summary>
	private int numCoalHit;
	public bool shouldGotoLeaderboard;
	private bool speedUp;
	/// <summary>
	/// The speed that chimneyMaterialSpeed steps toward on each playing frame.
	/// </summary>
	private float targetSpeed;	
	
	public float cogSpeed;
	public float speed;
	public float presentStringSpeed;
	
	public enum GameState { none, playing, gameOver, paused }
	public GameState currentState; 


	/// <summary>
	/// Paired with OnDisable so the counter holds no handlers while this component is disabled.
	/// </summary>
	void OnEnable()
	{
		speedUp = false;
		shouldGotoLeaderboard = false;
		
		counter.OnTimeEnd += CounterFinished;
		counter.OnHalfSecondLeft += OnHalfSecondLeft;
	}
	
	void OnDisable()
	{
		counter.OnTimeEnd -= CounterFinished;
		counter.OnHalfSecondLeft -= OnHalfSecondLeft;
	}

	void Awake()
	{
		Application.targetFrameRate = 60;
		StartCoroutine(soundManager.PlayMenuMusic(soundManager.appIntro, soundManager.menuLoop, 1f, 2f));
		StartCoroutine(soundManager.PlaySound(soundManager.hoDiddyHo, 1f ));
		// Start later looks up the root object named Environment, which comes from this additively
		// loaded scene.
		Application.LoadLevelAdditive("Environment");
	}	
			
	void Start ()
	{	
		environment = GameObject.Find("Environment");
		Debug.Log (environment);
		levelManager.ResetPlayerPosition ();
		targetSpeed = 1.25f;
		guiManager.cross1.alpha = 0;
		guiManager.cross2.alpha = 0;
		guiManager.cross3.alpha = 0;
		clockManager.Reset ();			
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		numCoalHit = 0;
		guiManager.ShowInGameUI(false);
		viewManager.StartGame();
		// While the state is none, Update zeroes score, time and multiplier every frame until play
		// starts.
		currentState = GameState.none;
		if (isDebug) StartGame();
	}
	
	public void StartGame()
	{
		Debug.Log("Starting Game");
		
		score = 0f;
		elapsedTime = 0f;
		scoreMultiplier = 4f;
		level.Restart();
		constantMultiplier = 0.5f;
		guiManager.UpdateScore(score);
		cogSpeed = 1.75f;
		presentStringSpeed = 1.55f;
		speed = 1.25f;
		
		StopCoroutine ("LoopGameMusic");
		levelManager.ResetPlayerPosition();
		player.SetActive(true);
		clockManager.Reset ();
		StartCoroutine(soundManager.PlaySound(soundManager.button));
		
		if (soundManager.appIntro.isPlaying)
		{		
			StartCoroutine(soundManager.AnimateVolumeToStop(soundManager.appIntro, 0.2f));
		}
		
		if (soundManager.menuLoop.isPlaying)
		{		
			StartCoroutine(soundManager.AnimateVolumeToStop(soundManager.menuLoop, 0.2f));
		}	
		
		soundManager.StopAllMenuMusic ();
		
		guiManager.ShowInGameUI (false);
		
		guiManager.cross1.alpha = 0;
		guiManager.cross2.alpha = 0;
		guiManager.cross3.alpha = 0;				
		numCoalHit = 0;		
		targetSpeed = 1.25f; 
		
		// The intro runs as a coroutine, so StartGame returns before the playing state is set.
		StartCoroutine (StartIntro());			
	}
	
	IEnumerator StartIntro()
	{
		score = 0f;
		elapsedTime = 0f;
	
		guiManager.Reset();
		viewManager.GotoScreen(viewManager.inGameScreen);
		
		// Outside debug, playing is set later, when the counter's end event reaches HideTint.
		if (!isDebug) 
		{
			introCamera.SetActive(true);		
			environment.SetActive (true);
			counter.Restart ();
		}

		if (isDebug)
		{
			currentState = GameState.playing;
			levelManager.StartLevel();
			guiManager.ShowInGameUI(true);
		}

		StopCoroutine ("LoopGameMusic");
		
		StartCoroutine (soundManager.GameIntroMusic());
		
		// In debug the game is already playing here, so any score and time gained in these 3
		// seconds is wiped below.
		yield return new WaitForSeconds(3);
		
		StartCoroutine (soundManager.PlaySound (soundManager.letsGo, 1f));
		
		introCamera.SetActive(false);
		environment.SetActive (false);
		wind.enableEmission = false;
		soundManager.Stop (soundManager.menuLoop);
		soundManager.Stop (soundManager.appIntro);



		Debug.Log ("Elapsed Time: " + elapsedTime);
		Debug.Log ("Score" + score);
		elapsedTime = 0f;
		score = 0;
		scoreMultiplier = 4f;
	}
	
	public void CollectedCog()
	{
		StartCoroutine (soundManager.PlaySound (soundManager.cogSound, 1f));
		// Converts the player's world position to a screen point so the GUI cog animation starts
		// over the player.
		guiManager.AnimateCog (camera.WorldToScreenPoint(player.transform.position));
	}
	
	public void Pause()
	{
		viewManager.GotoScreen (viewManager.pauseScreen);
		currentState = GameState.paused;		
		counter.Pause ();
	}
	
	/// <summary>
	/// Outside debug the counter restarts from a full cycleTime, and playing resumes only when it
	/// ends.
	/// </summary>
	public void Resume()
	{		
		levelManager.Resume();
		viewManager.GotoScreen (viewManager.inGameScreen);
		
		if (!isDebug)
		{
			counter.Restart();	
		}
		
		if (isDebug)
		{
			levelManager.StartLevel();
			currentState = GameState.playing;
		}
		
	}
	
	public void RemovePlayer()
	{
		player.SetActive(false);
	}
	
	public void GameOver()
	{
		wind.enableEmission = false;
		soundManager.Stop (soundManager.clockSound);
		currentState = GameState.gameOver;
		player.SetActive(false);	

		// GetInt gives 0 for a missing key, so any first score above 0 counts as a high score. The
		// score is truncated, so 123.9 becomes 123.
		if (PlayerPrefs.GetInt("highscore") < (int)score)
		{
			PlayerPrefs.SetInt ("highscore", (int)score);
			if (PlayerPrefs.GetString("connected") == "true")
				StartCoroutine (userManager.SubmitHighscore ((int)score));
			guiManager.ShowHighscore(true);
		} else 
		{
			int curHighscore = PlayerPrefs.GetInt ("highscore");
			// When the connected preference is "true", the stored best is submitted even though
			// this run did not beat it.
			if (PlayerPrefs.GetString ("connected") == "true")
				StartCoroutine(userManager.SubmitHighscore ( curHighscore ));

			guiManager.ShowHighscore (false);			
		}
		
		Debug.Log ("Highscore: " + PlayerPrefs.GetInt("highscore"));
		
		GotoGameOverScreen();
	}
	
	void GotoGameOverScreen() 
	{
		StartCoroutine (guiManager.AnimateGameOver());
		viewManager.GotoScreen (viewManager.gameOverScreen);
		guiManager.UpdateFinalScore( Mathf.Round(score) );
	}
	
	public void AddScore(float i)
	{
		score += i;
	}
	
	/// <summary>
	/// Each of the first three hits pulses its coal icon to 1.3 scale over 0.2 s, and its
	/// oncomplete callback shrinks the icon back and shows its cross. The third hit also calls
	/// GameOver at once. Later hits only play the coal sound.
	/// </summary>
	public void HitCoal()
	{
		StartCoroutine(soundManager.PlaySound (soundManager.coalSound, 1f));
		
		numCoalHit++;
		 
		if (numCoalHit == 1)
		{
			StartCoroutine(soundManager.PlaySound(soundManager.careful, 1f));
			iTween.ScaleTo(guiManager.coal1.gameObject, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.3f), "time", 0.2f, 
                "easetype", iTween.EaseType.linear, "oncomplete", "Coal1Complete", "oncompletetarget", gameObject));
		} else if (numCoalHit == 2) 
		{
			StartCoroutine(soundManager.PlaySound(soundManager.careful, 1f));
			iTween.ScaleTo(guiManager.coal2.gameObject, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.3f), "time", 0.2f,
                "easetype", iTween.EaseType.linear, "oncomplete", "Coal2Complete", "oncompletetarget", gameObject));
		} else if (numCoalHit == 3) 
		{
			StartCoroutine (soundManager.PlaySound (soundManager.ohNo, 1f));
            iTween.ScaleTo(guiManager.coal3.gameObject, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.3f), "time", 0.2f,
                "easetype", iTween.EaseType.linear, "oncomplete", "Coal3Complete", "oncompletetarget", gameObject));
			GameOver();
		}	
	}
	
	void Coal1Complete()
	{
        iTween.ScaleTo(guiManager.coal1.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.1f, "easetype", iTween.EaseType.linear));
		guiManager.cross1.alpha = 1;
	}
	
	void Coal2Complete()
	{
        iTween.ScaleTo(guiManager.coal2.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.1f, "easetype", iTween.EaseType.linear));
        guiManager.cross2.alpha = 1;
	}
	
	void Coal3Complete()
	{
        iTween.ScaleTo(guiManager.coal3.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.1f, "easetype", iTween.EaseType.linear));
		guiManager.cross3.alpha = 1;
	}
	
	/// <summary>
	/// Splits a number into decimal digits, most significant first: 405 gives [4, 0, 5], and 0 or a
	/// negative number gives an empty array.
	/// </summary>
	private int[] SplitInt( int num )
	{
		System.Collections.Generic.List<int> intList = new System.Collections.Generic.List<int>();
		
		while ( num > 0) {
			intList.Add ( (num % 10) );
			num /= 10;
		}
		
		intList.Reverse ();
		return intList.ToArray();
	}
	
	/// <summary>
	/// Many of these resets are repeated in StartGame, which is called last, after the level is
	/// reset.
	/// </summary>
	public void Restart()
	{
		Debug.Log ("Restarting");		
		cogSpeed = 1.75f;
		presentStringSpeed = 1.55f;
		speed = 1.25f;
		targetSpeed = 1.25f;
		speedUp = false;
		scoreMultiplier = 4f;
		soundManager.StopGameMusic ();
		levelManager.ResetPlayerPosition ();
		player.SetActive(true);
		guiManager.cross1.alpha = 0;
		guiManager.cross2.alpha = 0;
		guiManager.cross3.alpha = 0;
		clockManager.Reset ();			
		numCoalHit = 0;
		guiManager.UpdateFinalScore(0);
		score = 0f;
		guiManager.UpdateScore (score);
		elapsedTime = 0f;		
		levelManager.ResetLevel();					
		StartGame();
	}
	
	public void BackFromOptions()
	{
		if (currentState == GameState.paused)
		{
			viewManager.GotoScreen(viewManager.pauseScreen);
		} else 
		{
			GotoMainMenu();
		}
	}
	
	/// <summary>
	/// Only sets shouldGotoLeaderboard and asks UserManager to refresh; no screen change happens
	/// here.
	/// </summary>
	public void GotoLeaderboard()
	{
		StartCoroutine (soundManager.PlaySound (soundManager.button));
		
		shouldGotoLeaderboard = true;
		userManager.RefreshLeaderboard();
	}
	
	public void GotoHowToPlay()
	{		
		StartCoroutine (soundManager.PlaySound (soundManager.button));
		viewManager.GotoScreen(viewManager.howToPlay);
		StartCoroutine(guiManager.AnimateHowToPlay());		
	}
	
	public void GotoMainMenu()
	{	
		soundManager.StopGameMusic();
		// Coming from a paused or finished game, the menu loop starts again; otherwise only the
		// button sound plays.
		if (currentState == GameState.paused || currentState == GameState.gameOver)
		{
			StartCoroutine (soundManager.PlayDelayed(soundManager.menuLoop, 1f, 0.5f));
		} else 
		{
			StartCoroutine (soundManager.PlaySound (soundManager.button));	
		}
		
		score = 0f;
		guiManager.UpdateScore(score);
		
		levelManager.ResetLevel();			
		viewManager.GotoScreen (viewManager.mainMenuScreen);		
		
		StartCoroutine (AnimateMainMenu());
	}
	
	IEnumerator AnimateMainMenu()
	{
		StartCoroutine(guiManager.AnimateMainMenu());
		yield return new WaitForSeconds(0.5f);		
	}
	
	public void CounterFinished()
	{
		StartCoroutine (HideTint(0.1f));
	}
	
	/// <summary>
	/// Fades the tint from 1 to 0 over 0.3 s through SetTintAlpha, then starts the level and enters
	/// playing.
	/// </summary>
	IEnumerator HideTint(float delay)
	{
		yield return new WaitForSeconds(delay);
        iTween.ValueTo(tint.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, 
            "onupdate", "SetTintAlpha", "onupdatetarget", gameObject));
		levelManager.StartLevel();
		
		currentState = GameState.playing;
		
		guiManager.ShowInGameUI(true);
	}
	
	/// <summary>
	/// Makes the tint fully opaque just before the countdown ends, so HideTint can fade it out.
	/// </summary>
	public void OnHalfSecondLeft()
	{
		tint.alpha = 1f;
	}

    void SetTintAlpha(float alpha)
    {
        tint.alpha = alpha;
    }
	
	/// <summary>
	/// Any call ends the game, whatever collider is passed.
	/// </summary>
	void playerCollision(Collider col)
	{
		GameOver ();
	}
	
	public void PostScore()
	{
		socialManager.PostScore((int)score);
	}
		
	public void TweetScore()
	{
		socialManager.TweetScore((int)score);
	}
	
	public void SpeedUp(bool enable)
	{
		if (enable) 
		{
			wind.enableEmission = true;
		} else 
		{
			wind.enableEmission = false;
		}		
		speedUp = enable;
	}
	
	void Update()
	{
	    if (currentState == GameState.playing)
	    {
            elapsedTime += Time.deltaTime;           
            Debug.Log("Score multiplier: " +scoreMultiplier);
            // The rate grows with elapsed time. With constant 0.5 and multiplier 4 it is 2t points
            // per second, giving about 100 points after 10 s and 400 after 20 s.
            score = score + (elapsedTime * Time.deltaTime * (constantMultiplier * scoreMultiplier));

            if (scoreMultiplier > 4f)
            {
                wind.enableEmission = true;
                targetSpeed = cogSpeed;

            } else
            {
                if (speedUp)
                {
                    targetSpeed = presentStringSpeed;
                } else
                {
                    wind.enableEmission = false;
                    targetSpeed = speed;
                }        
            }
            
            // Speed rises 0.03 per frame when below target and falls 0.02 when more than 0.02
            // above it, so it settles within 0.02 above target. Going from 1.25 to a cog speed of
            // 1.75 takes 17 frames.
            if (levelManager.chimneyMaterialSpeed < targetSpeed)
            {
                levelManager.chimneyMaterialSpeed += 0.03f;
            }
            else if (levelManager.chimneyMaterialSpeed > targetSpeed + 0.02f)
            {
                levelManager.chimneyMaterialSpeed -= 0.02f;
            }

	        // The label must hold an integer string; it is rewritten only when the floored score
	        // changes.
	        if ( int.Parse(guiManager.scoreLabel.text) != Mathf.Floor(score) )
	        {
                guiManager.scoreLabel.text = Mathf.Floor(score).ToString();
            }
        } else if (currentState != GameState.playing && currentState != GameState.paused && currentState != GameState.gameOver)
	    {
            // Only the none state reaches this branch.
            score = 0f;
            elapsedTime = 0f;
            scoreMultiplier = 4f;
        }
	}

}
