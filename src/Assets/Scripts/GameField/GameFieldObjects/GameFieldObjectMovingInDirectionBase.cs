/*
 * Runs a piece on the grid that slides one cell at a time in its own direction until something
 * blocks it. InitData, or InitDataInfo followed by InitDataCalls, places the piece on a cell and
 * registers it with the manager, which then sends UpdateCall. The manager is also told that an
 * activity has started; the first UpdateCall reports it ended. Each frame MotionControl picks the
 * neighbouring cell in directionOfTravel, occupies it, and MoveGameFieldObject slides the piece
 * there before freeing the old cell. When the piece is blocked, EndMoving plays a collision clip
 * and reports the end of the activity 0.6 s later. cellPosition, nextCellPosition, betweenCells
 * and isMoving hold the movement state between these calls.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class GameFieldObjectMovingInDirectionBase : GameFieldObjectBase
{
    /// <summary>
    /// Its world bounds set the scale in SetCellSize, and its colour alpha marks the normal, dimmed
    /// and final-position-pointer states.
    /// </summary>
    [SerializeField] protected SpriteRenderer gameFieldObjectSpriteRenderer;
    [SerializeField] protected SpriteRenderer gameFieldArrowSpriteRenderer;
    [SerializeField] protected Animation animation;
    
    /// <summary>
    /// Public because other moving pieces read it in MotionControl: a cell held only by moving
    /// pieces with the same direction can still be entered.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// True from OccupyNextCell until FreePreviousCell; in that time the piece is registered on
    /// both cellPosition and nextCellPosition.
    /// </summary>
    protected bool betweenCells;
    /// <summary>
    /// Makes the first UpdateCall after placement end the activity that InitData or InitDataCalls
    /// started.
    /// </summary>
    protected bool justSetted = true;
    /// <summary>
    /// Equals cellPosition while the piece is at rest; while it moves, holds the target cell.
    /// </summary>
    protected Point nextCellPosition;
    
    /// <summary>
    /// In world units per second; one frame moves the piece by this times deltaTime.
    /// </summary>
    protected const float gameFieldObjectMoveSpeed = 20f;

    public GameFieldObjectDirectionOfMoving directionOfTravel;
    
    //INIT
    public virtual void InitData(Point CellPosition)
    {
        // Does the work of InitDataInfo and InitDataCalls in one call: it subscribes, places the
        // piece, occupies its cell and starts the activity.
        GameFieldObjectManager.Instance.SubscribeForUpdateCalls(this);

        cellPosition = CellPosition;
        nextCellPosition = CellPosition;
        gameObject.transform.SetParent(GameFieldGrid.Instance.gameFieldGridObjectsContainer);
        gameObject.transform.position = GameFieldGrid.Instance.CellPositionToWorldPosition(cellPosition);
        GameFieldGrid.Instance.GetGameFieldGridCell(cellPosition).OccupyCell(this);

        justSetted = true;

        GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);
    }

    /// <summary>
    /// Places the piece and occupies its cell without subscribing it, so it stays still until
    /// InitDataCalls is called.
    /// </summary>
    public virtual void InitDataInfo(Point CellPosition)
    {
        cellPosition = CellPosition;
        nextCellPosition = CellPosition;
        gameObject.transform.SetParent(GameFieldGrid.Instance.gameFieldGridObjectsContainer);
        gameObject.transform.position = GameFieldGrid.Instance.CellPositionToWorldPosition(cellPosition);
        GameFieldGrid.Instance.GetGameFieldGridCell(cellPosition).OccupyCell(this);

        justSetted = true;
    }

    public virtual void InitDataCalls()
    {
        // Second half of InitData; without it the piece gets no UpdateCall and never moves.
        GameFieldObjectManager.Instance.SubscribeForUpdateCalls(this);

        GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);
    }

    //WORK
    public override void SetCellSize(Vector2 size)
    {
        // Divides the target size by the sprite's world bounds; for example, a cell 1.5 wide and
        // bounds 0.5 wide give an x scale of 3. The z scale is kept.
        gameObject.transform.localScale = new Vector3(
            size.x / gameFieldObjectSpriteRenderer.bounds.size.x,
            size.y / gameFieldObjectSpriteRenderer.bounds.size.y,
            gameObject.transform.localScale.z);
    }

    protected virtual void DestroyGameFieldObject()
    {
        GameFieldObjectManager.Instance.EndingActivityOfGameFieldObject(this, true);
        GameFieldObjectManager.Instance.UnsubscribeForUpdateCalls(this);
        // Both cells are freed because a piece caught between cells is registered on each of them.
        GameFieldGrid.Instance.GetGameFieldGridCell(cellPosition).FreeCell(this);
        GameFieldGrid.Instance.GetGameFieldGridCell(nextCellPosition).FreeCell(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// No animation is played; a non-null callback runs at once.
    /// </summary>
    public override void ShowSpawnAnimation(Action callBack)
    {
        if (callBack != null)
        {
            callBack();
        }
    }

    public override void MatchGameFieldObject()
    {
        // Clearing isAvailable makes UpdateCall return before MotionControl. The activity started
        // here is ended with true inside DestroyGameFieldObject.
        isAvailable = false;
        GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);
        DestroyGameFieldObject();
    }

    public override void BlowUpGameFieldObject()
    {
        isAvailable = false;
        GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);
        DestroyGameFieldObject();
    }

    protected virtual void StartMoving()
    {
        // The guard makes a run of cells count as one activity; EndMoving clears the flag again.
        if (!isMoving)
        {
            isMoving = true;
            GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);
        }
    }

    protected virtual void EndMoving()
    {
        if (isMoving)
        {
            isMoving = false;

            // The clip name is built from the enum value's name, so each direction needs its own
            // matching clip.
            animation.Play(string.Format("ArrowCollision{0}Animation", directionOfTravel));

            // The empty tween is a 0.6 s timer that fires OnEndMovingAnimation when it completes.
            DOVirtual.Float(0, 1, 0.6f, value =>
            {
            }).OnComplete(OnEndMovingAnimation);
        }
    }

    protected virtual void OnEndMovingAnimation()
    {
        // Puts back the child sprite's scale and offset, which the collision clip may have
        // changed.
        gameFieldObjectSpriteRenderer.gameObject.transform.localScale = Vector3.one;
        gameFieldObjectSpriteRenderer.gameObject.transform.localPosition = Vector3.zero;

        GameFieldObjectManager.Instance.EndingActivityOfGameFieldObject(this, false);
    }

    /// <summary>
    /// The next cell is claimed before the current one is released, so no other piece can take it
    /// during the slide.
    /// </summary>
    protected virtual void OccupyNextCell(Point nextPosition)
    {
        nextCellPosition = nextPosition;
        betweenCells = true;
        GameFieldGrid.Instance.GetGameFieldGridCell(nextPosition).OccupyCell(this);
    }

    protected virtual void FreePreviousCell(Point prevPosition)
    {
        // Promotes the target cell to current; callers pass the old cellPosition as prevPosition
        // so that it is the cell released.
        cellPosition = nextCellPosition;
        betweenCells = false;
        GameFieldGrid.Instance.GetGameFieldGridCell(prevPosition).FreeCell(this);
    }

    //MOTION
    public override void UpdateCall()
    {
        if (justSetted)
        {
            GameFieldObjectManager.Instance.EndingActivityOfGameFieldObject(this, false);
            justSetted = false;
        }

        // IsAvailable comes from the base class; it is false after a match or blow-up.
        if (!IsAvailable())
        {
            return;
        }

        MotionControl(Time.deltaTime);
    }

    protected virtual void MotionControl(float deltaTime)
    {
        // While the piece is sliding, it keeps moving toward nextCellPosition; the neighbour check
        // below runs only when the piece is at rest on a cell.
        if (isMoving && betweenCells)
        {
            // Steps below 0.001 units are skipped; this ends the recursion when almost no time is
            // left.
            if (deltaTime * gameFieldObjectMoveSpeed >= 0.001f)
            {
                MoveGameFieldObject(deltaTime);
            }
        }
        else
        {
            // A result equal to cellPosition is treated as having no neighbour in that direction,
            // so the piece stops.
            Point nextPosition = GameFieldGrid.Instance.GetNearPoint(cellPosition, directionOfTravel);
            if (nextPosition != cellPosition)
            {
                bool canOccupyNextCell = false;

                GameFieldGridCell gameFieldGridCell = GameFieldGrid.Instance.GetGameFieldGridCell(nextPosition);

                if (gameFieldGridCell.GameFieldObjectsOnCell.Count == 0)
                {
                    canOccupyNextCell = true;
                }

                // An occupied cell can be entered only if every piece on it is a moving piece
                // heading the same way, so a line of pieces can follow each other.
                if (gameFieldGridCell.GameFieldObjectsOnCell.Count > 0 &&
                    gameFieldGridCell.GameFieldObjectsOnCell.TrueForAll(item =>
                        item is GameFieldObjectMovingInDirectionBase &&
                        (item as GameFieldObjectMovingInDirectionBase).isMoving &&
                        (item as GameFieldObjectMovingInDirectionBase).directionOfTravel == directionOfTravel))
                {
                    canOccupyNextCell = true;
                }

                if (canOccupyNextCell)
                {
                    OccupyNextCell(nextPosition);
                    StartMoving();

                    if (deltaTime * gameFieldObjectMoveSpeed >= 0.001f)
                    {
                        // betweenCells is now true, so this recursive call takes the first branch
                        // and starts sliding in the same frame.
                        MotionControl(deltaTime);
                    }
                }
                else
                {
                    EndMoving();
                }
            }
            else
            {
                EndMoving();
            }
        }
    }

    protected virtual void MoveGameFieldObject(float deltaTime)
    {
        Vector3 currentPosition = gameObject.transform.position.ToXYVector3();
        Vector3 nextPosition = GameFieldGrid.Instance.CellPositionToWorldPosition(nextCellPosition);

        gameObject.transform.position = Vector3.MoveTowards(currentPosition, nextPosition,
            gameFieldObjectMoveSpeed * deltaTime);

        // Time left over after reaching the target. With speed 20 and deltaTime 0.05 the step is
        // 1; a distance of 0.4 leaves (1 − 0.4) / 20 = 0.03 s.
        float nextDeltaTime =
            (gameFieldObjectMoveSpeed * deltaTime - Vector3.Distance(currentPosition, nextPosition)) /
            gameFieldObjectMoveSpeed;

        // On arrival, the old cell is released and the leftover time goes on to the next cell, so
        // one long frame can cross several cells.
        if (Vector3.Distance(gameObject.transform.position.ToXYVector3(),
                GameFieldGrid.Instance.CellPositionToWorldPosition(nextCellPosition)) < 0.001f)
        {
            FreePreviousCell(cellPosition);
            MotionControl(nextDeltaTime);
        }
    }

    //INFO/FULLY PLACED
    public override void EnableDisableGameFieldObject(bool value)
    {
        if (value)
        {
            // Fully opaque when the piece's block can be dropped, half transparent when it cannot.
            gameFieldObjectSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            gameFieldObjectSpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }

    //FINAL POSITION POINTER
    public override void EnableFinalPositionPointerMode()
    {
        // Ghost copies that mark a predicted final cell are drawn at 30 % opacity.
        gameFieldObjectSpriteRenderer.color = new Color(1f, 1f, 1f, 0.3f);
    }
}
