// Part of the start (player/), which stands in for the Unity player: runs the frames, turns typed commands into
// pointer events and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GamePlayer
{
	/// <summary>
	/// Each frame advances 1/60 of a second.
	/// </summary>
	public const float FrameTime = 1.0f / 60;
	/// <summary>
	/// This help text is printed at start-up and after any command that is not understood.
	/// </summary>
	public const string Commands = "drag B C R | tap B | reload | booster | ok | skin StandardSkin|WhiteSkin|BlackSkin | show | quit";

	private readonly GameObject scene;

	public GamePlayer(bool tutorialLevel)
	{
		// Frames run before the first Screen so that Start methods have run and the first blocks
		// exist.
		scene = GameFieldScene.Load(tutorialLevel);
		RunUntilStill();
	}

	// One command; what it answers, then the screen.
	public string Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// An argument that is not a number becomes int.MinValue, and the guards below reject that
		// value. So drag 2 3 x gives 2, 3 and int.MinValue, and falls to default.
		int[] numbers = words.Skip(1).Select(item => int.TryParse(item, out int number) ? number : int.MinValue).ToArray();
		eGameSkinType skin;
		string answer;

		switch (words.FirstOrDefault())
		{
			case "drag" when numbers.Length == 3 && !numbers.Contains(int.MinValue):
				answer = Drag(numbers[0], numbers[1], numbers[2]);
				break;
			case "tap" when numbers.Length == 1 && numbers[0] != int.MinValue:
				answer = Tap(numbers[0]);
				break;
			case "reload" when words.Length == 1:
				answer = Click("ButtonReload");
				break;
			case "booster" when words.Length == 1:
				answer = Click("ButtonBooster");
				break;
			case "ok" when words.Length == 1:
				answer = Click("ButtonOk");
				break;
			// Enum.TryParse also accepts numbers, so skin 1 gives WhiteSkin, while skin 7 parses
			// but fails IsDefined.
			case "skin" when words.Length == 2 && Enum.TryParse(words[1], out skin) && Enum.IsDefined(skin):
				PlayerProfile.GameSkinType = skin;
				// Every object with MonoBehaviour_ChangeSkin gets ChangeSkin with the new skin and
				// -1.0f.
				UnityEngine.Object.FindObjectsOfType<MonoBehaviour_ChangeSkin>().ForEach(item => item.ChangeSkin(skin, -1.0f));
				answer = null;
				break;
			case "show" when words.Length == 1:
				answer = null;
				break;
			default:
				answer = "unknown command: " + line + "\ncommands: " + Commands;
				break;
		}
		// Frames run after every command, the unknown ones too, so the screen returned always
		// shows a settled field.
		RunUntilStill();
		return (answer == null ? "" : answer + "\n") + Screen();
	}

	// Frames run until no object moves and no tween is left, for two frames in a row: a still field is checked
	// in the frame after it became still.
	public void RunUntilStill()
	{
		// The cap of 10000 frames, about 167 seconds of game time, returns control even if the
		// field never settles.
		for (int frame = 0, stillFrames = 0; frame < 10000 && stillFrames < 2; frame++)
		{
			EngineStandIn.RunFrames(1, FrameTime);
			// A frame counts as still when no tween is playing and no moving object has isMoving
			// set.
			bool still = DOTween.TotalPlayingTweens() == 0 && !UnityEngine.Object.FindObjectsOfType<GameFieldObjectMovingInDirectionBase>().Any(item => item.isMoving);
			stillFrames = still ? stillFrames + 1 : 0;
		}
	}

	// Presses block B, moves it so that its first object (left or bottom) covers cell (C,R), and releases it.
	// The game holds a block three cells above the finger: the finger is placed for that.
	public string Drag(int block, int column, int row)
	{
		// The finger target is the cell centre, minus the first object's offset from the block,
		// minus three cell heights. With the grid at the origin, cell (2,1) has its centre at
		// (-0.5,-1.5); a first object offset of (-0.5,0) then gives a finger point of (0,-4.5).
		GameFieldObjectsBlockBase gameFieldObjectsBlock = GetBlock(block);
		if (gameFieldObjectsBlock == null)
		{
			return "there is no block " + block;
		}
		Vector3 firstObjectOffset = GetObjectsInBlock(gameFieldObjectsBlock).First().transform.position - gameFieldObjectsBlock.transform.position;
		Vector3 finger = GameFieldGrid.Instance.CellPositionToWorldPosition(new Point(column, row)) - firstObjectOffset.ToXYVector3() - new Vector3(0, GameFieldGrid.Instance.GetCellSize().y * 3);
		// The block is pressed at its own pivot, with one frame after the press, one after the
		// move and one after the release. The field is printed while the block is held, before the
		// release.
		if (!Pointer.Press(ToScreen(gameFieldObjectsBlock.transform.position)))
		{
			return "block " + block + " does not answer";
		}
		EngineStandIn.RunFrames(1, FrameTime);
		Pointer.Move(ToScreen(finger));
		EngineStandIn.RunFrames(1, FrameTime);
		Console.Write("held over the field:\n" + Field());
		Pointer.Release(ToScreen(finger));
		EngineStandIn.RunFrames(1, FrameTime);
		Console.Write("a frame after the release:\n" + SupportPanel() + Blocks());
		return null;
	}

	public string Tap(int block)
	{
		GameFieldObjectsBlockBase gameFieldObjectsBlock = GetBlock(block);
		if (gameFieldObjectsBlock == null)
		{
			return "there is no block " + block;
		}
		// Press and release happen at the same point, with no frame in between.
		return Press(gameFieldObjectsBlock.transform.position) ? null : "block " + block + " does not answer";
	}

	public string Click(string button)
	{
		// The button is pressed at its world position under SupportPanel.
		return Press(scene.transform.Find("SupportPanel/" + button).position) ? null : "nothing answers at " + button;
	}

	private bool Press(Vector3 position)
	{
		if (!Pointer.Press(ToScreen(position)))
		{
			return false;
		}
		Pointer.Release(ToScreen(position));
		return true;
	}

	private static Vector2 ToScreen(Vector3 position)
	{
		return GameFieldCameraController.GameCamera.WorldToScreenPoint(position.ToXYVector3());
	}

	// The panel's blocks from the left, counted from 1.
	public List<GameFieldObjectsBlockBase> GetBlocks()
	{
		// Blocks are numbered from 1, left to right by world x, so the same block can change
		// number when the others move.
		return UnityEngine.Object.FindObjectsOfType<GameFieldObjectsBlockBase>().OrderBy(item => item.transform.position.x).ToList();
	}

	private GameFieldObjectsBlockBase GetBlock(int block)
	{
		List<GameFieldObjectsBlockBase> blocks = GetBlocks();
		// A number outside 1 to Count gives null, which the callers report as no block.
		return block >= 1 && block <= blocks.Count ? blocks[block - 1] : null;
	}

	// A block's objects, left to right and bottom to top.
	public static List<GameFieldObjectMovingInDirectionBase> GetObjectsInBlock(GameFieldObjectsBlockBase block)
	{
		// Only direct children that have a moving-object component count. They are sorted by world
		// x+y, so a row pair with the same y lists its left object first, and a column pair lists
		// its bottom one first.
		return Enumerable.Range(0, block.transform.childCount)
			.Select(index => block.transform.GetChild(index).GetComponent<GameFieldObjectMovingInDirectionBase>())
			.Where(item => item != null)
			.OrderBy(item => item.transform.position.x + item.transform.position.y).ToList();
	}

	// A pair of one column is shown bottom/top, a pair of one row left and right.
	private static bool IsUpright(GameFieldObjectsBlockBase block)
	{
		List<GameFieldObjectMovingInDirectionBase> objects = GetObjectsInBlock(block);
		// A block with one object is never upright; two objects within 0.01 of the same x form a
		// column pair.
		return objects.Count > 1 && Math.Abs(objects[0].transform.position.x - objects[1].transform.position.x) < 0.01f;
	}

	public string Screen()
	{
		StringBuilder screen = new StringBuilder();
		Transform scorePanel = scene.transform.Find("ScorePanel");
		if (scorePanel.gameObject.activeSelf)
		{
			// The string array is passed as the whole argument list of string.Format.
			string[] texts = Enumerable.Range(0, 4).Select(index => scorePanel.GetChild(index).GetComponent<Text>().text).ToArray();
			screen.AppendLine(string.Format("{0} {1}   {2} {3}", texts));
		}
		screen.Append(SupportPanel());
		if (scene.transform.Find("GameFieldUIManager/ButtonPause").gameObject.activeSelf)
		{
			screen.AppendLine("pause button");
		}
		screen.Append(Field());
		screen.Append(Blocks());
		// Each of the two info texts is printed only while its Text is enabled.
		foreach (Text text in new[] { "GameFieldObjectPanel/InfoText", "GameFieldTutorialManager/InfoText" }.Select(item => scene.transform.Find(item).GetComponent<Text>()).Where(item => item.enabled))
		{
			screen.AppendLine("info: " + text.text);
		}
		SpriteRenderer handPointer = scene.transform.Find("GameFieldTutorialManager/HandPointer").GetComponent<SpriteRenderer>();
		if (handPointer.enabled)
		{
			Vector3 position = handPointer.transform.position;
			screen.AppendLine(string.Format("hand pointer at ({0:0.0}, {1:0.0})", position.x, position.y));
		}
		string[] spriteNames = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(item => item.sprite != null).Select(item => item.sprite.name).ToArray();
		// A skin is listed when any sprite's name contains its enum name, such as a sprite whose
		// name contains WhiteSkin.
		IEnumerable<string> skinsInUse = Enum.GetNames(typeof(eGameSkinType)).Where(skin => spriteNames.Any(name => name.Contains(skin)));
		screen.AppendLine("skin: " + PlayerProfile.GameSkinType + " (sprites of " + string.Join(", ", skinsInUse) + ")");
		return screen.ToString();
	}

	// The visible buttons, each with the reload count, its ad icon, and whether it is locked.
	private string SupportPanel()
	{
		Transform supportPanel = scene.transform.Find("SupportPanel");
		if (!supportPanel.gameObject.activeSelf)
		{
			return "";
		}
		StringBuilder line = new StringBuilder("support panel:");
		// Only active buttons are listed. Substring(6) drops the six letters of Button, so
		// ButtonReload prints as reload.
		foreach (Transform button in new[] { "ButtonReload", "ButtonBooster", "ButtonOk" }.Select(item => supportPanel.Find(item)).Where(item => item.gameObject.activeSelf))
		{
			Transform usesText = button.Find("UsesText");
			Transform adsIcon = button.Find("AdsIcon");
			// The uses count is shown only when it is not empty, ad only while the icon is active,
			// and locked while the collider is disabled.
			line.Append(" [" + button.gameObject.name.Substring(6).ToLower()
				+ (usesText != null && usesText.GetComponent<Text>().text != "" ? " " + usesText.GetComponent<Text>().text : "")
				+ (adsIcon != null && adsIcon.gameObject.activeSelf ? " ad" : "")
				+ (button.GetComponent<BoxCollider>().enabled ? "" : " locked") + "]");
		}
		return line.AppendLine().ToString();
	}

	// Row 5 at the top; each cell shows its object, or o for a cell marked Tutorial, * for Trail, . else.
	private static string Field()
	{
		StringBuilder field = new StringBuilder();
		for (int row = 5; row >= 0; row--)
		{
			field.Append(row);
			for (int column = 0; column < 6; column++)
			{
				GameFieldGridCell cell = GameFieldGrid.Instance.GetGameFieldGridCell(new Point(column, row));
				string sprite = cell.GetComponent<SpriteRenderer>().sprite.name;
				// Only the first object on a cell is shown. A symbol has two characters and dots
				// have one, so the prefixes keep every column three wide to match the footer. The
				// sprite names end in the cell's sprite type because GameFieldGridCell loads its
				// texture by that type.
				field.Append(cell.GameFieldObjectsOnCell.Count > 0 ? " " + Symbol(cell.GameFieldObjectsOnCell[0]) : sprite.EndsWith("Tutorial") ? "  o" : sprite.EndsWith("Trail") ? "  *" : "  .");
			}
			field.AppendLine();
		}
		return field.AppendLine("   0  1  2  3  4  5").ToString();
	}

	private string Blocks()
	{
		StringBuilder line = new StringBuilder("blocks:");
		List<GameFieldObjectsBlockBase> blocks = GetBlocks();
		for (int i = 0; i < blocks.Count; i++)
		{
			SpriteRenderer icon = blocks[i].transform.Find("RefreshImage").GetComponent<SpriteRenderer>();
			// The output looks like 1[R^/Gv] for a column pair and 2[B> Y<] for a row pair, with
			// locked and the refresh sprite's name added when they apply.
			line.Append(string.Format(" {0}[{1}]{2}{3}", i + 1, string.Join(IsUpright(blocks[i]) ? "/" : " ", GetObjectsInBlock(blocks[i]).Select(Symbol)),
				blocks[i].GetComponent<BoxCollider>().enabled ? "" : " locked",
				icon.enabled ? " (" + icon.sprite.name + ")" : ""));
		}
		return line.AppendLine().ToString();
	}

	// Colour and direction of an arrow (W for Rainbow), or @ and direction of a bomb.
	public static string Symbol(GameFieldObjectBase gameFieldObject)
	{
		// The cast requires every shown object to be a moving object.
		GameFieldObjectMovingInDirectionBase movingObject = (GameFieldObjectMovingInDirectionBase)gameFieldObject;
		// A colour prints its first letter, so Red gives R and Blue gives B. Rainbow prints W, and
		// a bomb prints @.
		string letter = movingObject is GameFieldArrow ? (movingObject as GameFieldArrow).arrowColor == ArrowColor.Rainbow ? "W" : (movingObject as GameFieldArrow).arrowColor.ToString().Substring(0, 1) : "@";
		// The direction enum indexes the string, with None printing a dot. A blue arrow moving
		// left therefore prints B<.
		return letter + ".^>v<"[(int)movingObject.directionOfTravel];
	}
}
