/*
 * Holds a block's grid row, column and colour, and builds the names that other code passes to
 * GameObject.Find to locate blocks and sides.
 */
using UnityEngine;

public class BlockController : MonoBehaviour {

	public static GameObject level;

	public int Row { get; set; }


	public int Col { get; set; }


	public GameColour Colour { get; set; }


	void Start () {

	}
	

	void Update () {
	
	}

	public static string GetBlockGameObjectName(int row, int col)
	{
		// Row 3, column 12 gives block_3-12.
		return "block_" + row.ToString() + "-" + col.ToString();
	}

	public static string GetSideGameObjectName(string position)
	{
		return "side_" + position;
	}
}
