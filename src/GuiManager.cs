/*
 * Runs the game's UI screens (main menu, how-to-play, in-game HUD and game-over panel). Most
 * methods first put sprites back to a start state, then play iTween moves, scales and value tweens
 * from coroutines, with short waits between them. Each value tween reports its steps back to this
 * object by the name of a private callback, such as ClockAlpha or SetButtonAlpha, so renaming one
 * of those methods stops its tween from updating anything. Callers start the IEnumerator methods
 * with StartCoroutine. Start and Reset clear the shared alpha state of the cog counter, the
 * multiplier and the clock, and sound cues run as coroutines on the shared SoundManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiManager : MonoBehaviour {
	
	public GameObject connectRoot;
	
	public UILabel scoreLabel;
	public UISprite highScoreCaption;
	public SoundManager soundManager;
	
	public Camera guiCamera;
	
	public UserManager userManager;
	
	public UILabel FPSLabel;
	public UILabel levelSpeedLabel;
	public UILabel finalScore;
	
	public UISprite cog1;
	public UISprite cog2;
	public UISprite cog3;
	public GameObject cogPrefab;
	
	public GameObject inGameScreen;
	public UISprite coal1;
	public UISprite coal2;
	public UISprite coal3;
	public UISprite cross1;
	public UISprite cross2;
	public UISprite cross3;
	public UISprite clockFace;
	public UISprite multiplier;
	public GameObject clockRoot;
	
	public Transform mainMenuSanta;
	public GameObject snow;
	public UISprite playCaption;
	public UISprite playButton;
	/// <summary>
	/// Final width that the play button grows to from 206 in AnimateMainMenu; howToPlayWidth and
	/// leaderboardWidth do the same for their buttons.
	/// </summary>
	public float playButtonWidth;
	public UISprite howToPlayCaption;
	public UISprite howToPlayButton;
	public float howToPlayWidth;
	public UISprite leaderboardCaption;
	public UISprite leaderboardButton;
	public float leaderboardWidth;
	
	public UISprite redBackground;
	public UISprite santaHands;
	public UISprite santaHead;
	/// <summary>
	/// Local position Santa's head moves to at the end of AnimateHowToPlay, starting from
	/// headStartPosition.
	/// </summary>
	public Vector3 headDestination;
	public Vector3 headStartPosition;
	public UISprite instruction1;
	public UISprite instruction2;
	public UISprite instruction3;
	public UISprite instruction4;
	public UISprite instruction5;
	public UISprite instruction6;
	public GameObject backButton;
	
	public GameObject ShareRoot; 
	/// <summary>
	/// Start overwrites this field and shareRootStartPos with fixed values, so values set in the
	/// inspector for these two are not used.
	/// </summary>
	public Vector3 shareRootDestination;
	public Vector3 shareRootStartPos;
	
	public Vector3 oopsStartPos;
	public Vector3 oopsDestination;
	public GameObject oops;
	
	public Vector3 scoreBackgroundStartPos;
	public Vector3 scoreBackgroundDestination;
	public GameObject scoreBackground;
	
	public UISprite lighting;
	
	public GameObject gameOverRestartButton;
	public Vector3 restartStartPos;
	public Vector3 restartDestination;
	
	public GameObject gameOverLeaderboardButton;
	public Vector3 leaderBoardStartPos;
	public Vector3 leaderBoardDestination;
	
	public GameObject gameOverMainMenuButton;
	public Vector3 mainMenuStartPos;
	public Vector3 mainMenuDestination;
	
	public bool santaPromoActive;
	public GameObject pauseButton;
	
	/// <summary>
	/// Animated soot overlay: SootColour chooses its texture, and AnimateGameOver plays it.
	/// </summary>
	public AnimatedTextureExtendedUV soot;
	public Texture whiteSoot;
	public Texture blacksoot;
	
	public GameObject santaTwitter;
	
	/// <summary>
	/// Hides the cog counter, multiplier and clock for a new run; unlike Start, it leaves the coal,
	/// crosses and menu elements as they are.
	/// </summary>
	public void Reset(){
		clockFace.alpha = 0;
		clockRoot.SetActive(false);
		cog1.alpha = 0;
		cog2.alpha = 0;
		cog3.alpha = 0;
		multiplier.alpha = 0;
	}
	
	/// <summary>
	/// Puts each animated element in its hidden or off-screen start state, so that the first menu,
	/// how-to-play and game-over animations begin from known positions.
	/// </summary>
	void Start () {
		
		clockFace.alpha = 0;
		clockRoot.SetActive(false);
		cog1.alpha = 0;
		cog2.alpha = 0;
		cog3.alpha = 0;
		multiplier.alpha = 0;
		coal1.alpha = 1;
		coal2.alpha = 1;
		coal3.alpha = 1;
		
		cross1.alpha = 0;
		cross2.alpha = 0;
		cross3.alpha = 0;
		santaHead.alpha = 0;
		highScoreCaption.alpha = 0;
		playCaption.transform.localScale = Vector3.zero;
		howToPlayCaption.transform.localScale = Vector3.zero;
		santaHands.alpha = 0;
		santaHead.transform.localPosition = headStartPosition;
		leaderboardCaption.transform.localScale = Vector3.zero;
		// The share panel starts above the screen at y 200 and later slides down to y -194.2112 in
		// AnimateGameOver.
		shareRootDestination = new Vector3(115.874f,-194.2112f,0);
		shareRootStartPos = new Vector3(115.874f,200f,0);
		ShareRoot.transform.localPosition = shareRootStartPos;
		oops.transform.localPosition  = oopsStartPos;
		scoreBackground.transform.localPosition = scoreBackgroundStartPos;
		lighting.alpha = 0;
		connectRoot.SetActive(false);
		
	}
	
	/// <summary>
	/// Stores the connected flag before logging in so the choice persists across sessions.
	/// </summary>
	public void ConnectLeaderboard(){
		PlayerPrefs.SetString("connected","true");
		connectRoot.SetActive(false);
		// LoadUser runs as a coroutine owned by this component, so it stops if this object is
		// disabled or destroyed.
		StartCoroutine(userManager.LoadUser());
	}
	
	/// <summary>
	/// Only the exact strings "black" and "white" show the soot overlay with the matching texture;
	/// any other value, null included, hides it.
	/// </summary>
	public void SootColour(string col){
		if(col == "black"){
			soot.gameObject.SetActive(true);
			soot.gameObject.GetComponent<UITexture>().mainTexture = blacksoot;
		}else if(col == "white"){
			soot.gameObject.SetActive(true);
			soot.gameObject.GetComponent<UITexture>().mainTexture = whiteSoot;
		}else{
			soot.gameObject.SetActive(false);
		}
	}
	
	public void AnimateSantaTweet(){
		Debug.Log("Animating santa tweet sprite");
		// Moves the sprite to its parent's local origin over half a second.
		iTween.MoveTo(santaTwitter.gameObject,iTween.Hash("position",Vector3.zero,"time",0.5f,"islocal",true));
	}
	
	/// <summary>
	/// After a 0.3 s wait, shows num cogs and bounces the newest one; num 3 also fades and pops in
	/// the multiplier, and num 0 fades the cogs and multiplier out together. For example, num 2
	/// shows cog1 and cog2, scales cog2 to 1.5 (TweenCog2Back then returns it to 1) and hides cog3.
	/// Values outside 0 to 3 change nothing after the wait.
	/// </summary>
	public IEnumerator ShowCog(int num){
		
		yield return new WaitForSeconds(0.3f);
		
		if(num == 0){
			// Fades from 1 to 0; UpdateAllAlpha applies each step to all three cogs and the
			// multiplier at once.
			iTween.ValueTo(multiplier.gameObject,iTween.Hash("from",1f,"to",0f,"time",0.2f,"easetype",iTween.EaseType.easeInOutBounce,"onupdate","UpdateAllAlpha","onupdatetarget",gameObject));
			
		}else if(num == 1){
			cog1.alpha = 1;
			iTween.ScaleTo(cog1.gameObject,iTween.Hash("scale",new Vector3(1.5f,1.5f,1f),"time",0.1f,"easetype",iTween.EaseType.easeInOutBounce,"oncomplete","TweenCog1Back","oncompletetarget",gameObject));
			cog2.alpha = 0;
			cog3.alpha = 0;	
		}else if(num == 2){
			cog1.alpha = 1;
			cog2.alpha = 1;
			iTween.ScaleTo(cog2.gameObject,iTween.Hash("scale",new Vector3(1.5f,1.5f,1f),"time",0.1f,"easetype",iTween.EaseType.easeInOutBounce,"oncomplete","TweenCog2Back","oncompletetarget",gameObject));
			cog3.alpha = 0;
		}else if(num == 3){
			cog1.alpha = 1;
			cog2.alpha = 1;
			cog3.alpha = 1;
			iTween.ScaleTo(cog3.gameObject,iTween.Hash("scale",new Vector3(1.5f,1.5f,1f),"time",0.1f,"easetype",iTween.EaseType.easeInOutBounce,"oncomplete","TweenCog3Back","oncompletetarget",gameObject));
			// Alpha and scale tweens on the multiplier run at the same time; the scale overshoots
			// to 1.3, and MultiplierComplete brings it back to 1.
			iTween.ValueTo(multiplier.gameObject,iTween.Hash("from",0f,"to",1f,"time",0.3f,"easetype",iTween.EaseType.easeInOutBounce,"onupdate","MultiplierAlpha","onupdatetarget",gameObject));
			iTween.ScaleTo(multiplier.gameObject,iTween.Hash("scale",new Vector3(1.3f,1.3f,1.3f),"time",0.3f,"easetype",iTween.EaseType.easeInOutBounce,"oncomplete","MultiplierComplete","oncompletetarget",gameObject));
		}
		
	}
	
	/// <summary>
	/// Value-tween callback used by the num 0 case of ShowCog.
	/// </summary>
	void UpdateAllAlpha(float alpha){
		cog1.alpha = alpha;
		cog2.alpha = alpha;
		cog3.alpha = alpha;
		multiplier.alpha = alpha;
	}
	
	void MultiplierAlpha(float alpha){
		multiplier.alpha = alpha;
	}
	
	void MultiplierComplete(){
		iTween.ScaleTo(multiplier.gameObject,iTween.Hash("scale",Vector3.one,"time",0.2f,"easetype",iTween.EaseType.easeInOutBounce));
	}
	
	/// <summary>
	/// Oncomplete target of the cog1 pop in ShowCog; it returns the cog from 1.5 to normal scale
	/// faster than the cog2 and cog3 versions (0.075 s against 0.2 s).
	/// </summary>
	public void TweenCog1Back(){
		iTween.ScaleTo(cog1.gameObject,iTween.Hash("scale",Vector3.one,"time",0.075f,"easetype",iTween.EaseType.easeInOutBounce));
	}
	
	public void TweenCog2Back(){
		iTween.ScaleTo(cog2.gameObject,iTween.Hash("scale",Vector3.one,"time",0.2f,"easetype",iTween.EaseType.easeInOutBounce));
	}
	
	public void TweenCog3Back(){
		iTween.ScaleTo(cog3.gameObject,iTween.Hash("scale",Vector3.one,"time",0.2f,"easetype",iTween.EaseType.easeInOutBounce));
	}
	
	/// <summary>
	/// Turns the HUD objects on or off together; the cog and multiplier sprites are not touched and
	/// keep their current alpha.
	/// </summary>
	public void ShowInGameUI(bool enable){
		coal1.gameObject.SetActive(enable);
		coal2.gameObject.SetActive(enable);
		coal3.gameObject.SetActive(enable);
		cross1.gameObject.SetActive(enable);
		cross2.gameObject.SetActive(enable);
		cross3.gameObject.SetActive(enable);
		
		clockRoot.SetActive(enable);
		
		scoreLabel.gameObject.SetActive(enable);
		pauseButton.SetActive(enable);
	}
	
	public void UpdateScore(float score){
		// Default float formatting, so a fractional score such as 12.5 shows as 12.5.
		scoreLabel.text = score.ToString();
	}
	
	
	public void UpdateFPSLabel(float fps){
		FPSLabel.text = "FPS: "+fps.ToString();
	}
	
	public void UpdateLevelSpeedLabel(float speed){
		// F2 rounds to two decimals; for example, 1.236 shows as "Level Speed: 1.24".
		levelSpeedLabel.text = "Level Speed: "+speed.ToString("F2");
	}
	
	public void UpdateFinalScore(float score){
		finalScore.text = score.ToString();
	}
	
	public void ShowHighscore(bool value){
		if(value){
			// Plays the cue at volume argument 1 and shows the caption; passing false only hides
			// the caption.
			StartCoroutine(soundManager.PlaySound(soundManager.youveDoneIt,1f));
			highScoreCaption.alpha = 1;
		}else{
			highScoreCaption.alpha = 0;	
		}
	}
	
	/// <summary>
	/// Snaps every game-over element back to its start position first, because an earlier game over
	/// left them at their destinations. It then brings them in in three waves 0.3 s apart: the oops
	/// banner and score panel, then the share panel and lighting fade, then the three buttons.
	/// </summary>
	public IEnumerator AnimateGameOver(){
		soot.PauseAtFrame(50);
		soot.Play();
		
		StartCoroutine(soundManager.PlaySound(soundManager.soot));
		soot.PauseAtFrame(20);
		
		gameOverRestartButton.transform.localPosition = restartStartPos;
		gameOverLeaderboardButton.transform.localPosition = leaderBoardStartPos;
		gameOverMainMenuButton.transform.localPosition = mainMenuStartPos;
		lighting.alpha = 0;
		
		oops.transform.localPosition  = oopsStartPos;
		scoreBackground.transform.localPosition = scoreBackgroundStartPos;
		ShareRoot.transform.localPosition = shareRootStartPos;
		
		yield return new WaitForSeconds(0.3f);
		
		iTween.MoveTo(oops.gameObject,iTween.Hash("position",oopsDestination,"time",1.3f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		iTween.MoveTo(scoreBackground.gameObject,iTween.Hash("position",scoreBackgroundDestination,"time",1.3f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
		iTween.MoveTo(ShareRoot.gameObject,iTween.Hash("position",shareRootDestination,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
		// No time is given, so this fade uses iTween's default duration; GameOverAlpha applies
		// each step.
		iTween.ValueTo(lighting.gameObject,iTween.Hash("from",0f,"to",1f,"onupdate","GameOverAlpha","onupdatetarget",gameObject));

		
		yield return new WaitForSeconds(0.3f);
		
		iTween.MoveTo(gameOverRestartButton,iTween.Hash("position",restartDestination,"islocal",true,"time",0.4f,"easetype",iTween.EaseType.easeOutQuad));
		

		iTween.MoveTo(gameOverLeaderboardButton,iTween.Hash("position",leaderBoardDestination,"islocal",true,"time",0.4f,"easetype",iTween.EaseType.easeOutQuad));
		
		
		
		iTween.MoveTo(gameOverMainMenuButton,iTween.Hash("position",mainMenuDestination,"islocal",true,"time",0.4f,"easetype",iTween.EaseType.easeOutQuad));
	}
	
	void GameOverAlpha(float alpha){
		lighting.alpha = alpha;
	}
	
	/// <summary>
	/// Parks the six instructions at x -885, keeping their y and z, and fades in the red background
	/// and hands. It then slides each instruction to x 0 with a swish, 0.3 s apart, and finally
	/// brings in the back button and Santa's head.
	/// </summary>
	public IEnumerator AnimateHowToPlay(){
		
		redBackground.alpha = 0;
		santaHead.alpha = 0;
		santaHands.alpha = 0;
		
		santaHead.transform.localPosition = headStartPosition;
		
		instruction1.transform.localPosition = new Vector3(-885f,instruction1.transform.localPosition.y,instruction1.transform.localPosition.z);
		instruction2.transform.localPosition = new Vector3(-885f,instruction2.transform.localPosition.y,instruction2.transform.localPosition.z);
		instruction3.transform.localPosition = new Vector3(-885f,instruction3.transform.localPosition.y,instruction3.transform.localPosition.z);
		instruction4.transform.localPosition = new Vector3(-885f,instruction4.transform.localPosition.y,instruction4.transform.localPosition.z);
		instruction5.transform.localPosition = new Vector3(-885f,instruction5.transform.localPosition.y,instruction5.transform.localPosition.z);
		instruction6.transform.localPosition = new Vector3(-885f,instruction6.transform.localPosition.y,instruction6.transform.localPosition.z);
		// Reset position of the back button; at the end of the sequence it tweens to local (1, 1,
		// 1).
		backButton.transform.localPosition = new Vector3(-174.9996f,-5,0);
		
		yield return new WaitForSeconds(0.2f);
		
		// SetHowToPlayAlpha fades the hands along with the background, so both reach full alpha
		// together after 0.5 s.
		iTween.ValueTo(redBackground.gameObject,iTween.Hash("from",0f,"to",1f,"time",0.5f,"onupdate","SetHowToPlayAlpha","onupdatetarget",gameObject));
		
		yield return new WaitForSeconds(0.2f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateSwish));	
		iTween.MoveTo(instruction1.gameObject,iTween.Hash("position",new Vector3(0f,instruction1.transform.localPosition.y,instruction1.transform.localPosition.z),"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateSwish));	
		iTween.MoveTo(instruction2.gameObject,iTween.Hash("position",new Vector3(0f,instruction2.transform.localPosition.y,instruction2.transform.localPosition.z),"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateSwish));	
		iTween.MoveTo(instruction3.gameObject,iTween.Hash("position",new Vector3(0f,instruction3.transform.localPosition.y,instruction3.transform.localPosition.z),"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateSwish));	
		iTween.MoveTo(instruction4.gameObject,iTween.Hash("position",new Vector3(0f,instruction4.transform.localPosition.y,instruction4.transform.localPosition.z),"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
			
		StartCoroutine(soundManager.PlaySound(soundManager.animateSwish));	
		iTween.MoveTo(instruction5.gameObject,iTween.Hash("position",new Vector3(0f,instruction5.transform.localPosition.y,instruction5.transform.localPosition.z),"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateSwish));	
		iTween.MoveTo(instruction6.gameObject,iTween.Hash("position",new Vector3(0f,instruction6.transform.localPosition.y,instruction6.transform.localPosition.z),"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.3f);
		
		iTween.MoveTo(backButton.gameObject,iTween.Hash("position",Vector3.one,"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
	
		StartCoroutine(soundManager.PlaySound(soundManager.cmonRudolf,1f));
		iTween.MoveTo(santaHead.gameObject,iTween.Hash("position",headDestination,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
		// The head becomes fully visible at once as its move starts, without a fade.
		santaHead.alpha = 1;
		
	}
	
	void SetHowToPlayAlpha(float alpha){
		redBackground.alpha = alpha;
		santaHands.alpha = alpha;
	}
	
	/// <summary>
	/// Drops the menu Santa from y 165 to y -205 and resets the three buttons to width 206 with
	/// zero alpha and zero-scale captions. It then fades the buttons in, widens each to its
	/// inspector width 0.1 s apart, and pops the captions in with a sound each.
	/// </summary>
	public IEnumerator AnimateMainMenu(){
		
		snow.SetActive(true);
		mainMenuSanta.localPosition = new Vector3(0f,165f,0f);
		iTween.MoveTo(mainMenuSanta.gameObject,iTween.Hash("position",new Vector3(0,-205f,0),"time",0.4f,"islocal",true,"easetype",iTween.EaseType.easeOutBack));
		
		playButton.width = 206;
		howToPlayButton.width = 206;
		leaderboardButton.width = 206;
		
		playCaption.transform.localScale = Vector3.zero;
		howToPlayCaption.transform.localScale = Vector3.zero;
		leaderboardCaption.transform.localScale = Vector3.zero;
		
		playButton.alpha = 0;
		howToPlayButton.alpha = 0;
		leaderboardButton.alpha = 0;
		
		yield return new WaitForSeconds(0.5f);
		
		// This tween is attached to playCaption, but its SetButtonAlpha callback sets alpha on the
		// three buttons, not the captions.
		iTween.ValueTo(playCaption.gameObject,iTween.Hash("from",0f,"to",1f,"time",0.5f,"onupdate","SetButtonAlpha","onupdatetarget",gameObject));
		
		yield return new WaitForSeconds(0.1f);
		
		// Width goes from 206 to playButtonWidth in 0.1 s; SetPlayButtonWidth truncates each float
		// step to an int, so 250.9 becomes 250.
		iTween.ValueTo(playButton.gameObject,iTween.Hash("from",206f,"to",playButtonWidth,"time",0.1f,"onupdate","SetPlayButtonWidth","onupdatetarget",gameObject));
		
		yield return new WaitForSeconds(0.1f);
		
		iTween.ValueTo(howToPlayButton.gameObject,iTween.Hash("from",206f,"to",howToPlayWidth,"time",0.1f,"onupdate","SetHowToPlayButtonWidth","onupdatetarget",gameObject));
		
		yield return new WaitForSeconds(0.1f);
	
		iTween.ValueTo(leaderboardButton.gameObject,iTween.Hash("from",206f,"to",leaderboardWidth,"time",0.1f,"onupdate","SetLeaderboardButtonWidth","onupdatetarget",gameObject));
		
		yield return new WaitForSeconds(0.1f);
		
		iTween.ScaleTo(playCaption.gameObject,iTween.Hash("scale",Vector3.one,"time",0.5f,"easeType",iTween.EaseType.easeOutElastic));
		StartCoroutine(soundManager.PlaySound(soundManager.animateButton));
		
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateButton));
		iTween.ScaleTo(howToPlayCaption.gameObject,iTween.Hash("scale",Vector3.one,"time",0.7f,"easeType",iTween.EaseType.easeOutElastic));
		
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(soundManager.PlaySound(soundManager.animateButton));
		iTween.ScaleTo(leaderboardCaption.gameObject,iTween.Hash("scale",Vector3.one,"time",0.7f,"easeType",iTween.EaseType.easeOutElastic));
		
	}
	
	/// <summary>
	/// Width callbacks cast to int because the sprite width is an integer.
	/// </summary>
	void SetPlayButtonWidth(float width){
		playButton.width = (int)width;
	}
	
	void SetHowToPlayButtonWidth(float width){
		howToPlayButton.width = (int)width;
	}
	
	void SetLeaderboardButtonWidth(float width){
		leaderboardButton.width = (int)width;
	}
	
	void SetButtonAlpha(float alpha){
		playButton.alpha = alpha;
		howToPlayButton.alpha = alpha;
		leaderboardButton.alpha = alpha;
	}
	
	/// <summary>
	/// Spawns a cog at a screen point and flies it to the clock face. The screen point becomes a
	/// world point at the camera's z, and the cog is placed under the in-game screen. The clock
	/// face's world position is sent through screen space and back to a world point at the same
	/// depth, and the cog then moves there for 0.4 s.
	/// </summary>
	public void AnimateCog(Vector3 screenPosition){
		// Hides the clock face while the cog is in flight; BringInClockFace or HideClock can fade
		// it again.
		clockFace.alpha = 0;
		
		Vector3 worldPosition = guiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x,screenPosition.y,guiCamera.transform.position.z));
		
		Debug.Log("Cog world position: "+worldPosition);
		
		GameObject g = Instantiate(cogPrefab,worldPosition,Quaternion.identity) as GameObject;
		
		g.transform.parent = inGameScreen.transform;
		// Changing the parent can change the local scale, so it is set back to one.
		g.transform.localScale = Vector3.one;
		
		Vector3 destination = guiCamera.WorldToScreenPoint(clockFace.transform.position);
		Vector3 convertedPosition = guiCamera.ScreenToWorldPoint(new Vector3(destination.x,destination.y,guiCamera.transform.position.z));
		
		iTween.MoveTo(g,iTween.Hash("position",convertedPosition,"time",0.4f,"easetype",iTween.EaseType.easeOutQuad));
		
		// DeleteCog waits the same 0.4 s as the move, so the cog is destroyed as it arrives.
		StartCoroutine(DeleteCog(g));
	}
	
	public void HideClock(){
		iTween.ValueTo(clockFace.gameObject,iTween.Hash("from",1f,"to",0f,"time",0.8f,"onupdate","ClockAlpha","onupdatetarget",gameObject));
	}
	
	/// <summary>
	/// Waits one second, then fades the clock face from 0 to 1 over 0.8 s; HideClock runs the same
	/// fade the other way, with no wait.
	/// </summary>
	public IEnumerator BringInClockFace(){
		yield return new WaitForSeconds(1f);
		iTween.ValueTo(clockFace.gameObject,iTween.Hash("from",0f,"to",1f,"time",0.8f,"onupdate","ClockAlpha","onupdatetarget",gameObject));
	}
	
	void ClockAlpha(float alpha){
		clockFace.alpha = alpha;
	}
	
	IEnumerator DeleteCog(GameObject g){
		yield return new WaitForSeconds(0.4f);
		Destroy(g);
	}
	
	void SetCogAlpha(float alpha,UISprite sprite){
		sprite.alpha = alpha;
	}
}
