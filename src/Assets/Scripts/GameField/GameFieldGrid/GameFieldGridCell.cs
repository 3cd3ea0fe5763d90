/*
 * Keeps a list of the field objects standing on one cell and shows one of three sprite types. The
 * sprite is loaded from a texture path built from the type's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameFieldGridCell : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer cellSpriteRenderer;

	public enum eGameFieldGridCellSpriteType
	{
		Normal,
		Tutorial,
		Trail
	}

	/// <summary>
	/// The first entry is the object the field checks and the printed field read. OccupyCell skips
	/// an object already in the list, so each object appears at most once.
	/// </summary>
	public List<GameFieldObjectBase> GameFieldObjectsOnCell = new List<GameFieldObjectBase>();

	public void OccupyCell(GameFieldObjectBase gameFieldObject)
	{
		if (!GameFieldObjectsOnCell.Contains(gameFieldObject))
		{
			GameFieldObjectsOnCell.Add(gameFieldObject);
		}
	}

	public void FreeCell(GameFieldObjectBase gameFieldObject)
	{
		GameFieldObjectsOnCell.Remove(gameFieldObject);
	}

	public void ChangeSpriteType(eGameFieldGridCellSpriteType spriteType)
	{
		// Trail, for example, loads Textures/GameField/GameFieldGridCell_Trail.
		cellSpriteRenderer.sprite = Resources.Load<Sprite>("Textures/GameField/GameFieldGridCell_" + spriteType);
	}
}
