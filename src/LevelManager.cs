/*
 * Scrolls the chimney textures to give the feeling of falling, at a speed shared through the
 * static levelSpeed, but only while the game is playing. On game over it slows the scroll and
 * moves the player upward until both stop. Awake records the start positions of the level root and
 * the player. StartLevel, ResetLevel, ResetPlayerPosition and Resume put things back to those
 * positions, so Awake must have run before any of them is called. Resume also turns off the
 * player's collider for 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour 
{
	public GameManager gameManager;
	/// <summary>
	/// Static, so every script that reads it sees the same value. StartLevel and ResetLevel set it
	/// to startLevelSpeed, and the game-over branch of Update lowers it each frame.
	/// </summary>
	public static float levelSpeed;
	/// <summary>
	/// This holds the distance scrolled in one frame (speed times deltaTime times the material
	/// factor), not a speed.
	/// </summary>
	public float currentLevelSpeed;
	public float startLevelSpeed;
	public GameObject levelRoot;
	public GameObject level;
	public List<GameObject> levelStage;
	public float levelMultiplier;
	public CalculateFPS calculateFPS;

	private Vector3 playerStartPos;
	private Vector3 levelRootStartPosition;

	//Chimney stuff
	public GameObject player;
	public Material chimneyMaterial;
	public float chimneyMaterialSpeed = 1f;
	
	private float targetRotation;
	/// <summary>
	/// Wrapping keeps this at -1 or above after each update, so the value stays small.
	/// </summary>
	private float textureOffset = 0f;

	public List<GameObject> obstaclesInScene;
	public List<GameObject> collectablesInScene;

	public BoxCollider levelEmitter;

	void Awake()
	{
		levelRootStartPosition = this.levelRoot.transform.position;
		// The player's local position is stored here. ResetPlayerPosition, ResetLevel and
		// StartLevel apply it to the player's grandparent transform, while Resume uses only its x
		// for the player.
		playerStartPos = this.player.gameObject.transform.localPosition;
	}

	public void Resume()
	{
		// Only x goes back to its start value; the player's current y and z are kept.
		this.player.gameObject.transform.localPosition = new Vector3(this.playerStartPos.x, this.player.gameObject.transform.localPosition.y, this.player.gameObject.transform.localPosition.z);
		StartCoroutine(MakeInvincible());
	}

	IEnumerator MakeInvincible()
	{
		// The player ignores collisions while the collider is off, which gives a grace period
		// after resuming.
		this.player.collider.enabled = false;
		yield return new WaitForSeconds(1.5f);
		this.player.collider.enabled = true;
	}

	public void ResetPlayerPosition()
	{
		this.player.gameObject.transform.parent.transform.parent.transform.localPosition = this.playerStartPos;
	}

	public void ResetLevel()
	{
		LevelManager.levelSpeed = startLevelSpeed;
		targetRotation = 0;
		// A time of 0 makes iTween snap the level to rotation 0 at once instead of animating it.
		iTween.RotateTo(level, iTween.Hash("y", targetRotation, "time", 0f));
		this.player.gameObject.transform.parent.transform.parent.transform.localPosition = this.playerStartPos;
		gameManager.currentState = GameManager.GameState.none;
	}
	
	public void StartLevel()
	{
		this.player.gameObject.transform.parent.transform.parent.transform.localPosition = this.playerStartPos;
		// When paused, the level root keeps its position so play continues from the same point.
		if (gameManager.currentState != GameManager.GameState.paused)
		{
			this.levelRoot.transform.position = this.levelRootStartPosition;
		}
		LevelManager.levelSpeed = startLevelSpeed;
	}

	void Update()
	{
		if (this.gameManager.currentState == GameManager.GameState.playing)
		{
			textureOffset -= LevelManager.levelSpeed * Time.deltaTime * chimneyMaterialSpeed;
			currentLevelSpeed = LevelManager.levelSpeed * Time.deltaTime * chimneyMaterialSpeed;

			// The texture repeats every unit, so adding 1 gives the same picture. For example,
			// -1.02 becomes -0.02. Only one unit is added per frame, so this works only while a
			// single frame's step is under 1.
			if (textureOffset < -1.0f) {
				textureOffset ++;
			}

			chimneyMaterial.SetTextureOffset("_MainTex", new Vector2(0.1f, textureOffset));
			chimneyMaterial.SetTextureOffset("_BumpMap", new Vector2(0.1f, textureOffset));

			if (this.gameManager.isDebug == true)
			{
				this.ShowDebugInfo();
			}
		}

		if (this.gameManager.currentState == GameManager.GameState.gameOver)
		{
			Vector3 playerPos = this.player.gameObject.transform.localPosition;
			// The player rises by levelSpeed each second but only moves while the new y is still
			// below 0. After that the position stays where it is.
			playerPos.y += LevelManager.levelSpeed * Time.deltaTime;

			if (playerPos.y < 0f)
			{
				this.player.gameObject.transform.localPosition = playerPos;
			}

			// The speed drops by 5% each frame, so the slowdown depends on the frame rate. After
			// 20 frames it is about 0.36 of what it was (0.95^20 ≈ 0.358).
			LevelManager.levelSpeed *= 0.95f;

			textureOffset -= LevelManager.levelSpeed * Time.deltaTime;

			if (textureOffset < -1.0f) {
				textureOffset ++;
			}
			
			// The x offset here is 0, while the playing branch uses 0.1.
			chimneyMaterial.SetTextureOffset("_MainTex", new Vector2(0, textureOffset));
			chimneyMaterial.SetTextureOffset("_BumpMap", new Vector2(0, textureOffset));
		}
	}

	private void ShowDebugInfo()
	{
		this.gameManager.guiManager.UpdateFPSLabel(Mathf.RoundToInt(calculateFPS.GetFrameRate()));
	}
}
