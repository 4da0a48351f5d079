/*
 * On click, starts fading the menu loop toward 0.8 and waits 0.3 s. It then waits as many seconds
 * as PlaySantaBumSound returns before fading the loop back toward 1.
 */
using UnityEngine;
using System.Collections;

public class ScriptOfFart : MonoBehaviour 
{
	public SoundManager soundManager;

	void OnClick()
	{
		StartCoroutine(playBumSound());
	}

	private IEnumerator playBumSound()
	{
		StartCoroutine(soundManager.AnimateVolume(soundManager.menuLoop, 0.8f, 0.3f));
		yield return new WaitForSeconds(0.3f);
		yield return new WaitForSeconds(soundManager.PlaySantaBumSound());
		StartCoroutine(soundManager.AnimateVolume(soundManager.menuLoop, 1f, 0.3f));
	}
}
