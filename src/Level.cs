/*
 * Scrolls the level root down while the game is playing. When this trigger meets the level root,
 * the root goes back to y 15, three game speeds rise by 10% and each section score reloads. Start
 * finds its references by object name, so the scene needs objects named LevelManager, GameManager,
 * LevelRoot and santa.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour {
	
	public LevelManager levelManager;
	public GameObject levelRoot;
	Vector3 levelRootStartPos;
	public GameManager gameManager;
	public GameObject player;
	public List<SectionScore> sections;
	
	void Start () {
	
		levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		levelRoot = GameObject.Find("LevelRoot");
		levelRootStartPos = levelRoot.transform.localPosition;
		player = GameObject.Find("santa");
	
	}
	
	void Update () {
	
		if(levelManager.gameManager.currentState == GameManager.GameState.playing){
			// The move per frame is levelSpeed × deltaTime × chimneyMaterialSpeed × 2.7; for
			// example, 1 × 0.02 × 1 × 2.7 moves 0.054 units.
			levelRoot.transform.localPosition -= new Vector3(0,LevelManager.levelSpeed * Time.deltaTime * levelManager.chimneyMaterialSpeed * 2.7f ,0);
		}
	
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.name == "LevelRoot"){
			
			player.collider.enabled = false;
			
			Debug.Log("I have collided with the end of the level.");
			// Only y is reset; x and z keep the values captured in Start.
			levelRootStartPos.y = 15;
			levelRoot.transform.localPosition  = levelRootStartPos;
			
			player.collider.enabled = true;
			
			
			
			//Increase game speed with time
			gameManager.speed *= 1.1f;
			gameManager.cogSpeed *= 1.1f;
			gameManager.presentStringSpeed *= 1.1f;
			
			//Reload the section scores
			for(int a=0;a<sections.Count;a++){
				sections[a].Reload();
			}
		}
	}
	
	public void Restart(){
		for(int a=0;a<sections.Count;a++){
			sections[a].Reload();
		}
	}
	
	public void SetLevelPosition(Vector3 position){
		transform.localPosition = position;
	}
}
