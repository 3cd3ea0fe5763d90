/*
 * Keeps a columns by rows array of cells, instantiated from the GameFieldGridCell resource, and
 * converts between cell points and world positions around the grid's own position. Awake publishes
 * the instance. Init has to run before any cell lookup, because the array is created and filled
 * there. Neighbour lookups stay on the field: a step off the edge returns the point it started
 * from.
 */
using UnityEngine;

// The field: columns by rows of cells, centred on the grid's position; cell (0,0) at the bottom left, x to the right, y up.
public class GameFieldGrid : MonoBehaviour
{
	/// <summary>
	/// The scene sets columns and rows to 6 and cellSize to (1,1) through these serialized fields.
	/// </summary>
	[SerializeField]
	private int columns = 6;
	[SerializeField]
	private int rows = 6;
	[SerializeField]
	private Vector2 cellSize = new Vector2(1.0f, 1.0f);

	public Transform gameFieldGridObjectsContainer;

	/// <summary>
	/// Indexed [x, y] and empty until Init runs.
	/// </summary>
	private GameFieldGridCell[,] gameFieldGridCells;

	private static GameFieldGrid instance;
	public static GameFieldGrid Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		// The last GameFieldGrid to wake becomes the static instance.
		instance = this;
	}

	public void Init()
	{
		GameObject gameFieldGridCellPrefab = Resources.Load("GameField/GameFieldGridCell") as GameObject;
		gameFieldGridCells = new GameFieldGridCell[columns, rows];

		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				// Each cell is placed at its centre and scaled to the cell size, then starts with
				// the Normal sprite.
				GameObject cell = GameObject.Instantiate(gameFieldGridCellPrefab) as GameObject;
				cell.transform.SetParent(gameObject.transform);
				cell.transform.position = CellPositionToWorldPosition(new Point(x, y));
				cell.transform.localScale = new Vector3(cellSize.x, cellSize.y, 1.0f);
				gameFieldGridCells[x, y] = cell.GetComponent<GameFieldGridCell>();
				gameFieldGridCells[x, y].ChangeSpriteType(GameFieldGridCell.eGameFieldGridCellSpriteType.Normal);
			}
		}
	}

	public Vector2 GetGameFieldSize()
	{
		return new Vector2(columns * cellSize.x, rows * cellSize.y);
	}

	public Vector2 GetCellSize()
	{
		return cellSize;
	}

	private Vector3 GetBottomLeftCorner()
	{
		// With a 6 by 6 grid of unit cells at the origin, the bottom left corner is (-3,-3).
		return gameObject.transform.position.ToXYVector3() - (Vector3)GetGameFieldSize() * 0.5f;
	}

	public Vector3 CellPositionToWorldPosition(Point cellPosition)
	{
		// Gives the centre of the cell: with the grid at the origin, cell (2,1) gives (-0.5,-1.5).
		return GetBottomLeftCorner() + new Vector3((cellPosition.x + 0.5f) * cellSize.x, (cellPosition.y + 0.5f) * cellSize.y, 0.0f);
	}

	public Point WorldPositionToCellPosition(Vector3 position)
	{
		Vector3 offset = position - GetBottomLeftCorner();
		// FloorToInt rounds toward minus infinity, so (0.2,-1.7) gives an offset of (3.2,1.3) and
		// cell (3,1). A position left of the field gives a negative x, and the point can fall
		// outside the grid.
		return new Point(Mathf.FloorToInt(offset.x / cellSize.x), Mathf.FloorToInt(offset.y / cellSize.y));
	}

	public bool PositionIsInGameFieldGrid(Vector3 position)
	{
		Vector3 offset = position - GetBottomLeftCorner();
		// The bounds are half-open: a position exactly on the right or top edge is outside the
		// field.
		return offset.x >= 0 && offset.y >= 0 && offset.x < GetGameFieldSize().x && offset.y < GetGameFieldSize().y;
	}

	public bool PointIsInGridRange(Point point)
	{
		return point.x >= 0 && point.y >= 0 && point.x < columns && point.y < rows;
	}

	// The second parameter is kept for its callers; a point out of the field has no cell either way.
	public GameFieldGridCell GetGameFieldGridCell(Point point, bool pointMustBeInGridRange = true)
	{
		// Both coordinates have to be within 0 to columns-1 and 0 to rows-1 for the array index.
		return gameFieldGridCells[point.x, point.y];
	}

	// The neighbouring point in that direction; the same point at the field's edge and for None.
	public Point GetNearPoint(Point point, GameFieldObjectDirectionOfMoving direction)
	{
		Point nearPoint = point;
		switch (direction)
		{
			case GameFieldObjectDirectionOfMoving.Up:
				nearPoint.y++;
				break;
			case GameFieldObjectDirectionOfMoving.Right:
				nearPoint.x++;
				break;
			case GameFieldObjectDirectionOfMoving.Down:
				nearPoint.y--;
				break;
			case GameFieldObjectDirectionOfMoving.Left:
				nearPoint.x--;
				break;
		}
		// From (5,2), Right gives (6,2), which is off a 6-column field, so (5,2) comes back
		// unchanged.
		return PointIsInGridRange(nearPoint) ? nearPoint : point;
	}

	public void SetNormalGameFieldGridCellsSpriteType()
	{
		foreach (GameFieldGridCell gameFieldGridCell in gameFieldGridCells)
		{
			gameFieldGridCell.ChangeSpriteType(GameFieldGridCell.eGameFieldGridCellSpriteType.Normal);
		}
	}
}
