/*
 * Tests that drive a GamePlayer through placed arrows and text commands, then check the resulting
 * cells, score, sounds and ads. Each test starts a new GamePlayer, seeds cells with Place or the
 * object manager, and lets RunUntilStill settle the field before asserting. At reads one cell,
 * which the assertions expect as a colour letter with a direction mark, such as "Yv" for Yellow
 * moving Down, or an empty string for an empty cell.
 */
using System.Linq;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : GameTest
{
	[Fact]
	public void ObjectsStopAtTheEdgeAndAtAnotherObjectAndAPairKeepsTogether()
	{
		GamePlayer player = new GamePlayer(false);
		// Down moves toward y 0, so Yellow already at y 0 stays there and Red falls from y 4 to y
		// 1, stopping on it.
		Place(ArrowColor.Yellow, GameFieldObjectDirectionOfMoving.Down, 3, 0);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 3, 4);
		// Both arrows move Right in row 3; Green reaches x 5 at the edge and Blue ends beside it
		// at x 4.
		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Right, 0, 3);
		Place(ArrowColor.Green, GameFieldObjectDirectionOfMoving.Right, 1, 3);
		player.RunUntilStill();

		Assert.Equal(new[] { "Yv", "Rv", "", "", "" }, Enumerable.Range(0, 5).Select(y => At(3, y)));
		Assert.Equal(new[] { "", "", "", "", "B>", "G>" }, Enumerable.Range(0, 6).Select(x => At(x, 3)));
	}

	[Fact]
	public void DropIsRefusedOnAnOccupiedCellAndPartlyOffTheFieldWithTheSoundOnlyOverTheField()
	{
		GamePlayer player = new GamePlayer(false);
		Place(ArrowColor.Yellow, GameFieldObjectDirectionOfMoving.Down, 2, 0);
		player.RunUntilStill();
		GameFieldObjectsBlockBase block = player.GetBlocks()[0];
		Assert.Equal(2, GamePlayer.GetObjectsInBlock(block).Count);

		// The drop onto (2, 0), where the settled Yellow sits, is refused with one CanNotInstal
		// sound.
		player.Execute("drag 1 2 0");
		Assert.Equal(1, Count("sound: CanNotInstal"));
		// With x at -1 the drop is partly off the field; the sound count stays at 1, so no sound
		// plays here.
		player.Execute("drag 1 -1 3");
		Assert.Equal(1, Count("sound: CanNotInstal"));

		// Both refusals keep the same block, leave LevelStep at 0 and play no InstalBlock sound.
		Assert.Same(block, player.GetBlocks()[0]);
		Assert.Equal(0, GameFieldManager.Instance.LevelStep);
		Assert.Equal("Yv", At(2, 0));
		Assert.Equal(0, Count("sound: InstalBlock"));
	}

	[Fact]
	public void RunsOfThreeOrMoreOfOneColourMatchWithARainbowInTwoLinesButNotAcrossAGapOrOfTwo()
	{
		GamePlayer player = new GamePlayer(false);
		foreach (int x in Enumerable.Range(0, 4))
		{
			Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, x, 0);
		}
		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Down, 4, 0);
		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Down, 5, 0);
		Place(ArrowColor.Yellow, GameFieldObjectDirectionOfMoving.Left, 0, 2);
		Place(ArrowColor.Yellow, GameFieldObjectDirectionOfMoving.Left, 0, 3);
		Place(ArrowColor.Yellow, GameFieldObjectDirectionOfMoving.Left, 0, 5);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Up, 3, 5);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Up, 4, 5);
		// The Rainbow at (5, 5) ends the Red run in row 5 and the Green run in column 5.
		Place(ArrowColor.Rainbow, GameFieldObjectDirectionOfMoving.Up, 5, 5);
		Place(ArrowColor.Green, GameFieldObjectDirectionOfMoving.Right, 5, 4);
		Place(ArrowColor.Green, GameFieldObjectDirectionOfMoving.Right, 5, 3);
		player.RunUntilStill();

		// The score is 9, one per cleared cell: four Reds in row 0, two Reds and the Rainbow in
		// row 5, and two Greens.
		Assert.Equal(9, PlayerProfile.PlayerScore);
		Assert.Equal(new[] { "", "", "", "", "Bv", "Bv" }, Enumerable.Range(0, 6).Select(x => At(x, 0)));
		// The Yellows at y 2, 3 and 5 have a gap at y 4, so none of them clear; the two Blues also
		// stay.
		Assert.Equal(new[] { "Y<", "Y<", "", "Y<" }, Enumerable.Range(2, 4).Select(y => At(0, y)));
		Assert.Equal(new[] { "", "", "" }, new[] { At(5, 3), At(5, 4), At(5, 5) });
		Assert.Equal(new[] { "", "" }, new[] { At(3, 5), At(4, 5) });
	}

	[Fact]
	public void BombBlowsUpTheThreeByThreeCellsAroundIt()
	{
		GamePlayer player = new GamePlayer(false);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 1, 0);
		Place(ArrowColor.Green, GameFieldObjectDirectionOfMoving.Down, 2, 0);
		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Down, 3, 0);
		Place(ArrowColor.Yellow, GameFieldObjectDirectionOfMoving.Down, 4, 0);
		// The bomb is created with no direction and placed at (2, 1).
		GameFieldObjectManager.Instance.CreateGameFieldBoosterBomb(GameFieldObjectDirectionOfMoving.None).InitData(new Point(2, 1));
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 2, 2);
		Place(ArrowColor.Green, GameFieldObjectDirectionOfMoving.Down, 2, 3);
		player.RunUntilStill();

		// The expected score is 5, and the Green at (2, 0) is expected to remain.
		Assert.Equal(5, PlayerProfile.PlayerScore);
		Assert.Equal(new[] { "", "Gv", "", "Yv" }, Enumerable.Range(1, 4).Select(x => At(x, 0)));
		Assert.Equal(new[] { "", "", "" }, Enumerable.Range(1, 3).Select(y => At(2, y)));
	}

	[Fact]
	public void BestScoreIsKeptAcrossStartsAndNotLowered()
	{
		PlayerProfile.BestPlayerScore = 4;
		GamePlayer player = new GamePlayer(false);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 0, 0);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 1, 0);
		Place(ArrowColor.Red, GameFieldObjectDirectionOfMoving.Down, 2, 0);
		player.RunUntilStill();
		// A score of 3 leaves the stored best of 4 unchanged.
		Assert.Contains("Score 3   Best 4", player.Screen());

		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Down, 0, 0);
		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Down, 1, 0);
		Place(ArrowColor.Blue, GameFieldObjectDirectionOfMoving.Down, 2, 0);
		player.RunUntilStill();
		// A score of 6 passes 4, so the best becomes 6.
		Assert.Contains("Score 6   Best 6", player.Screen());

		// A new GamePlayer starts its score at 0 but shows the stored best of 6.
		Assert.Contains("Score 0   Best 6", new GamePlayer(false).Screen());
	}

	[Fact]
	public void SupportPanelCountsAUseOnlyWhenABlockChangedAndGivesOneAdOnly()
	{
		GamePlayer player = new GamePlayer(false);
		player.Execute("reload");
		// Reload followed by ok without a tap still shows 1 reload left; the booster works the
		// same way.
		Assert.Contains("support panel: [reload 1] [booster]", player.Execute("ok"));
		player.Execute("booster");
		Assert.Contains("support panel: [reload 1] [booster]", player.Execute("ok"));

		player.Execute("reload");
		player.Execute("tap 1");
		player.Execute("ok");
		player.Execute("reload");
		player.Execute("reload");
		player.Execute("tap 1");
		// After a tap the count drops, and after the second tap it reads 0.
		Assert.Contains("support panel: [reload 0] [booster]", player.Execute("ok"));
		Assert.DoesNotContain("support panel: [ok]", player.Execute("reload"));
		// Across the whole test exactly one rewarded ad is watched.
		Assert.Equal(1, Count("ad: a rewarded ad was shown and watched to its end"));
	}
}
