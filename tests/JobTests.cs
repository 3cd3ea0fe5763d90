/*
 * Drives the game through GamePlayer commands and Place, then checks the printed screen, the sound
 * and ad lines in output, the grid cells and PlayerProfile. Profile values are set before the
 * GamePlayer is built. Placed objects move only as frames run, so tests run frames before reading
 * cells.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of DESIGN.md, through the scene and the input of player/.
public class JobTests : GameTest
{
	[Fact]
	public void StartShowsFourBlocksTheScoreAndTheSupportPanel()
	{
		// Set first so the panel shows Best 7 beside a score reset to 0.
		PlayerProfile.BestPlayerScore = 7;
		GamePlayer player = new GamePlayer(false);

		Assert.Equal(4, player.GetBlocks().Count);
		// Each block holds one or two objects.
		Assert.All(player.GetBlocks(), block => Assert.InRange(GamePlayer.GetObjectsInBlock(block).Count, 1, 2));
		Assert.Contains("Score 0   Best 7", player.Screen());
		Assert.Contains("support panel: [reload 1] [booster]", player.Screen());
	}

	[Fact]
	public void TutorialHandsOutItsStepsOnTheMarkedCellsOnly()
	{
		GamePlayer player = new GamePlayer(true);
		// The o marks are step one's drop cells, (1,2) and (2,2).
		Assert.Contains("1  .  .  .  .  .  .\n", player.Screen());
		Assert.Contains("2  .  o  o  .  .  .\n", player.Screen());
		Assert.Contains("blocks: 1[Rv Rv]\ninfo: Drag the block to the marked cells!\nhand pointer at (-1.0, -0.5)", player.Screen());
		Assert.DoesNotContain("Score", player.Screen());
		Assert.DoesNotContain("support panel", player.Screen());

		// (1,1) is not marked, so the drop is refused and the cell stays empty.
		player.Execute("drag 1 1 1");
		Assert.Equal(1, Count("sound: CanNotInstal"));
		Assert.Equal("", At(1, 1));

		// Steps in order: the red pair onto (1,2) and (2,2), blue and green onto (4,2) and (4,3),
		// then the single red onto (3,2).
		player.Execute("drag 1 1 2");
		player.Execute("drag 1 4 2");
		Assert.Contains("blocks: 1[Rv]", player.Screen());
		player.Execute("drag 1 3 2");

		// The reds at x 1 to 3 slide to row 0 and vanish as a line, scoring 3, while blue ends at
		// (4,0).
		Assert.Equal(new[] { "", "", "", "", "Bv", "" }, Enumerable.Range(0, 6).Select(x => At(x, 0)));
		Assert.Equal(3, PlayerProfile.PlayerScore);
		// With no step left, the pointer and the marks are gone.
		Assert.DoesNotContain("hand pointer", player.Screen());
		Assert.DoesNotContain("  o", player.Screen());
	}

	[Fact]
	public void DroppedBlockSlidesUntilStoppedAndThePanelRefills()
	{
		GamePlayer player = new GamePlayer(false);
		GameFieldObjectsBlockBase block = player.GetBlocks()[0];
		string[] objects = GamePlayer.GetObjectsInBlock(block).Select(GamePlayer.Symbol).ToArray();

		player.Execute("drag 1 2 3");

		// The screen printed while the block was held, before the next sound line, marks a cell
		// with *.
		Assert.Contains("*", output.ToString().Split("held over the field:")[1].Split("sound:")[0]);
		Assert.Equal(1, Count("sound: InstalBlock"));
		Assert.Equal(1, GameFieldManager.Instance.LevelStep);
		Assert.DoesNotContain(block, player.GetBlocks());
		Assert.Equal(4, player.GetBlocks().Count);
		// Objects under the grid's container are on the field; the panel's blocks hold the rest.
		GameFieldObjectMovingInDirectionBase[] placed = Object.FindObjectsOfType<GameFieldObjectMovingInDirectionBase>().Where(item => item.transform.parent == GameFieldGrid.Instance.gameFieldGridObjectsContainer).ToArray();
		Assert.Equal(objects.OrderBy(item => item), placed.Select(GamePlayer.Symbol).OrderBy(item => item));
		// Each has stopped: GetNearPoint returns its own cell, or the next cell is taken.
		Assert.All(placed, item =>
		{
			Point next = GameFieldGrid.Instance.GetNearPoint(item.GetPosition(), item.directionOfTravel);
			Assert.True(next == item.GetPosition() || GameFieldGrid.Instance.GetGameFieldGridCell(next).GameFieldObjectsOnCell.Count > 0);
		});
	}

	[Fact]
	public void ALineOfThreeVanishesAndTheScoreShowsIt()
	{
		GamePlayer player = new GamePlayer(false);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 0, 0);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 1, 0);
		player.RunUntilStill();
		Assert.Equal("Rv", At(1, 0));

		// It slides from (2,4) to (2,0), completing three reds on row 0, which vanish; best
		// follows to 3 and is stored.
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 2, 4);
		player.RunUntilStill();

		Assert.Equal(new[] { "", "", "" }, new[] { At(0, 0), At(1, 0), At(2, 0) });
		Assert.Contains("Score 3   Best 3", player.Screen());
		Assert.Equal(3, PlayerProfile.BestPlayerScore);
	}

	[Fact]
	public void ReloadChangesABlockAndAnAdGivesOneMoreUse()
	{
		GamePlayer player = new GamePlayer(false);
		// Index 1 is the block that tap 2 picks.
		GameFieldObjectsBlockBase block = player.GetBlocks()[1];

		Assert.Contains("support panel: [ok]", player.Execute("reload"));
		Assert.Contains("info: Choose block to change!", player.Screen());
		player.Execute("tap 2");
		Assert.Equal(1, Count("sound: ChangeBlock"));
		Assert.DoesNotContain(block, player.GetBlocks());
		// The free reload is spent, so the button asks for an ad; the reward gives one use back.
		Assert.Contains("support panel: [reload ad] [booster]", player.Execute("ok"));

		Assert.Contains("support panel: [reload 1] [booster]", player.Execute("reload"));
		Assert.Equal(1, Count("ad: a rewarded ad was shown and watched to its end"));
	}

	[Fact]
	public void BoosterTurnsABlockIntoABombAndAnAdGivesOneMoreUse()
	{
		GamePlayer player = new GamePlayer(false);

		player.Execute("booster");
		Assert.Contains("info: Choose block to set bomb!", player.Screen());
		player.Execute("tap 3");
		Assert.Equal("@.", GamePlayer.Symbol(GamePlayer.GetObjectsInBlock(player.GetBlocks()[2]).Single()));
		Assert.Contains("support panel: [reload 1] [booster ad]", player.Execute("ok"));

		Assert.Contains("support panel: [reload 1] [booster]", player.Execute("booster"));
		Assert.Equal(1, Count("ad: a rewarded ad was shown and watched to its end"));
	}

	[Fact]
	public void SkinIsKeptAndReachesPanelsBlocksAndFieldObjects()
	{
		PlayerProfile.GameSkinType = eGameSkinType.WhiteSkin;
		GamePlayer player = new GamePlayer(false);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 0, 0);
		player.RunUntilStill();
		Assert.Contains("skin: WhiteSkin (sprites of WhiteSkin)", player.Screen());

		Assert.Contains("skin: BlackSkin (sprites of BlackSkin)", player.Execute("skin BlackSkin"));
		Assert.Equal(eGameSkinType.BlackSkin, PlayerProfile.GameSkinType);
	}

	[Fact]
	public void PanelIsLockedWhileObjectsMove()
	{
		GamePlayer player = new GamePlayer(false);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Up, 0, 0);
		// Two frames in, the arrow still moves, so the blocks and the reload button do not answer.
		EngineStandIn.RunFrames(2, GamePlayer.FrameTime);

		Assert.Equal("block 1 does not answer", player.Tap(1));
		Assert.Equal("nothing answers at ButtonReload", player.Click("ButtonReload"));

		player.RunUntilStill();
		// It stops at the top row, y 5; then reload answers.
		Assert.Equal("R^", At(0, 5));
		Assert.Null(player.Click("ButtonReload"));
	}
}
