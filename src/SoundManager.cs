/*
 * Plays the game's music and sound effects through Unity audio sources, some assigned in the scene
 * and some created per clip. Each PlaySound variant makes a child object named "audio_clip." plus
 * the clip name, plays the clip and destroys the object when playback ends, and Stop(AudioClip)
 * finds that object by the same name. Game music forms a chain: GameIntroMusic plays the intro,
 * StartGameMusic picks two random loops, and LoopGameMusic plays them one after the other before
 * picking again. Muting goes through the global AudioListener.volume, and the shouldMenuMusicPlay
 * flag lets StopAllMenuMusic keep a pending menu track from starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class SoundManager : MonoBehaviour {
	
	public GameManager gameManager;
	
	public AudioSource appIntro;
	public AudioSource menuLoop;
	/// <summary>
	/// Pool of looping music sources: StartGameMusic picks from it and StopGameMusic fades
	/// whichever are playing.
	/// </summary>
	public List<AudioSource> gameLoops;
	public AudioClip gameIntro;
	public AudioClip button;
	
	public AudioSource presentCollect;
	/// <summary>
	/// PlaySantaBumSound picks from this list at random, so it must not be empty: with zero clips
	/// the index is 0 and the lookup throws.
	/// </summary>
	public List<AudioClip> fart;
	
	public AudioClip animateSwish;
	public AudioClip soot;
	
	public AudioClip animateButton;
	
	public AudioClip cogSound;
	public AudioClip clockSound;
	public AudioClip coalSound;
	
	public AudioClip hoDiddyHo;
	public AudioClip cmonRudolf;
	public AudioClip letsGo;
	public AudioClip youveDoneIt;
	public AudioClip hurrah;
	public AudioClip careful;
	public AudioClip ohNo;
	
	public UIToggle muteCheckbox;

		/// <summary>
		/// Pairs the two loop sources LoopGameMusic plays in turn with an offset in seconds, which
		/// is taken off each clip's length to decide when to move on.
		/// </summary>
		public struct GameMusicClip
		{
			public AudioSource source;
			public AudioSource nextSource;
			public float volume;
			public float offset;
			
			public GameMusicClip (AudioSource pSource, AudioSource pNextSource, float pVolume, float pOffset)
			{
				source = pSource;
				nextSource = pNextSource;
				volume = pVolume;
				offset = pOffset;
			}
		}
	
	/// <summary>
	/// PlayMenuMusic checks this after its wait, so clearing it stops only the follow-up source and
	/// not the one already playing.
	/// </summary>
	bool shouldMenuMusicPlay = false;

	// Use this for initialization
	void Start () {
		
		AudioListener.volume = 1.0f;
		
		shouldMenuMusicPlay = true;
	}
	
	
	
	public void Pause (AudioSource source)
	{
		if (source.isPlaying) {
			source.Pause();
		}
	}
	
	public IEnumerator PauseOnNextFrame (AudioSource source)
	{
		yield return new WaitForEndOfFrame();
		if (source.isPlaying) {
			source.Pause();
		}
	}
	
	/// <summary>
	/// Plays the current source, then starts the next one at clip length minus offset unless
	/// StopAllMenuMusic ran during the wait. For example, a 30 s clip with offset 0.5 starts the
	/// follow-up at 29.5 s, so the two overlap.
	/// </summary>
	public IEnumerator PlayMenuMusic (AudioSource sourcePlaying, AudioSource sourceToPlay, float volume, float offset)
	{
		sourcePlaying.Play();
		
		yield return new WaitForSeconds(sourcePlaying.clip.length - offset);
		
		if (shouldMenuMusicPlay) {
			sourceToPlay.Play();
		}
	}
	
	//santa fart sound sfx
	public float PlaySantaBumSound()
	{
		int index = UnityEngine.Random.Range(0,fart.Count);
		StartCoroutine(PlaySound(fart[index], 1.0f));
		// Returns the clip length so callers can time their next step to the end of the sound.
		return fart[index].length;
	}
	
	
	void StartGameMusic()
	{
		// The two picks are independent, so the same loop can be chosen twice and play back to
		// back.
		int sound1index = UnityEngine.Random.Range(0,gameLoops.Count);
		int sound2index = UnityEngine.Random.Range(0,gameLoops.Count);
		
		GameMusicClip gameMusic = new GameMusicClip(gameLoops[sound1index], gameLoops[sound2index], 1.0f, 0.35f);
		// Started by string name so that StopGameMusic can end it with
		// StopCoroutine("LoopGameMusic").
		StartCoroutine("LoopGameMusic", gameMusic);
	}
	
	public IEnumerator GameIntroMusic ()
	{
		StartCoroutine(PlaySound(gameIntro, 1.0f));
		
		// The loops begin 0.25 s before the intro ends.
		yield return new WaitForSeconds(gameIntro.length - 0.25f);
		
		StartGameMusic();
	}
	
	/// <summary>
	/// If the first source is idle, it is played, stopped offset seconds before its end, and the
	/// second source is handled the same way; then a new pair is picked, so the music runs until
	/// StopGameMusic. If the first source is already playing, a new pair is picked at once.
	/// </summary>
	public IEnumerator LoopGameMusic (GameMusicClip musicClip)
	{
		if (!musicClip.source.isPlaying) {
			
			Debug.Log("Sound playing: " + musicClip.source.name);
			Debug.Log("Playing next: " + musicClip.nextSource.name);
			
			musicClip.source.Play();
			
			yield return new WaitForSeconds(musicClip.source.clip.length - musicClip.offset);
			
			Debug.Log("Sound playing: " + musicClip.nextSource.name);
			
			// Stopping here cuts the last 0.35 s of each loop instead of letting it overlap the
			// next one.
			musicClip.source.Stop();
			
			musicClip.nextSource.Play();
			yield return new WaitForSeconds(musicClip.nextSource.clip.length - musicClip.offset);
			musicClip.nextSource.Stop();
			
			StartGameMusic();
		} else {
			StartGameMusic();
			yield return null;
		}
	}
	
	public void Play (AudioSource source, float volume)
	{
		source.volume = volume;
		source.Play();
	}
	
	/// <summary>
	/// The volume changes at once; only Play waits for the delay.
	/// </summary>
	public IEnumerator PlayDelayed (AudioSource source, float volume, float delay)
	{
		source.volume = volume;
		yield return new WaitForSeconds(delay);
		source.Play();
	}
	
	public void Stop (AudioSource source)
	{
		source.Stop();
	}
	
	/// <summary>
	/// GameObject.Find returns a single match, so if two copies of a clip are playing, one call
	/// removes only one of them.
	/// </summary>
	public void Stop (AudioClip clip)
	{
		GameObject go = GameObject.Find("audio_clip." + clip.name);
		if (go != null) {
			Destroy(go);
		} else {
			Debug.Log("Game object not found");
		}
	}
	
	public IEnumerator PlaySound (AudioClip clip)
	{
		GameObject go = new GameObject("audio_clip." + clip.name);
		go.transform.parent = transform;
		
		AudioSource aSource = go.AddComponent<AudioSource>();
		aSource.playOnAwake = false;
		aSource.clip = clip;
		aSource.Play();
		
		// Polls every frame. A mute through AudioListener.volume does not end playback, so the
		// object lives until the clip finishes.
		while (aSource.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(go);
	}
	
	public IEnumerator PlaySound (AudioClip clip, float volume)
	{
		GameObject go = new GameObject("audio_clip." + clip.name);
		go.transform.parent = transform;
		
		AudioSource aSource = go.AddComponent<AudioSource>();
		aSource.playOnAwake = false;
		aSource.clip = clip;
		aSource.volume = volume;
		aSource.Play();
		
		if (aSource != null) {
			while (aSource.isPlaying) {
				yield return new WaitForEndOfFrame();
			}
			
			if (go != null) {
				Destroy(go);
			}
		}
	}
	
	/// <summary>
	/// The object is created at once but the clip waits for the delay; a zero or negative delay
	/// plays it immediately.
	/// </summary>
	public IEnumerator PlaySoundDelayed (AudioClip clip, float delay)
	{
		GameObject go = new GameObject("audio_clip." + clip.name);
		go.transform.parent = transform;
		
		AudioSource aSource = go.AddComponent<AudioSource>();
		aSource.playOnAwake = false;
		aSource.clip = clip;
		
		if (delay > 0.0f) {
			yield return new WaitForSeconds(delay);
		}
		
		aSource.Play();
		
		while (aSource.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(go);
	}
	
	/// <summary>
	/// Any nonzero listener volume counts as on, so the toggle mutes; from zero it goes back to
	/// 1.0, not to an earlier level.
	/// </summary>
	public void Toggle ()
	{
		if (AudioListener.volume != 0.0f) {
			ToggleMusic(false);
		} else {
			ToggleMusic(true);
		}
	}
	
	public void ToggleMusic (bool isOn)
	{
		if (isOn) {
			AudioListener.volume = 1.0f;
		} else {
			AudioListener.volume = 0.0f;
		}
	}
	
	public void StopAllMenuMusic ()
	{
		shouldMenuMusicPlay = false;
	}
	
	/// <summary>
	/// Each frame MoveTowards moves deltaTime/time, so a change of 1.0 takes time seconds; with
	/// time 0.5, a fade from 1 to 0 takes about half a second. The loop ends because MoveTowards
	/// lands exactly on the target.
	/// </summary>
	public IEnumerator AnimateVolume (AudioSource source, float targetVolume, float time)
	{
		while(source.volume != targetVolume){
			source.volume = Mathf.MoveTowards(source.volume, targetVolume, Time.deltaTime / time);
			yield return new WaitForEndOfFrame();
		}
		yield return null;
	}
	
	/// <summary>
	/// Stops the chain first so no new pair starts, then fades each playing loop over 0.5 s.
	/// </summary>
	public void StopGameMusic ()
	{
		StopCoroutine("LoopGameMusic");
		
		for (int i = 0; i < gameLoops.Count; i++) {
			if (gameLoops[i].isPlaying) {
				StartCoroutine(AnimateVolumeToStop(gameLoops[i], 0.5f));
			}
		}
	}
	
	/// <summary>
	/// After fading and stopping, the starting volume is restored so the source plays at its old
	/// level next time.
	/// </summary>
	public IEnumerator AnimateVolumeToStop (AudioSource source, float time)
	{
		float startVolume = source.volume;
		
		while (source.volume != 0.0f) {
			source.volume = Mathf.MoveTowards(source.volume, 0.0f, Time.deltaTime / time);
			yield return new WaitForEndOfFrame();
		}
		source.Stop();
		source.volume = startVolume;
		yield return null;
	}
	
	/// <summary>
	/// Same pattern as AnimateVolumeToStop, applied to pitch; the original pitch is restored after
	/// the stop.
	/// </summary>
	public IEnumerator AnimatePitchToStop (AudioSource source, float targetPitch, float time)
	{
		float startPitch = source.pitch;
		
		while (source.pitch != targetPitch) {
			source.pitch = Mathf.MoveTowards(source.pitch, targetPitch, Time.deltaTime / time);
			yield return new WaitForEndOfFrame();
		}
		source.Stop();
		source.pitch = startPitch;
		yield return null;
	}
}
