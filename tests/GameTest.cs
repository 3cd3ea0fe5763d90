using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as player/ does, with PlayerPrefs in a temporary folder, a fixed seed and the printed output kept.
public abstract class GameTest : IDisposable
{
	private readonly TextWriter console = Console.Out;
	/// <summary>
	/// A fresh random folder per test, so no saved score or skin leaks between tests.
	/// </summary>
	private readonly string playerPrefsFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		PlayerPrefs.Folder = playerPrefsFolder;
		// The fixed seed makes the handed-out blocks the same on every run.
		UnityEngine.Random.InitState(1);
		// Console is process-wide, which is why tests run one at a time and Dispose restores the
		// writer.
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if (Directory.Exists(playerPrefsFolder))
		{
			Directory.Delete(playerPrefsFolder, true);
		}
	}

	// Puts an object on the field as a dropped block does.
	protected static void Place(ArrowColor color, GameFieldObjectDirectionOfMoving direction, int x, int y)
	{
		GameFieldObjectManager.Instance.CreateGameFieldArrow(direction, color).InitData(new Point(x, y));
	}

	// The object on the cell as the player prints it, or "" when the cell is empty.
	protected static string At(int x, int y)
	{
		GameFieldGridCell cell = GameFieldGrid.Instance.GetGameFieldGridCell(new Point(x, y));
		// Single throws if a cell ever holds two objects.
		return cell.GameFieldObjectsOnCell.Count == 0 ? "" : GamePlayer.Symbol(cell.GameFieldObjectsOnCell.Single());
	}

	protected int Count(string printed)
	{
		// Only whole lines count, such as "sound: CanNotInstal".
		return output.ToString().Split('\n').Count(line => line.Trim() == printed);
	}
}
