using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The leaderboard list: builds one LeaderboardCell row per entry, one below the other.
/// </summary>
public class UIList : MonoBehaviour 
{
	public LeaderboardCell cellPrefab;
	public float cellHeight = 60f;

	private List<GameObject> cells = new List<GameObject>();

	/// <summary>
	/// Clears the rows built before, then makes count rows, each filled from its Hashtable.
	/// </summary>
	public void BuildList(ArrayList rows, int count)
	{
		for (int i = 0; i < cells.Count; i++)
		{
			Destroy(cells[i]);
		}
		cells.Clear();

		for (int i = 0; i < count; i++)
		{
			LeaderboardCell cell = Instantiate(cellPrefab) as LeaderboardCell;
			cell.transform.parent = transform;
			cell.transform.localPosition = new Vector3(0, -i * cellHeight, 0);
			cell.name = i.ToString();
			cell.Refresh((Hashtable)rows[i]);
			cells.Add(cell.gameObject);
		}
	}
}
