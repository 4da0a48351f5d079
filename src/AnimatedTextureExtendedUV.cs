/*
 * Plays a sprite-sheet animation on a UITexture by moving the material's texture offset and scale
 * one cell per frame. Play starts a run and Reset parks it. After PauseAtFrame, Update parks the
 * animation once the index reaches that frame.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour
{
	public int colCount = 4;
	public int rowCount = 4;
	public int rowNumber = 0; //Zero Indexed
	public int colNumber = 0; //Zero Indexed
	public int totalCells = 4;
	public int fps = 10;
	
	private Vector2 offset;
	private UITexture texture;
	/// <summary>
	/// 100 is not below totalCells-1 for the default 4 cells, so Update draws nothing until Play
	/// sets 0.
	/// </summary>
	private int index = 100;
	private bool shouldPause;
	private int framePause;
	
	void Start()
	{
		texture = gameObject.GetComponent<UITexture> ();
	}
	
	public void Play()
	{
		Debug.Log ("Playing Explosion");
		index = 0;
	}
	
	public void Reset()
	{
		index = 100;
	}
	
	void Update()
	{
		if (shouldPause) 
		{
			if (index == framePause) 
			{
				Reset();
			}
		
			if (index < totalCells-1)
			{
				SetSpriteAnimation (colCount, rowCount, rowNumber, colNumber, totalCells, fps);
			}
		} 
		else 
		{
			if(index <  totalCells-1)
			{
				SetSpriteAnimation (colCount, rowCount, rowNumber, colNumber, totalCells, fps);
			}
		}
	}
	
	public void PauseAtFrame(int frame)
	{
		shouldPause = true;
		framePause = frame;
	}
	
	/// <summary>
	/// With 4 cells, Play makes Update draw cells 1, 2 and 3 on three frames. It then stops at 3,
	/// which is not below totalCells-1.
	/// </summary>
	void SetSpriteAnimation(int colCount ,int rowCount ,int rowNumber ,int colNumber ,int totalCells ,int fps)
	{

			//Update Index
			index++;
			
			index = index % totalCells;
			
			//Size of every cell
			float sizeX = 1.0f / colCount;
			float sizeY = 1.0f / rowCount;
			var size = new Vector2(sizeX,sizeY);
			
			//split into horizontal and vertical index
			var uIndex = index % colCount;
			var vIndex = index / colCount;
			
			// build offset
			// v coordinate is the bottom of the image in opengl so we need to invert.
			float xoffset = (uIndex+colNumber) * size.x;
			// Rows count down from the top. On a 4x4 sheet, index 5 gives uIndex 1 and vIndex 1,
			// so the offset is 0.25 across and 0.5 up.
			float yoffset = (1.0f - size.y) - (vIndex+rowNumber) * size.y;
			var offset = new Vector2(xoffset,yoffset);
			texture.material.SetTextureOffset("_MainTex", offset);
			texture.material.SetTextureScale("_MainTex", size);
			texture.panel.Refresh ();
	}
}
