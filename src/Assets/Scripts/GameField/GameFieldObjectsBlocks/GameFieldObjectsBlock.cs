/*
 * Runs a draggable block of moving pieces that waits in a panel until the player places it on the
 * grid. Init creates the pieces, either from preset data or from GenerateGameFieldObjects. It adds
 * one faded ghost copy per piece in a hidden container, shows tutorial hints when allowed drop
 * cells are set, and scales the block in. In standardMode, pressing the block locks the other
 * blocks and drags it. Each drag step maps every piece to a grid cell, checks the drop, and
 * simulates where each ghost would slide, colouring the trail. On release a valid block hands its
 * pieces to the grid and is destroyed; otherwise it goes back to the panel. In refreshMode and
 * boosterMode a tap uses up one action, and the block shrinks away and is removed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameFieldObjectsBlock : GameFieldObjectsBlockBase
{
    /// <summary>
    /// Receives the pointer events; it is turned off while the block is locked or is being removed.
    /// </summary>
    [SerializeField] protected BoxCollider boxCollider;
    /// <summary>
    /// Holds the ghost pieces; it is active only while the current drop position is valid.
    /// </summary>
    [SerializeField] protected GameObject gameFieldObjectsFinalPositionContainer;
    [SerializeField] protected SpriteRenderer gameFieldObjectsRefreshImage;

    protected GameFieldObjectsBlockType gameFieldObjectsBlockType;
    /// <summary>
    /// Result of the last CheckDropPosition; OnDrop places the pieces only when this is true.
    /// </summary>
    protected bool blockEnableDisableState = true;

    /// <summary>
    /// Added to the pointer position so the block hovers three cells above it while dragged.
    /// </summary>
    protected Vector3 positionOffset = Vector3.zero;
    /// <summary>
    /// gameFieldObjectsList, gameFieldObjectPointsList and gameFieldObjectsFinalPositionPointerList
    /// are filled together and matched by index.
    /// </summary>
    protected List<GameFieldObjectBase> gameFieldObjectsList = new List<GameFieldObjectBase>();
    protected List<GameFieldObjectBase> gameFieldObjectsFinalPositionPointerList = new List<GameFieldObjectBase>();
    /// <summary>
    /// Cell under each piece; (-1, -1) means the piece is outside the grid.
    /// </summary>
    protected List<Point> gameFieldObjectPointsList = new List<Point>();

    /// <summary>
    /// In standardMode the block is dragged and dropped; in the other two modes a tap uses up
    /// actionCount and removes the block.
    /// </summary>
    public enum eGameFieldObjectsBlockOperationMode
    {
        standardMode,
        refreshMode,
        boosterMode
    }

    protected eGameFieldObjectsBlockOperationMode operationMode;

    /// <summary>
    /// When set, Init builds the pieces from this data instead of generating them.
    /// </summary>
    protected List<GameFieldObjectData> settedGameFieldObjectsInBlock;
    /// <summary>
    /// Tutorial cells. When set, they turn on the hand pointer, the info panel and the tutorial
    /// cell sprites, and a drop is valid only on these cells.
    /// </summary>
    protected List<Point> settedAvailablePositionForDrop;

    /// <summary>
    /// Set by CalculateDropZone: true when every piece is over a grid cell, whether or not those
    /// cells are free.
    /// </summary>
    protected bool blockFullyPlacedOnGameField;
    protected bool beginDrag;

    protected int actionCount;

    /// <summary>
    /// The running scale tween, kept so it can be killed before a new one starts.
    /// </summary>
    protected Tweener tweener;

    public override GameFieldObjectsBlockType GameFieldObjectsBlockType
    {
        get { return gameFieldObjectsBlockType; }
    }

    public override void Init(int value = 0)
    {
        // Preset data, drop cells and operation mode are read here and in ScaleToNeededSize, so
        // their setters must run before Init.
        if (settedGameFieldObjectsInBlock != null)
        {
            settedGameFieldObjectsInBlock.ForEach(item =>
            {
                CreateGameFieldObject(item);
            });
        }
        else
        {
            // Empty in this class; a derived block fills the lists here.
            GenerateGameFieldObjects();
        }

        CalculateBoxColliderSize();

        gameFieldObjectsFinalPositionContainer.SetActive(false);
        GameFieldObjectManager.Instance.SubscribeForUpdateCalls(this);

        ChangeSkin(PlayerProfile.GameSkinType, -1);
        
        ShowHandPointerAnimation();
        ChangeSpritedAvailablePositionForDrop(GameFieldGridCell.eGameFieldGridCellSpriteType.Tutorial);

        ShowTutorialInfo();

        gameFieldObjectsRefreshImage.enabled = false;
        gameFieldObjectsRefreshImage.transform.localPosition = new Vector3(0, 0, -2);

        // Starts at zero scale so the following tween grows the block into view.
        gameObject.transform.localScale = Vector3.zero;
        
        ScaleToNeededSize();
    }

    public override void SetGameFieldObjectsInBlock(List<GameFieldObjectData> value)
    {
        settedGameFieldObjectsInBlock = value;
    }

    public override void SetAvailablePositionForDrop(List<Point> value)
    {
        settedAvailablePositionForDrop = value;
    }

    public override void ScaleToNeededSize()
    {
        if (tweener != null)
        {
            // Kill(false) stops the old tween without completing it, so its OnComplete does not
            // run.
            tweener.Kill(false);
        }

        float duration = 0.3f;
        
        if (operationMode == eGameFieldObjectsBlockOperationMode.standardMode)
        {
            // Normal blocks grow to scale 1; refresh and booster blocks grow to 1.2.
            tweener = gameObject.transform.DOScale(1f, duration).OnComplete(() =>
            {
                tweener = null;
            });
        }

        if (operationMode != eGameFieldObjectsBlockOperationMode.standardMode)
        {
            tweener = gameObject.transform.DOScale(1.2f, duration).OnComplete(() =>
            {
                tweener = null;
            });
        }
    }

    protected void ChangeSpritedAvailablePositionForDrop(GameFieldGridCell.eGameFieldGridCellSpriteType spriteType)
    {
        if (settedAvailablePositionForDrop != null)
        {
            settedAvailablePositionForDrop.ForEach(item =>
            {
                GameFieldGrid.Instance.GetGameFieldGridCell(item, false).ChangeSpriteType(spriteType);
            });
        }
    }

    protected void ShowHandPointerAnimation()
    {
        if (settedAvailablePositionForDrop != null)
        {
            GameFieldTutorialManager.Instance.ShowHandPointer();

            Vector3 position = Vector3.zero;
            // Moves the hand pointer to the centre of the tutorial cells; for example, cells at
            // world x 0 and 2 on the same row give x 1. z is zeroed before the division.
            settedAvailablePositionForDrop.ForEach(item =>
            {
                position += GameFieldGrid.Instance.CellPositionToWorldPosition(item);
            });
            position.z = 0;
            position /= settedAvailablePositionForDrop.Count;

            GameFieldTutorialManager.Instance.HandPointerMoveToPosition(position);
        }
    }

    protected void HideHandPointerAnimation(bool onFade = true)
    {
        if (settedAvailablePositionForDrop != null)
        {
            GameFieldTutorialManager.Instance.HideHandPointer(onFade);
        }
    }

    protected void ShowTutorialInfo()
    {
        if (settedAvailablePositionForDrop != null)
        {
            GameFieldTutorialManager.Instance.ShowInfoPanel();
        }
    }

    protected void HideTutorialInfo()
    {
        if (settedAvailablePositionForDrop != null)
        {
            GameFieldTutorialManager.Instance.HideInfoPanel();
        }
    }

    protected virtual void CalculateBoxColliderSize()
    {
        // The touch area is two cells wide and four tall, shifted one cell up.
        boxCollider.size = new Vector3(GameFieldGrid.Instance.GetCellSize().x * 2f,
            GameFieldGrid.Instance.GetCellSize().y * 4f, 1f);

        boxCollider.center = new Vector3(0, GameFieldGrid.Instance.GetCellSize().y / 1, 0);
    }

    public override void ChangeSkin(eGameSkinType skinType, float transitionTime)
    {
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
    }

    public override void OnDrag(PointerEventData eventData)
    {
        // Only standardMode blocks follow the pointer.
        if (operationMode == eGameFieldObjectsBlockOperationMode.standardMode)
        {
            CalculateOnDragData(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (operationMode == eGameFieldObjectsBlockOperationMode.standardMode)
        {
            // Other blocks are locked so that only this one reacts while it is held.
            GameFieldObjectPanel.Instance.LockAnotherGameFieldObjectsBlocks(this);
            beginDrag = true;
            // Set before the first CalculateOnDragData so that the block jumps above the pointer
            // at once.
            positionOffset = new Vector3(0, GameFieldGrid.Instance.GetCellSize().y * 3f, 0);
            CalculateOnDragData(eventData);
            
            GameFieldTutorialManager.Instance.HideHandPointer();
        }

        // Uses up one action, turns off the collider so no more taps arrive, shrinks the block
        // and, when the tween finishes, unsubscribes it, removes it from the panel and destroys
        // it.
        if (operationMode == eGameFieldObjectsBlockOperationMode.refreshMode && actionCount > 0)
        {
            AudioController.PlaySound(eSoundClip.ChangeBlock); 
            
            actionCount--;
            gameFieldObjectsRefreshImage.enabled = false;
            boxCollider.enabled = false;

            if (tweener != null)
            {
                tweener.Kill(false);
            }

            gameObject.transform.DOScale(0, 0.3f).OnComplete(() =>
           {
               tweener = null;
               
               GameFieldObjectManager.Instance.UnsubscribeForUpdateCalls(this);

               GameFieldObjectPanel.Instance.RemoveGameFieldObjectsBlock(this, operationMode);
               Destroy(gameObject);
           });
        }

        // Same flow as refreshMode; only the mode passed to the panel differs.
        if (operationMode == eGameFieldObjectsBlockOperationMode.boosterMode && actionCount > 0)
        {
            AudioController.PlaySound(eSoundClip.ChangeBlock); 
            actionCount--;
            gameFieldObjectsRefreshImage.enabled = false;
            boxCollider.enabled = false;

            if (tweener != null)
            {
                tweener.Kill(false);
            }

            gameObject.transform.DOScale(0, 0.3f).OnComplete(() =>
            {
                tweener = null;
                
                GameFieldObjectManager.Instance.UnsubscribeForUpdateCalls(this);

                GameFieldObjectPanel.Instance.RemoveGameFieldObjectsBlock(this, operationMode);
                Destroy(gameObject);
            });
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (operationMode == eGameFieldObjectsBlockOperationMode.standardMode)
        {
            // Undoes the lock set in OnPointerDown before the drop is resolved.
            GameFieldObjectPanel.Instance.UnlockAnotherGameFieldObjectsBlocks(this);
            beginDrag = false;
            OnDrop();
        }
    }

    protected virtual void CalculateOnDragData(PointerEventData eventData)
    {
        // The depth is the negated camera z, so for a camera at negative z facing +z the point
        // lies on the z = 0 plane.
        Vector3 pointerPositionInWorld =
            GameFieldCameraController.GameCamera.ScreenToWorldPoint(
                new Vector3(eventData.position.x, eventData.position.y, -GameFieldCameraController.GameCamera.transform.position.z));

        gameObject.transform.position = pointerPositionInWorld + positionOffset;

        for (int i = 0; i < gameFieldObjectsList.Count; i++)
        {
            if (GameFieldGrid.Instance.PositionIsInGameFieldGrid(gameFieldObjectsList[i].gameObject.transform
                .position))
            {
                // Each piece's cell comes from its own world position, so the cells follow the
                // block's shape.
                gameFieldObjectPointsList[i] = GameFieldGrid.Instance.WorldPositionToCellPosition(
                    gameFieldObjectsList[i].gameObject.transform
                        .position);
            }
            else
            {
                gameFieldObjectPointsList[i] = new Point(-1, -1);
            }
        }

        // Order matters: CheckDropPosition toggles the ghost container, CalculateDropZone sets
        // blockFullyPlacedOnGameField, and the ghost simulation runs only while the container is
        // active.
        CheckDropPosition();
        CalculateDropZone();
        CalculateGameFieldObjectsFinalPosition();
    }

    public override void LockGameFieldObjectsBlock()
    {
        // Called when another block is held: tutorial hints are hidden, taps are blocked and the
        // pieces are dimmed.
        ChangeSpritedAvailablePositionForDrop(GameFieldGridCell.eGameFieldGridCellSpriteType.Normal);
        
        HideHandPointerAnimation(false);
        HideTutorialInfo();
        
        boxCollider.enabled = false;

        gameFieldObjectsList.ForEach(item => { item.EnableDisableGameFieldObject(false); });
    }

    public override void UnlockGameFieldObjectsBlock()
    {
        ChangeSpritedAvailablePositionForDrop(GameFieldGridCell.eGameFieldGridCellSpriteType.Tutorial);
        
        ShowHandPointerAnimation();
        ShowTutorialInfo();
        
        boxCollider.enabled = true;
        
        gameFieldObjectsList.ForEach(item => { item.EnableDisableGameFieldObject(true); });
    }

    public override void UpdateCall()
    {
        // The base update runs only while the block is being dragged.
        if (!beginDrag)
        {
            return;
        }

        base.UpdateCall();
    }

    protected virtual void OnDrop()
    {
        // Clears the trail and tutorial colouring left by the drag.
        GameFieldGrid.Instance.SetNormalGameFieldGridCellsSpriteType();
        
        if (blockEnableDisableState)
        {
            HideTutorialInfo();
            AudioController.PlaySound(eSoundClip.InstalBlock);
            // The pieces have to be moved out of the block first, because the block object is
            // destroyed right after.
            SetGameFieldObjectsOnGameField();

            GameFieldObjectManager.Instance.UnsubscribeForUpdateCalls(this);
            GameFieldObjectPanel.Instance.RemoveGameFieldObjectsBlock(this, operationMode);
            Destroy(gameObject);
        }
        else
        {
            ChangeSpritedAvailablePositionForDrop(GameFieldGridCell.eGameFieldGridCellSpriteType.Tutorial);
            ShowHandPointerAnimation();
            ShowTutorialInfo();
            
            if (blockFullyPlacedOnGameField)
            {
                // The refusal sound plays only when the whole block was over the grid but the drop
                // was still rejected.
                AudioController.PlaySound(eSoundClip.CanNotInstal);   
            }
            
            EnableDisableGameFieldObjectsFinalPositionContainer(false);

            // Puts the pieces back to full opacity so the block looks normal in the panel.
            EnableDisableBlock(true);

            GameFieldObjectPanel.Instance.ReturnGameFieldObjectsBlock(this);
        }
    }

    protected virtual void SetGameFieldObjectsOnGameField()
    {
        // One level step is counted per placed block, not per piece.
        GameFieldManager.Instance.AddLevelStep();
        foreach (GameFieldObjectMovingInDirectionBase gameFieldObject in gameFieldObjectsList)
        {
            Point cellPosition =
                GameFieldGrid.Instance.WorldPositionToCellPosition(gameFieldObject.gameObject.transform.position);
            // InitData moves each piece into the grid container and starts its movement, so the
            // pieces survive the destruction of the block.
            gameFieldObject.InitData(cellPosition);
        }

        // Emptying the list stops later calls from reaching pieces that now belong to the grid.
        gameFieldObjectsList.Clear();
    }

    protected virtual Vector3 CalculateDropZone()
    {
        // Sums the world positions of the cells under the pieces and averages x and y; for
        // example, cells at (0,0) and (1,0) with z 0 give (0.5, 0, -0.5). If any piece is off the
        // grid the loop stops, and the partial, unaveraged sum is returned with the flag false.
        var dropZone = new Vector3(0, 0, -0.5f);
        bool valid = true;

        for (int i = 0; i < gameFieldObjectPointsList.Count; i++)
        {
            if (gameFieldObjectPointsList[i] != new Point(-1, -1))
            {
                dropZone += GameFieldGrid.Instance.CellPositionToWorldPosition(gameFieldObjectPointsList[i]);
            }
            else
            {
                valid = false;
                break;
            }
        }

        if (valid)
        {
            dropZone = new Vector3(dropZone.x / gameFieldObjectPointsList.Count, dropZone.y / gameFieldObjectPointsList.Count,
                dropZone.z);
        }

        blockFullyPlacedOnGameField = valid;

        return dropZone;
    }

    protected virtual void CheckDropPosition()
    {
        // A drop is valid only if every piece is on an in-range, empty cell and, with tutorial
        // cells, on one of those cells. All pieces are checked with no early exit.
        bool availablePosition = true;

        if (settedAvailablePositionForDrop == null)
        {
            for (int i = 0; i < gameFieldObjectsList.Count; i++)
            {
                if (GameFieldGrid.Instance.PointIsInGridRange(gameFieldObjectPointsList[i]))
                {
                    if (GameFieldGrid.Instance.GetGameFieldGridCell(gameFieldObjectPointsList[i])
                            .GameFieldObjectsOnCell.Count > 0)
                    {
                        availablePosition = false;
                    }
                }
                else
                {
                    availablePosition = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < gameFieldObjectsList.Count; i++)
            {
                if (GameFieldGrid.Instance.PointIsInGridRange(gameFieldObjectPointsList[i])
                    && settedAvailablePositionForDrop.Exists(item => item == gameFieldObjectPointsList[i]))
                {
                    if (GameFieldGrid.Instance.GetGameFieldGridCell(gameFieldObjectPointsList[i])
                            .GameFieldObjectsOnCell.Count > 0)
                    {
                        availablePosition = false;
                    }
                }
                else
                {
                    availablePosition = false;
                }
            }
        }

        EnableDisableGameFieldObjectsFinalPositionContainer(availablePosition);
        EnableDisableBlock(availablePosition);
    }

    protected virtual void CalculateGameFieldObjectsFinalPosition()
    {
        // Colouring from the last drag step is reset, and the tutorial cells are coloured again.
        GameFieldGrid.Instance.SetNormalGameFieldGridCellsSpriteType();
        ChangeSpritedAvailablePositionForDrop(GameFieldGridCell.eGameFieldGridCellSpriteType.Tutorial);

        if (gameFieldObjectsFinalPositionContainer.activeSelf)
        {
            List<Point> pointsOccupiedByFutureCells = new List<Point>();

            for (int i = 0; i < gameFieldObjectsFinalPositionPointerList.Count; i++)
            {
                // Each ghost starts on the cell of the piece with the same index.
                gameFieldObjectsFinalPositionPointerList[i].gameObject.transform.position =
                    GameFieldGrid.Instance.CellPositionToWorldPosition(gameFieldObjectPointsList[i]);

                pointsOccupiedByFutureCells.Add(gameFieldObjectPointsList[i]);
            }

            bool continueCalculation = true;

            // Passes repeat while any ghost moved, because a ghost that moves may free a cell
            // another ghost is waiting for. For example, ghosts at (0,0) and (1,0) both pointing
            // right, with a grid piece at (4,0): B slides to (3,0), then on the next pass A slides
            // to (2,0), and a third pass changes nothing.
            while (continueCalculation)
            {
                continueCalculation = false;

                for (int i = 0; i < gameFieldObjectsFinalPositionPointerList.Count; i++)
                {
                    bool continueCalculationCurrent = true;

                    while (continueCalculationCurrent)
                    {
                        continueCalculationCurrent = false;

                        Point currentCellPosition =
                            GameFieldGrid.Instance.WorldPositionToCellPosition(gameFieldObjectsFinalPositionPointerList[i]
                                .gameObject.transform
                                .position);
                        Point nextPosition = GameFieldGrid.Instance.GetNearPoint(currentCellPosition,
                            ((GameFieldObjectMovingInDirectionBase)gameFieldObjectsFinalPositionPointerList[i])
                            .directionOfTravel);

                        // A ghost steps on only into an existing neighbour cell with no grid piece
                        // and no ghost on it. It does not enter cells held by moving pieces, as
                        // real pieces may.
                        if ((nextPosition != currentCellPosition) &&
                            (GameFieldGrid.Instance.GetGameFieldGridCell(nextPosition, false).GameFieldObjectsOnCell
                                 .Count == 0) &&
                            (gameFieldObjectsFinalPositionPointerList.TrueForAll(
                                item =>
                                    GameFieldGrid.Instance.WorldPositionToCellPosition(item.gameObject.transform
                                        .position) != nextPosition)))
                        {
                            continueCalculation = true;
                            continueCalculationCurrent = true;
                            gameFieldObjectsFinalPositionPointerList[i].gameObject.transform.position =
                                GameFieldGrid.Instance.CellPositionToWorldPosition(nextPosition);

                            pointsOccupiedByFutureCells.Add(nextPosition);
                        }
                    }
                }
            }

            // Every start and passed cell is coloured as the trail.
            pointsOccupiedByFutureCells.ForEach(item =>
            {
                GameFieldGrid.Instance.GetGameFieldGridCell(item, false).ChangeSpriteType(GameFieldGridCell.eGameFieldGridCellSpriteType.Trail);
            });
        }
    }

    protected virtual void EnableDisableBlock(bool value)
    {
        // Pieces are re-tinted only when the state changes.
        if (blockEnableDisableState != value)
        {
            gameFieldObjectsList.ForEach(item => item.EnableDisableGameFieldObject(value));
            blockEnableDisableState = value;
        }
    }

    protected virtual void EnableDisableGameFieldObjectsFinalPositionContainer(bool value)
    {
        if (gameFieldObjectsFinalPositionContainer.activeSelf != value)
        {
            gameFieldObjectsFinalPositionContainer.SetActive(value);
        }
    }

    protected virtual void GenerateGameFieldObjects()
    {
    }

    protected virtual void CreateGameFieldObject(Point offset)
    {
        GameFieldObjectMovingInDirectionBase gameFieldObject = null;

        // Chance is in [0, 100): below 3.5 gives a bomb, 3.5 to 7 a rainbow arrow, and anything
        // higher a normal arrow, about 93 %.
        float chance = UnityEngine.Random.Range(0, 100f);

        if (chance < 3.5)
        {
            gameFieldObject = GameFieldObjectManager.Instance.CreateRandomGameFieldBoosterBomb();
        }
        else if (chance < 7)
        {
            gameFieldObject = GameFieldObjectManager.Instance.CreateRandomGameFieldArrowRainbow();
        }
        else
        {
            gameFieldObject = GameFieldObjectManager.Instance.CreateRandomGameFieldArrow();
        }


        gameFieldObject.gameObject.transform.SetParent(gameObject.transform);
        gameFieldObject.gameObject.transform.localPosition = CalculateGameFieldObjectPosition(offset);

        gameFieldObjectsList.Add(gameFieldObject);
        // The cell is read after parenting, so it reflects the block's current position.
        gameFieldObjectPointsList.Add(
            GameFieldGrid.Instance.WorldPositionToCellPosition(gameFieldObject.gameObject.transform.position));

        CreateGameFieldObjectFinalPositionPointer(gameFieldObject);
    }

    protected virtual void CreateGameFieldObject(GameFieldObjectData gameFieldObjectData)
    {
        // Builds a piece from preset data and places it at the data's offset inside the block.
        GameFieldObjectMovingInDirectionBase gameFieldObject =
            GameFieldObjectManager.Instance.CreateGameFieldObject(gameFieldObjectData);

        gameFieldObject.gameObject.transform.SetParent(gameObject.transform);
        gameFieldObject.gameObject.transform.localPosition =
            CalculateGameFieldObjectPosition(gameFieldObjectData.position);

        gameFieldObjectsList.Add(gameFieldObject);
        gameFieldObjectPointsList.Add(
            GameFieldGrid.Instance.WorldPositionToCellPosition(gameFieldObject.gameObject.transform.position));

        CreateGameFieldObjectFinalPositionPointer(gameFieldObject);
    }

    protected virtual void CreateGameFieldObjectFinalPositionPointer(GameFieldObjectMovingInDirectionBase gameFieldObject)
    {
        GameFieldObjectMovingInDirectionBase gameFieldObjectFinalPositionPointer = null;

        // The ghost copies the piece's direction, plus arrowColor for a GameFieldArrow, and is
        // added in the same order as the pieces, so the indexes line up.
        if (gameFieldObject is GameFieldArrow)
        {
            gameFieldObjectFinalPositionPointer = GameFieldObjectManager.Instance.CreateGameFieldArrow(
                gameFieldObject.directionOfTravel, (gameFieldObject as GameFieldArrow).arrowColor);
        }

        if (gameFieldObject is GameFieldBoosterBomb)
        {
            gameFieldObjectFinalPositionPointer =
                GameFieldObjectManager.Instance.CreateGameFieldBoosterBomb(gameFieldObject.directionOfTravel);
        }

        gameFieldObjectFinalPositionPointer.gameObject.transform.SetParent(
            gameFieldObjectsFinalPositionContainer.transform);
        // Ghosts are drawn faded and are never placed on the grid.
        gameFieldObjectFinalPositionPointer.EnableFinalPositionPointerMode();

        gameFieldObjectsFinalPositionPointerList.Add(gameFieldObjectFinalPositionPointer);
    }

    public override void SetGameFieldObjectsBlockOperationMode(
        eGameFieldObjectsBlockOperationMode OperationMode, int ActionCount)
    {
        operationMode = OperationMode;
        actionCount = ActionCount;

        // The icon is hidden first and turned on only for refresh or booster blocks that still
        // have actions left.
        gameFieldObjectsRefreshImage.enabled = false;

        if (operationMode == eGameFieldObjectsBlockOperationMode.standardMode)
        {
            gameFieldObjectsRefreshImage.enabled = false;
        }

        if (operationMode == eGameFieldObjectsBlockOperationMode.refreshMode)
        {
            if (actionCount > 0)
            {
                gameFieldObjectsRefreshImage.enabled = true;
            }

            // The icon sprite is loaded from Resources by path on each call.
            gameFieldObjectsRefreshImage.sprite =
                Resources.Load<Sprite>("Textures/UI/ChangeCubeIcon");
        }

        if (operationMode == eGameFieldObjectsBlockOperationMode.boosterMode)
        {
            if (actionCount > 0)
            {
                gameFieldObjectsRefreshImage.enabled = true;
            }

            gameFieldObjectsRefreshImage.sprite =
                Resources.Load<Sprite>("Textures/UI/Icon_BombBooster");
        }
    }
}
