using UnityEngine;

/// <summary>
/// Distances between board cells (LevelSence). ByIndex counts steps along rows and columns, so 1 is a neighbour a
/// swap can reach and a diagonal cell is 2; Nearby takes the larger of the column and row gaps, so the eight cells
/// around a cell are 1 (the boss body around its centre); Long is the straight-line length in whole cells, so an
/// explosion wave spreads in rings. ByPixel is ByIndex for two local board positions.
/// </summary>
public class MapManager : MonoBehaviour
{
	public static MapManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public int checkDistanceByPixel(Vector2 a, Vector2 b)
	{
		return checkDistanceByIndex(a / M_GamePlay.Instance.UnitScale, b / M_GamePlay.Instance.UnitScale);
	}

	public int checkDistanceByIndex(Vector2 a, Vector2 b)
	{
		return Mathf.Abs(Mathf.RoundToInt(a.x) - Mathf.RoundToInt(b.x)) + Mathf.Abs(Mathf.RoundToInt(a.y) - Mathf.RoundToInt(b.y));
	}

	public int checkNearbyDistanceByIndex(Vector2 a, Vector2 b)
	{
		return M_Functions.CheckDistanceByIndex(a, b);
	}

	public int checkLongDistanceByIndex(Vector2 a, Vector2 b)
	{
		return Mathf.RoundToInt((a - b).magnitude);
	}
}
