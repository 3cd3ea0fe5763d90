/*
 * Builds the arrows and booster bombs from the two prefabs loaded in Awake, giving each the
 * current skin and the grid's cell size. Each frame, Update raises OnUpdate and then calls every
 * subscriber's UpdateCall. While any object is registered as active, the object panel stays
 * locked. In a frame with none active, the still field is checked: bombs blow up first, then lines
 * of arrows match, and the player scores one point for each object removed. Objects register and
 * unregister themselves through StartActivityOfGameFieldObject and
 * EndingActivityOfGameFieldObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Creates the field objects, calls their updates, keeps which of them are active and checks the field once it is still.
public class GameFieldObjectManager : MonoBehaviour
{
	/// <summary>
	/// Filled in Awake; as GameObject gives null when the loaded resource is not a GameObject.
	/// </summary>
	private GameObject gameFieldArrowPrefab;
	private GameObject gameFieldBoosterBombPrefab;

	private List<IGameFieldObjectUpdateCall> updateCallSubscribers = new List<IGameFieldObjectUpdateCall>();
	/// <summary>
	/// A set, so repeated StartActivity calls for one object count once, and the panel lock follows
	/// its count.
	/// </summary>
	private HashSet<GameFieldObjectBase> activeGameFieldObjects = new HashSet<GameFieldObjectBase>();
	/// <summary>
	/// Tracks the lock state so that Lock and Unlock are each called once per change, not every
	/// frame.
	/// </summary>
	private bool gameFieldObjectPanelLocked;

	public event Action OnUpdate;

	private static GameFieldObjectManager instance;
	public static GameFieldObjectManager Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;

		gameFieldArrowPrefab = Resources.Load("GameField/GameFieldObjects/GameFieldArrow") as GameObject;
		gameFieldBoosterBombPrefab = Resources.Load("GameField/GameFieldObjects/GameFieldBoosterBomb") as GameObject;
	}

	//CREATION
	public GameFieldArrow CreateGameFieldArrow(GameFieldObjectDirectionOfMoving directionOfTravel, ArrowColor arrowColor)
	{
		GameFieldArrow gameFieldArrow = (GameObject.Instantiate(gameFieldArrowPrefab) as GameObject).GetComponent<GameFieldArrow>();
		gameFieldArrow.InitGraphics(directionOfTravel, arrowColor, PlayerProfile.GameSkinType);
		gameFieldArrow.SetCellSize(GameFieldGrid.Instance.GetCellSize());
		return gameFieldArrow;
	}

	public GameFieldBoosterBomb CreateGameFieldBoosterBomb(GameFieldObjectDirectionOfMoving directionOfTravel)
	{
		GameFieldBoosterBomb gameFieldBoosterBomb = (GameObject.Instantiate(gameFieldBoosterBombPrefab) as GameObject).GetComponent<GameFieldBoosterBomb>();
		gameFieldBoosterBomb.InitGraphics(directionOfTravel, PlayerProfile.GameSkinType);
		gameFieldBoosterBomb.SetCellSize(GameFieldGrid.Instance.GetCellSize());
		return gameFieldBoosterBomb;
	}

	public GameFieldObjectMovingInDirectionBase CreateGameFieldObject(GameFieldObjectData gameFieldObjectData)
	{
		if (gameFieldObjectData.isBoosterBomb)
		{
			return CreateGameFieldBoosterBomb(gameFieldObjectData.directionOfTravel);
		}
		return CreateGameFieldArrow(gameFieldObjectData.directionOfTravel, gameFieldObjectData.arrowColor);
	}

	public GameFieldArrow CreateRandomGameFieldArrow()
	{
		// Random.Range excludes its int upper bound, so this gives Red to Yellow and never
		// Rainbow.
		return CreateGameFieldArrow(GetRandomDirection(), (ArrowColor)UnityEngine.Random.Range((int)ArrowColor.Red, (int)ArrowColor.Rainbow));
	}

	public GameFieldArrow CreateRandomGameFieldArrowRainbow()
	{
		return CreateGameFieldArrow(GetRandomDirection(), ArrowColor.Rainbow);
	}

	public GameFieldBoosterBomb CreateRandomGameFieldBoosterBomb()
	{
		return CreateGameFieldBoosterBomb(GetRandomDirection());
	}

	private GameFieldObjectDirectionOfMoving GetRandomDirection()
	{
		// The +1 makes Left reachable; None is never chosen.
		return (GameFieldObjectDirectionOfMoving)UnityEngine.Random.Range((int)GameFieldObjectDirectionOfMoving.Up, (int)GameFieldObjectDirectionOfMoving.Left + 1);
	}

	//UPDATES
	public void SubscribeForUpdateCalls(IGameFieldObjectUpdateCall subscriber)
	{
		if (!updateCallSubscribers.Contains(subscriber))
		{
			updateCallSubscribers.Add(subscriber);
		}
	}

	public void UnsubscribeForUpdateCalls(IGameFieldObjectUpdateCall subscriber)
	{
		updateCallSubscribers.Remove(subscriber);
	}

	//ACTIVITY
	public void StartActivityOfGameFieldObject(GameFieldObjectBase gameFieldObject)
	{
		activeGameFieldObjects.Add(gameFieldObject);
	}

	public void EndingActivityOfGameFieldObject(GameFieldObjectBase gameFieldObject, bool gameFieldObjectDestroyed)
	{
		activeGameFieldObjects.Remove(gameFieldObject);
	}

	private void Update()
	{
		if (OnUpdate != null)
		{
			OnUpdate();
		}

		// Subscribers are called from a copy, so one can unsubscribe during UpdateCall. The
		// Contains check skips a subscriber removed earlier in the same pass.
		foreach (IGameFieldObjectUpdateCall subscriber in updateCallSubscribers.ToArray())
		{
			if (updateCallSubscribers.Contains(subscriber))
			{
				subscriber.UpdateCall();
			}
		}

		// While anything is active, the field is not checked and the panel stays locked.
		if (activeGameFieldObjects.Count > 0)
		{
			if (!gameFieldObjectPanelLocked)
			{
				gameFieldObjectPanelLocked = true;
				GameFieldObjectPanel.Instance.LockGameFieldObjectPanel();
			}
			return;
		}

		// The check runs on every frame the field has nothing active. The count is read again
		// afterwards, so the panel is unlocked only when the check leaves nothing registered as
		// active.
		CheckGameField();

		if (activeGameFieldObjects.Count == 0 && gameFieldObjectPanelLocked)
		{
			gameFieldObjectPanelLocked = false;
			GameFieldObjectPanel.Instance.UnlockGameFieldObjectPanel();
		}
	}

	//CHECK OF THE STILL FIELD
	private void CheckGameField()
	{
		int columns = 0;
		int rows = 0;
		// The field's sizes are private, so they are counted by probing PointIsInGridRange; a 6 by
		// 6 grid gives 6 and 6.
		while (GameFieldGrid.Instance.PointIsInGridRange(new Point(columns, 0)))
		{
			columns++;
		}
		while (GameFieldGrid.Instance.PointIsInGridRange(new Point(0, rows)))
		{
			rows++;
		}
		HashSet<GameFieldObjectBase> removedGameFieldObjects = new HashSet<GameFieldObjectBase>();

		// Bombs go first, so the objects they blow up are already in the set, and the matching
		// below does not call MatchGameFieldObject on them again.
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				if (GetGameFieldObject(new Point(x, y)) is GameFieldBoosterBomb)
				{
					BlowUpAround(new Point(x, y), removedGameFieldObjects);
				}
			}
		}

		for (int y = 0; y < rows; y++)
		{
			MatchLine(columns, i => new Point(i, y), removedGameFieldObjects);
		}
		for (int x = 0; x < columns; x++)
		{
			MatchLine(rows, i => new Point(x, i), removedGameFieldObjects);
		}

		if (removedGameFieldObjects.Count > 0)
		{
			// The score rises by the number of distinct objects removed: a bomb with four
			// neighbours, plus a separate line of three, adds 8. The best score is updated and
			// shown before the current score.
			PlayerProfile.PlayerScore += removedGameFieldObjects.Count;
			if (PlayerProfile.PlayerScore > PlayerProfile.BestPlayerScore)
			{
				PlayerProfile.BestPlayerScore = PlayerProfile.PlayerScore;
				GameFieldScorePanel.Instance.SetBestScoreValue(PlayerProfile.BestPlayerScore);
			}
			GameFieldScorePanel.Instance.UpdateCurrentPlayerScore();
		}
	}

	private GameFieldObjectBase GetGameFieldObject(Point point)
	{
		List<GameFieldObjectBase> gameFieldObjectsOnCell = GameFieldGrid.Instance.GetGameFieldGridCell(point).GameFieldObjectsOnCell;
		// Gives the first object on the cell, or null for an empty cell.
		return gameFieldObjectsOnCell.Count > 0 ? gameFieldObjectsOnCell[0] : null;
	}

	// Each object in the 3 by 3 cells around the bomb, the bomb itself included.
	private void BlowUpAround(Point bombPoint, HashSet<GameFieldObjectBase> removedGameFieldObjects)
	{
		// Cells off the field are skipped, so a bomb in corner (0,0) covers only four cells.
		for (int x = bombPoint.x - 1; x <= bombPoint.x + 1; x++)
		{
			for (int y = bombPoint.y - 1; y <= bombPoint.y + 1; y++)
			{
				GameFieldObjectBase gameFieldObject = GameFieldGrid.Instance.PointIsInGridRange(new Point(x, y)) ? GetGameFieldObject(new Point(x, y)) : null;
				// Add is false for an object already removed, so it is not blown up a second time.
				if (gameFieldObject != null && removedGameFieldObjects.Add(gameFieldObject))
				{
					gameFieldObject.BlowUpGameFieldObject();
				}
			}
		}
	}

	// Every run of three or more neighbouring available arrows of one colour, a Rainbow arrow counting as any colour.
	// A matched Rainbow stays available until the next update, so that it completes more than one line.
	private void MatchLine(int length, Func<int, Point> pointAt, HashSet<GameFieldObjectBase> removedGameFieldObjects)
	{
		// A run is started from every position, so shorter runs inside a longer one are found
		// again, and the set keeps each arrow to a single match. In the row R R W G G G, start 0
		// gives R R W, which ends at G, and start 2 gives W G G G, so the Rainbow is in both
		// matches.
		for (int start = 0; start < length; start++)
		{
			List<GameFieldArrow> run = new List<GameFieldArrow>();
			ArrowColor? runColor = null;

			for (int i = start; i < length; i++)
			{
				GameFieldArrow gameFieldArrow = GetGameFieldObject(pointAt(i)) as GameFieldArrow;
				// An empty cell, a bomb or an unavailable arrow ends the run. A Rainbow at the
				// start leaves runColor unset until the first coloured arrow.
				if (gameFieldArrow == null || !gameFieldArrow.IsAvailable())
				{
					break;
				}
				if (gameFieldArrow.arrowColor != ArrowColor.Rainbow)
				{
					if (runColor != null && runColor != gameFieldArrow.arrowColor)
					{
						break;
					}
					runColor = gameFieldArrow.arrowColor;
				}
				run.Add(gameFieldArrow);
			}

			// A run needs at least three arrows to match.
			if (run.Count >= 3)
			{
				run.ForEach(item =>
				{
					if (removedGameFieldObjects.Add(item))
					{
						item.MatchGameFieldObject();
					}
				});
			}
		}
	}
}
