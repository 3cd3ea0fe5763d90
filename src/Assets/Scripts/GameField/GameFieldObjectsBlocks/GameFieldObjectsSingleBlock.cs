/*
 * Block holding a single game field object at offset (0,0), with its type set to singleBlock.
 */
using UnityEngine;

public class GameFieldObjectsSingleBlock : GameFieldObjectsBlock
{
    public override void Init(int value = 0)
    {
        gameFieldObjectsBlockType = GameFieldObjectsBlockType.singleBlock;

        base.Init();
    }
    protected override void GenerateGameFieldObjects()
    {
        CreateGameFieldObject(new Point( 0, 0));
    }
}
