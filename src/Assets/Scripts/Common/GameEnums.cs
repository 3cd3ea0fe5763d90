public enum eGameSkinType
{
	StandardSkin,
	WhiteSkin,
	BlackSkin
}

public enum ArrowColor
{
	Red,
	Green,
	Blue,
	Yellow,
	Rainbow
}

// The arrow sprite turns by ((int)direction - 1) * -90 degrees: Up is 1.
public enum GameFieldObjectDirectionOfMoving
{
	None,
	Up,
	Right,
	Down,
	Left
}

public enum GameFieldObjectsBlockType
{
	halfSquareBlockHorizontal,
	halfSquareBlockVertical,
	singleBlock
}

public enum eSoundClip
{
	ButtonPush,
	ChangeBlock,
	InstalBlock,
	CanNotInstal
}
