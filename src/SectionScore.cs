/*
 * Tracks the presents in one level section. Each removal during play adds 30 points. When the
 * number removed reaches the size of the list, it starts a 3.5 s speed boost and adds the
 * section's score a second time as a bonus. Hits and deaths are passed on to the managers. Reload
 * turns the renderers of children and grandchildren back on so the section can be used again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class SectionScore : MonoBehaviour 
{
	public List<GameObject> presents;
	public bool listComplete = false;
	private int presentCount = 0;
	public GameManager gameManager;
	public ClockManager clockManager;
	public GuiManager guiManager;
	
	private float score = 0f;
	/// <summary>
	/// This is kept equal to presents.Count each time a present is added.
	/// </summary>
	int count = 0;
	void Start()
	{
		// The managers are found by object name when the section starts, so objects with these
		// names must be in the scene.
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		clockManager = GameObject.Find("ClockManager").GetComponent<ClockManager>();
		guiManager = GameObject.Find("GUIManager").GetComponent<GuiManager>();
	}
	
	public void AddPresent(GameObject present)
	{
		presents.Add(present);
		count = presents.Count;
	}
	
	public void Remove(GameObject g)
	{
		if(gameManager.currentState == GameManager.GameState.playing)
		{
			score += 30;

			gameManager.AddScore(30);

			presentCount++;
			// The bonus needs an exact match, so it fires once until Reload; later removals push
			// the count past the list size. For example, 4 presents give 4 × 30 = 120 points, plus
			// a bonus of 120.
			if(presentCount == presents.Count)
			{
				gameManager.SpeedUp(true);
				StartCoroutine(SpeedBonus());
				// score*2 - score equals score, so the bonus is the same as the points earned in
				// this section.
				float temp = score;
				score *= 2;
				score -= temp;

				Debug.Log("Bonus Score: " + score);

				gameManager.AddScore(score);

				score = 0;
			}
		}
	}

	private IEnumerator SpeedBonus()
	{
		yield return new WaitForSeconds(3.5f);
		gameManager.SpeedUp(false);
	}

	public void RemovePlayer()
	{
		gameManager.RemovePlayer();
	}

	public void KillPlayer(Collectable.CollectableType colType)
	{
		// A pipe leaves white soot and anything else leaves black, before the game ends.
		if (colType == Collectable.CollectableType.pipe)
		{
			guiManager.SootColour("white");
		}
		else
		{
			guiManager.SootColour("black");
		}

		gameManager.GameOver();
	}

	public void HitCoal()
	{
		gameManager.HitCoal();
	}
	
	public void Reload()
	{
		// Resets the collected count and the section's score; the presents list is not cleared.
		this.presentCount = 0;
		this.score = 0;
		
		// Only direct children and their children are visited; deeper objects keep their renderer
		// state.
		for(int i = 0 ; i < this.transform.childCount ; i++)
		{
			if(this.transform.GetChild(i).transform.childCount  > 0)
			{
				for(int j = 0 ; j < this.transform.GetChild(i).transform.childCount; j++)
				{
					if(this.transform.GetChild(i).transform.GetChild(j).gameObject.renderer != null)
					{
						this.transform.GetChild(i).transform.GetChild(j).gameObject.renderer.enabled = true;
					}
				}
			}
			
			if(this.transform.GetChild(i).gameObject.renderer != null)
			{
				this.transform.GetChild(i).gameObject.renderer.enabled = true;
			}
		}
	}
	
	public void HitCog(GameObject cog)
	{
		clockManager.CollectedCog();
	}
}
