using UnityEngine;

// The level's start: hands the scene's panels to their Instance and starts the grid and the panels.
public class GameFieldManager : MonoBehaviour
{
	[SerializeField]
	private bool isTutorialLevel;
	[SerializeField]
	private GameFieldObjectPanel gameFieldObjectPanel;
	[SerializeField]
	private GameFieldScorePanel gameFieldScorePanel;

	private int levelStep;

	private static GameFieldManager instance;
	public static GameFieldManager Instance
	{
		get
		{
			return instance;
		}
	}

	public bool IsTutorialLevel
	{
		get { return isTutorialLevel; }
	}

	// The number of blocks placed on the field.
	public int LevelStep
	{
		get { return levelStep; }
	}

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		PlayerProfile.PlayerScore = 0;

		GameFieldObjectPanel.Instance = gameFieldObjectPanel;
		GameFieldScorePanel.Instance = gameFieldScorePanel;

		GameFieldGrid.Instance.Init();
		gameFieldObjectPanel.Init();
		gameFieldObjectPanel.GenerateGameFieldObjectsBlocks();
		gameFieldScorePanel.Init();
	}

	public void AddLevelStep()
	{
		levelStep++;
	}
}
