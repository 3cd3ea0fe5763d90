using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The tutorial's steps, one block each with the cells that accept it, its hand pointer and its info text.
public class GameFieldTutorialManager : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer handPointer;
	[SerializeField]
	private Text infoPanelText;

	private Tweener handPointerTweener;

	// Two red arrows that slide down, a blue and a green one beside them, and the red arrow that completes the line.
	private readonly List<GameFieldObjectData>[] tutorialGameFieldObjectsBlocks =
	{
		new List<GameFieldObjectData>
		{
			new GameFieldObjectData(new Point(-1, 0), GameFieldObjectDirectionOfMoving.Down, ArrowColor.Red),
			new GameFieldObjectData(new Point(1, 0), GameFieldObjectDirectionOfMoving.Down, ArrowColor.Red)
		},
		new List<GameFieldObjectData>
		{
			new GameFieldObjectData(new Point(0, -1), GameFieldObjectDirectionOfMoving.Down, ArrowColor.Blue),
			new GameFieldObjectData(new Point(0, 1), GameFieldObjectDirectionOfMoving.Down, ArrowColor.Green)
		},
		new List<GameFieldObjectData>
		{
			new GameFieldObjectData(new Point(0, 0), GameFieldObjectDirectionOfMoving.Down, ArrowColor.Red)
		}
	};
	/// <summary>
	/// Entry i pairs with block i above and holds one cell per object in it (2, 2 and 1). Keep both
	/// arrays the same length and order.
	/// </summary>
	private readonly List<Point>[] tutorialGameFieldObjectsBlockDropPositions =
	{
		new List<Point> { new Point(1, 2), new Point(2, 2) },
		new List<Point> { new Point(4, 2), new Point(4, 3) },
		new List<Point> { new Point(3, 2) }
	};

	private static GameFieldTutorialManager instance;
	public static GameFieldTutorialManager Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		// The last Awake to run wins, and Instance stays null until one has run.
		instance = this;
		handPointer.enabled = false;
		infoPanelText.enabled = false;
	}

	// The step is the number of blocks placed; after the last step there is none.
	public List<GameFieldObjectData> GetTutorialGameFieldObjectsBlock()
	{
		int step = GameFieldManager.Instance.LevelStep;
		// Null once three blocks are placed, so the tutorial hands out nothing more.
		return step < tutorialGameFieldObjectsBlocks.Length ? tutorialGameFieldObjectsBlocks[step] : null;
	}

	public List<Point> GetTutorialGameFieldObjectsBlockDropPosition()
	{
		int step = GameFieldManager.Instance.LevelStep;
		return step < tutorialGameFieldObjectsBlockDropPositions.Length ? tutorialGameFieldObjectsBlockDropPositions[step] : null;
	}

	public void ShowHandPointer()
	{
		// Without this, a running fade would keep lowering alpha after the reset and then disable
		// the pointer again.
		KillHandPointerTweener();
		handPointer.color = Color.white;
		handPointer.enabled = true;
	}

	public void HideHandPointer(bool onFade = true)
	{
		KillHandPointerTweener();
		if (onFade)
		{
			// Alpha is left at 0, which is why ShowHandPointer sets the colour back to white.
			handPointerTweener = handPointer.DOFade(0.0f, 0.3f).OnComplete(() =>
			{
				handPointer.enabled = false;
			});
		}
		else
		{
			handPointer.enabled = false;
		}
	}

	// From the panel's block to the position.
	public void HandPointerMoveToPosition(Vector3 position)
	{
		KillHandPointerTweener();
		// Always starts from the first panel slot and moves there in 1 s.
		handPointer.transform.position = GameFieldObjectPanel.Instance.GetGameFieldObjectsBlockStartPosition(0);
		handPointerTweener = handPointer.transform.DOMove(position, 1.0f);
	}

	private void KillHandPointerTweener()
	{
		if (handPointerTweener != null)
		{
			// Kill(false) skips OnComplete, so a fade cut short leaves the pointer enabled.
			handPointerTweener.Kill(false);
			handPointerTweener = null;
		}
	}

	public void ShowInfoPanel()
	{
		infoPanelText.text = "Drag the block to the marked cells!";
		infoPanelText.enabled = true;
	}

	public void HideInfoPanel()
	{
		infoPanelText.enabled = false;
	}
}
