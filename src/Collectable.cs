/*
 * Reacts when a Player-tagged collider enters this item's trigger and reports the hit up the
 * parent chain by message. Coal, cog, pipe and TNT each send their own message, and every type
 * except pipe and TNT asks the parent to remove it at once. The item then hides its renderer;
 * becoming visible again re-enables both renderer and collider.
 */
using UnityEngine;
using System.Collections;

public class Collectable : MonoBehaviour 
{
	public SoundManager soundManager;
	private GameObject child;
	public AudioSource presentSound;

	public enum CollectableType { greenPresent, redPresent, bluePresent, tnt, coal, pipe, cog }
	public CollectableType collectableType; 
	
	void OnEnable()
	{
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
	}
	
	/// <summary>
	/// Pipe audio plays only while the pipe is on screen.
	/// </summary>
	void OnBecameInvisible()
	{ 
		if (collectableType == CollectableType.pipe) 
		{
			audio.Stop();
		}
	}
	
	void OnBecameVisible()
	{
		if (collectableType == CollectableType.pipe) 
		{
			audio.Play();	
		}
		
		if (collider != null)
		{
			if (!collider.enabled)
				collider.enabled = true;
		}
		
		if (renderer != null)
		{
			renderer.enabled = true;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			switch (collectableType)
			{
			case CollectableType.greenPresent:
				break;
				
			case CollectableType.redPresent:
				break;
				
			case CollectableType.bluePresent:
				break;
				
			case CollectableType.tnt:
				particleSystem.Play();
				audio.Play();
				transform.parent.SendMessageUpwards("RemovePlayer");	
				StartCoroutine(DestroyTnt());

				break;
				
			case CollectableType.coal: 
				transform.parent.SendMessageUpwards("HitCoal");
				break;
			
			case CollectableType.cog:
				transform.parent.SendMessageUpwards("HitCog", this.gameObject);
			break;
			
			case CollectableType.pipe:
				transform.parent.SendMessageUpwards( "KillPlayer", collectableType);
				break;
			}
			
			if (collectableType != CollectableType.pipe && collectableType != CollectableType.tnt)
			{
				transform.parent.SendMessage("Remove", gameObject);
			}
			
			renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// A TNT hit hides the player at once through RemovePlayer, while removal and KillPlayer wait
	/// one second after the particles and sound start.
	/// </summary>
	IEnumerator DestroyTnt()
	{
		yield return new WaitForSeconds(1f);
		
		transform.parent.SendMessage("Remove", gameObject);
		transform.parent.SendMessageUpwards( "KillPlayer", collectableType);
	}
}
