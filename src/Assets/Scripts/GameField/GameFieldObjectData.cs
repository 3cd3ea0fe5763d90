// One object of a block: its offset in the block, direction, colour, and whether it is a booster bomb.
public class GameFieldObjectData
{
	public Point position;
	public GameFieldObjectDirectionOfMoving directionOfTravel;
	public ArrowColor arrowColor;
	public bool isBoosterBomb;

	public GameFieldObjectData(Point Position, GameFieldObjectDirectionOfMoving DirectionOfTravel, ArrowColor ArrowColor, bool IsBoosterBomb = false)
	{
		position = Position;
		directionOfTravel = DirectionOfTravel;
		arrowColor = ArrowColor;
		isBoosterBomb = IsBoosterBomb;
	}
}
