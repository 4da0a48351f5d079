/*
 * Counts collected cogs. At the third it spins the three cog objects, raises GameManager's score
 * multiplier and starts a timer that calls Reset after multiplierDuration seconds. Reset zeroes
 * the count, restores the base multiplier of 4, hides the clock during play and cancels the timer.
 */
using UnityEngine;
using System.Collections;

public class ClockManager : MonoBehaviour 
{
	public int cogCount;
	public float multiplierDuration;
	public float multiplier;
	public bool isMultiplying;
	
	public GameObject cog1;
	public GameObject cog2;
	public GameObject cog3;

	public GameManager gameManager;
	public SoundManager soundManager;

	void Start()
	{
		cogCount = 0;
		isMultiplying = false;
	}
	
	public void CollectedCog()
	{
		gameManager.CollectedCog ();

		cogCount++;	

		StartCoroutine ( gameManager.guiManager.ShowCog(cogCount));

		// Only the third cog triggers the bonus; more cogs before Reset push the count past 3
		// without restarting it.
		if (cogCount == 3)
		{
			StartCoroutine(soundManager.PlaySound(soundManager.hurrah, 1f ));
			StartCoroutine(soundManager.PlaySound(soundManager.clockSound, 1f ));
			AnimateClock();
			gameManager.scoreMultiplier = multiplier;	
			isMultiplying = true;
			StartCoroutine("StartClockMultiplier");		
		}
	}
	
	public void AnimateClock()
	{
        iTween.RotateBy(cog1, iTween.Hash("z", -6f, "time", 10f, "islocal", true, "easetype", iTween.EaseType.linear));
        iTween.RotateBy(cog2, iTween.Hash("z", -6f, "time", 10f, "islocal", true, "easetype", iTween.EaseType.linear));      
        iTween.RotateBy(cog3, iTween.Hash("z", 6f, "time", 10f, "islocal", true, "easetype", iTween.EaseType.linear));      

        StartCoroutine( gameManager.guiManager.BringInClockFace() );
	}
	
	void Update()
	{
	}
	
	public void Reset()
	{
		cogCount = 0;
		if (gameManager.currentState == GameManager.GameState.playing)
		{
			StartCoroutine(gameManager.guiManager.ShowCog(cogCount));		
			gameManager.guiManager.HideClock ();
		}
		isMultiplying = false;
		gameManager.scoreMultiplier = 4f;
		// Unity can stop this coroutine by name only because it was started with the same string.
		StopCoroutine("StartClockMultiplier");
	}
	
	IEnumerator StartClockMultiplier()
	{
		yield return new WaitForSeconds (multiplierDuration);
		Reset ();
	}
	
	
}
