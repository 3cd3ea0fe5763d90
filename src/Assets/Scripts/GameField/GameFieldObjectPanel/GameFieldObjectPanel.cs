/*
 * Keeps a row of draggable blocks in a panel below the game field. Init must run first: it sets
 * the slot count, loads the two block prefabs, places the panel between the field's bottom edge
 * and the camera's bottom edge, and wires the support panel's reload and booster callbacks.
 * GenerateGameFieldObjectsBlocks then fills every slot. The slot list keeps a fixed length, and a
 * null entry marks an empty slot. RemoveGameFieldObjectsBlock nulls a slot and at once refills
 * every null slot. Reload and booster modes switch all blocks to a matching operation mode, show
 * the blackout and hint text, and hide the pause button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFieldObjectPanel : MonoBehaviour_ChangeSkin
{
	[SerializeField]
	private SpriteRenderer panelSprite;
	[SerializeField]
	private Transform gameFieldObjectsBlocksContainer;
	[SerializeField]
	private GameFieldObjectSupportPanelScript supportPanel;
	[SerializeField]
	private SpriteRenderer gameFieldBlackout;
	[SerializeField]
	private Text infoPanelText;

	private GameObject gameFieldObjectsHalfSquareBlockPrefab;
	private GameObject gameFieldObjectsSingleBlockPrefab;

	/// <summary>
	/// Number of slots: 4 by default, cut to 1 by Init on tutorial levels. Each slot gets an equal
	/// share of the panel sprite's width.
	/// </summary>
	private int gameFieldObjectsBlocksOnPanel = 4;
	/// <summary>
	/// Visible camera width in world units, set by CalculatePanelPosition.
	/// </summary>
	private float gameFieldObjectsBlocksContainerOxOffset = 0.0f;

	/// <summary>
	/// One entry per slot, with null for an empty slot. The lock, unlock and type-listing methods
	/// dereference every entry without a null check, so they expect every slot to be filled.
	/// </summary>
	private List<GameFieldObjectsBlockBase> gameFieldObjectsBlocksList = new List<GameFieldObjectsBlockBase>();

	private static GameFieldObjectPanel instance;
	public static GameFieldObjectPanel Instance
	{
		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}
	}

	public void Init()
	{
		// Must run before GenerateGameFieldObjectsBlocks, which reads the slot count.
		if(GameFieldManager.Instance.IsTutorialLevel)
			gameFieldObjectsBlocksOnPanel = 1;

		gameFieldObjectsHalfSquareBlockPrefab = Resources.Load("GameField/GameFieldObjectsBlocks/GameFieldObjectsHalfSquareBlock") as GameObject;
		gameFieldObjectsSingleBlockPrefab = Resources.Load("GameField/GameFieldObjectsBlocks/GameFieldObjectsSingleBlock") as GameObject;

		CalculatePanelPosition();
		// The panel starts in normal mode: blackout and hint text hidden, pause button enabled.
		EnableDisableSupportPanelMode(false);
		supportPanel.Init(1, 1, OnStartReloadMode, OnFinishReloadMode, 1, 1, OnStartBoosterMode, OnFinishBoosterMode);
		ChangeSkin(PlayerProfile.GameSkinType, -1.0f);
	}

	private void CalculatePanelPosition()
	{
		// Bottom edge of the field, taking the field as centred on world y = 0.
		float fieldDownYPoint = -GameFieldGrid.Instance.GetGameFieldSize().y * 0.5f;
		// Bottom of the camera view, raised by the banner's height. The banner's pixel height over
		// the screen height gives a fraction of the screen, and multiplying by the full view
		// height (2 × orthographicSize) turns it into world units.
		float cameraDownYPoint = -GameFieldCameraController.GameCamera.orthographicSize + GameFieldCameraController.GameCamera.gameObject.transform.position.y + AdsManager.GetBannerViewSizeInPixels().y / Screen.height * (GameFieldCameraController.GameCamera.orthographicSize * 2);

		// The panel is centred vertically halfway between the two edges: a field bottom at -4 and
		// a camera bottom at -9 put the panel at y = -6.5.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, (fieldDownYPoint + cameraDownYPoint) * 0.5f, gameObject.transform.position.z);

		// View width is view height times aspect: orthographicSize 5 on a 1080×1920 screen gives
		// 10 × 0.5625 = 5.625.
		gameFieldObjectsBlocksContainerOxOffset = GameFieldCameraController.GameCamera.orthographicSize * 2 * (Screen.width * 1.0f / Screen.height);
	}

	public void GenerateGameFieldObjectsBlocks()
	{
		// The list is grown to full length with nulls before any block is placed.
		// SetGameFieldObjectsBlockAtPosition writes by index and spaces blocks by the list's
		// Count.
		for (int i = 0; i < gameFieldObjectsBlocksOnPanel; i++)
		{
			gameFieldObjectsBlocksList.Add(null);
		}

		for (int i = 0; i < gameFieldObjectsBlocksOnPanel; i++)
		{
			if(GameFieldManager.Instance.IsTutorialLevel)
			{
				SetGameFieldObjectsBlockAtPosition(CreateTutorialGameFieldObjectsBlock(), i);
			}
			else
			{
				SetGameFieldObjectsBlockAtPosition(CreateGameFieldObjectsBlock(), i);
			}
		}
	}

	public override void ChangeSkin(eGameSkinType skinType, float transitionTime)
	{
		// The blackout sprite is loaded by skin name.
		gameFieldBlackout.sprite = Resources.Load("Textures/GameFieldBackground_" + skinType.ToString(), typeof(Sprite)) as Sprite;
		// The support panel switches instantly (-1). The blocks below get the requested
		// transitionTime.
		supportPanel.ChangeSkin(skinType, -1.0f);

		// Finds every block component in the scene, not only those held in the slot list.
		FindObjectsOfType<GameFieldObjectsBlockBase>().ForEach(item =>
			{
				item.ChangeSkin(skinType, transitionTime);
			});

		// Info text colour per skin; any other skin gets white.
		switch (skinType)
		{
			case eGameSkinType.StandardSkin:
				{
					Color color;
					ColorUtility.TryParseHtmlString("#DBDFDFFF", out color);
					infoPanelText.color = color;
				}
				break;
			case eGameSkinType.WhiteSkin:
				{
					Color color;
					ColorUtility.TryParseHtmlString("#656565FF", out color);
					infoPanelText.color = color; 
				}
				break;
			default:
				{
					infoPanelText.color = Color.white;
				}
				break;
		}
	}
		
	/// <summary>
	/// Reload mode: each block gets refreshMode and the hint asks the player to pick a block to
	/// replace.
	/// </summary>
	private void OnStartReloadMode()
	{
		EnableDisableSupportPanelMode(true);
		SetGameFieldObjectsBlocksOperationMode(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.refreshMode, 1);
		infoPanelText.text = "Choose block to change!";
	}
	/// <summary>
	/// Leaves reload mode and puts every block back into standardMode.
	/// </summary>
	private void OnFinishReloadMode()
	{
		EnableDisableSupportPanelMode(false);
		SetGameFieldObjectsBlocksOperationMode(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.standardMode, 1);
	}
	/// <summary>
	/// Booster mode: each block gets boosterMode and the hint asks the player to pick a block for
	/// the bomb.
	/// </summary>
	private void OnStartBoosterMode()
	{
		EnableDisableSupportPanelMode(true);
		SetGameFieldObjectsBlocksOperationMode(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.boosterMode, 1);
		infoPanelText.text = "Choose block to set bomb!";
	}
	private void OnFinishBoosterMode()
	{
		EnableDisableSupportPanelMode(false);
		SetGameFieldObjectsBlocksOperationMode(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.standardMode, 1);
	}

	/// <summary>
	/// true shows the blackout and hint text and disables the pause button; false does the reverse.
	/// </summary>
	private void EnableDisableSupportPanelMode(bool value)
	{
		gameFieldBlackout.enabled = value;
		GameFieldUIManager.Instance.EnableDisableButtonPause(!value);
		infoPanelText.enabled = value;
	}

	/// <summary>
	/// Empty slots are skipped. Each block is rescaled after its mode is set, so scaling sees the
	/// new mode.
	/// </summary>
	public void SetGameFieldObjectsBlocksOperationMode(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode operationMode, int actionCount = 1)
	{
		for (int i = 0; i < gameFieldObjectsBlocksList.Count; i++)
		{
			if(gameFieldObjectsBlocksList[i] != null)
			{
				gameFieldObjectsBlocksList[i].SetGameFieldObjectsBlockOperationMode(operationMode, actionCount);
				gameFieldObjectsBlocksList[i].ScaleToNeededSize();
			}
		}
	}
	/// <summary>
	/// Fills every null slot. Tutorial levels always get a tutorial block. In booster mode, all
	/// current blocks are first set to boosterMode with action count 0, then a bomb block is
	/// created. Otherwise a random block is created. Each new block gets the given mode with action
	/// count 0.
	/// </summary>
	private void RefillGameFieldObjectsBlock(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode operationMode)
	{
		for (int i = 0; i < gameFieldObjectsBlocksList.Count; i++)
		{
			if(gameFieldObjectsBlocksList[i] == null)
			{
				GameFieldObjectsBlockBase gameFieldObjectsBlock;

				if(GameFieldManager.Instance.IsTutorialLevel)
				{
					gameFieldObjectsBlock = CreateTutorialGameFieldObjectsBlock();
				}
				else
				{
					if(operationMode == GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.boosterMode)
					{
						SetGameFieldObjectsBlocksOperationMode(GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.boosterMode, 0);
						gameFieldObjectsBlock = CreateBoosterGameFieldObjectsBlock();	
					}
					else
					{
						gameFieldObjectsBlock = CreateGameFieldObjectsBlock();
					}
				}

				SetGameFieldObjectsBlockAtPosition(gameFieldObjectsBlock, i);
				gameFieldObjectsBlock.SetGameFieldObjectsBlockOperationMode(operationMode, 0);
				gameFieldObjectsBlock.ScaleToNeededSize();
			}
		}
	}

	/// <summary>
	/// Random.Range with float bounds includes both ends, so about 95% of rolls give a half-square
	/// block, with direction 1 or 2 about equally often. The rest give a single block initialised
	/// with 0.
	/// </summary>
	private GameFieldObjectsBlockBase CreateGameFieldObjectsBlock()
	{
		GameFieldObjectsBlockBase gameFieldObjectsBlock = null;

		if(UnityEngine.Random.Range(0.0f, 100.0f) <= 95.0f)
		{
			GameObject tempGameFieldObjectsBlock = GameObject.Instantiate(gameFieldObjectsHalfSquareBlockPrefab) as GameObject;
			tempGameFieldObjectsBlock.transform.SetParent(gameFieldObjectsBlocksContainer);
			gameFieldObjectsBlock = tempGameFieldObjectsBlock.GetComponent<GameFieldObjectsBlockBase>();

			int direction = 1;
			if(UnityEngine.Random.Range(0.0f, 100.0f) < 50.0f)
			{
				direction = 1;
			}
			else
			{
				direction = 2;
			}

			gameFieldObjectsBlock.Init(direction);
		}
		else
		{
			GameObject tempGameFieldObjectsBlock = GameObject.Instantiate(gameFieldObjectsSingleBlockPrefab) as GameObject;
			tempGameFieldObjectsBlock.transform.SetParent(gameFieldObjectsBlocksContainer);
			gameFieldObjectsBlock = tempGameFieldObjectsBlock.GetComponent<GameFieldObjectsBlockBase>();
			gameFieldObjectsBlock.Init(0);
		}
		return gameFieldObjectsBlock;
	}
	/// <summary>
	/// Always uses the half-square prefab, with its contents and allowed drop position supplied by
	/// the tutorial manager.
	/// </summary>
	private GameFieldObjectsBlockBase CreateTutorialGameFieldObjectsBlock()
	{
		GameObject tempGameFieldObjectsBlock = GameObject.Instantiate(gameFieldObjectsHalfSquareBlockPrefab) as GameObject;
		tempGameFieldObjectsBlock.transform.SetParent(gameFieldObjectsBlocksContainer);
		GameFieldObjectsBlockBase gameFieldObjectsBlock = tempGameFieldObjectsBlock.GetComponent<GameFieldObjectsBlockBase>();

		gameFieldObjectsBlock.SetGameFieldObjectsInBlock(GameFieldTutorialManager.Instance.GetTutorialGameFieldObjectsBlock());
		gameFieldObjectsBlock.SetAvailablePositionForDrop(GameFieldTutorialManager.Instance.GetTutorialGameFieldObjectsBlockDropPosition());
		gameFieldObjectsBlock.Init(0);

		return gameFieldObjectsBlock;
	}
	/// <summary>
	/// Half-square prefab holding one object at (0, 0), with no direction, Rainbow colour and the
	/// flag set to true.
	/// </summary>
	private GameFieldObjectsBlockBase CreateBoosterGameFieldObjectsBlock()
	{
		GameObject tempGameFieldObjectsBlock = GameObject.Instantiate(gameFieldObjectsHalfSquareBlockPrefab) as GameObject;
		tempGameFieldObjectsBlock.transform.SetParent(gameFieldObjectsBlocksContainer);
		GameFieldObjectsBlockBase gameFieldObjectsBlock = tempGameFieldObjectsBlock.GetComponent<GameFieldObjectsBlockBase>();

		gameFieldObjectsBlock.SetGameFieldObjectsInBlock(new List<GameFieldObjectData>{new GameFieldObjectData(new Point(0, 0), GameFieldObjectDirectionOfMoving.None, ArrowColor.Rainbow, true)});
		gameFieldObjectsBlock.Init(0);

		return gameFieldObjectsBlock;
	}

	private void SetGameFieldObjectsBlockAtPosition(GameFieldObjectsBlockBase gameFieldObjectsBlock, int index)
	{
		gameFieldObjectsBlocksList[index] = gameFieldObjectsBlock;

		// Splits the panel width W into Count equal cells and centres the block in cell index: x =
		// -W/2 + W/(2n) + (W/n)·index. For W = 8, n = 4, index 2: -4 + 1 + 4 = 1.
		gameFieldObjectsBlock.gameObject.transform.localPosition = new Vector3(-((panelSprite.bounds.size.x) * 0.5f) + ((panelSprite.bounds.size.x / gameFieldObjectsBlocksList.Count) * 0.5f) + ((panelSprite.bounds.size.x / gameFieldObjectsBlocksList.Count) * index), 0.0f, -1.0f);
	}
	/// <summary>
	/// Same x offset as SetGameFieldObjectsBlockAtPosition, but added to the panel's world position
	/// instead of being set as a local position.
	/// </summary>
	public Vector3 GetGameFieldObjectsBlockStartPosition(int index)
	{
		Vector3 resPos = Vector3.zero;
		resPos += gameObject.transform.position;
		resPos += new Vector3(-((panelSprite.bounds.size.x) * 0.5f) + ((panelSprite.bounds.size.x / gameFieldObjectsBlocksList.Count) * 0.5f) + ((panelSprite.bounds.size.x / gameFieldObjectsBlocksList.Count) * index), 0.0f, -1.0f);
		return resPos;
	}

	/// <summary>
	/// Distinct block types in slot order; a type that repeats is listed once.
	/// </summary>
	public List<GameFieldObjectsBlockType> GetGameFieldObjectsBlockTypes()
	{
		List<GameFieldObjectsBlockType> list = new List<GameFieldObjectsBlockType>();
		foreach(GameFieldObjectsBlockBase gameFieldObjectBlock in gameFieldObjectsBlocksList) 
		{
			if(!list.Contains(gameFieldObjectBlock.GameFieldObjectsBlockType))
			{
				list.Add(gameFieldObjectBlock.GameFieldObjectsBlockType);
			}
		}

		return list;
	}

	/// <summary>
	/// Snaps a block back to its slot position. A block not in the list is ignored.
	/// </summary>
	public void ReturnGameFieldObjectsBlock(GameFieldObjectsBlockBase gameFieldObjectsBlock)
	{
		int i = gameFieldObjectsBlocksList.IndexOf(gameFieldObjectsBlock);
		if(i != -1)
		{
			SetGameFieldObjectsBlockAtPosition(gameFieldObjectsBlock, i);
		}
	}
	/// <summary>
	/// The refill runs even when the block isn't found; then it only fills slots that were already
	/// empty. The support panel is told about reload or booster use only in those two modes.
	/// </summary>
	public void RemoveGameFieldObjectsBlock(GameFieldObjectsBlockBase gameFieldObjectsBlock, GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode operationMode)
	{
		int gameFieldObjectsBlockIndex = gameFieldObjectsBlocksList.IndexOf(gameFieldObjectsBlock);
		if(gameFieldObjectsBlockIndex != -1)
		{
			gameFieldObjectsBlocksList[gameFieldObjectsBlockIndex] = null;
		}

		RefillGameFieldObjectsBlock(operationMode);
		if(operationMode == GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.refreshMode)
		{
			supportPanel.ReloadedBlockOnThisStep();
		}
		if(operationMode == GameFieldObjectsBlock.eGameFieldObjectsBlockOperationMode.boosterMode)
		{
			supportPanel.BoostedBlockOnThisStep();
		}
	}

	/// <summary>
	/// Locks the reload button and every block except the one passed in, which stays usable.
	/// </summary>
	public void LockAnotherGameFieldObjectsBlocks(GameFieldObjectsBlockBase gameFieldObjectsBlock)
	{
		supportPanel.LockButtonReload();

		foreach(GameFieldObjectsBlockBase iterGameFieldObjectsBlock in gameFieldObjectsBlocksList)
		{
			if(gameFieldObjectsBlock == iterGameFieldObjectsBlock)
				continue;

			iterGameFieldObjectsBlock.LockGameFieldObjectsBlock();
		}
	}
	public void UnlockAnotherGameFieldObjectsBlocks(GameFieldObjectsBlockBase gameFieldObjectsBlock)
	{
		supportPanel.UnlockButtonReload();

		foreach(GameFieldObjectsBlockBase iterGameFieldObjectsBlock in gameFieldObjectsBlocksList)
		{
			if(gameFieldObjectsBlock == iterGameFieldObjectsBlock)
				continue;

			iterGameFieldObjectsBlock.UnlockGameFieldObjectsBlock();
		}
	}
	/// <summary>
	/// Locks the reload button and every block.
	/// </summary>
	public void LockGameFieldObjectPanel()
	{
		supportPanel.LockButtonReload();

		foreach(GameFieldObjectsBlockBase gameFieldObjectsBlock in gameFieldObjectsBlocksList)
		{
			gameFieldObjectsBlock.LockGameFieldObjectsBlock();
		}
	}
	public void UnlockGameFieldObjectPanel()
	{
		supportPanel.UnlockButtonReload();

		foreach(GameFieldObjectsBlockBase gameFieldObjectsBlock in gameFieldObjectsBlocksList)
		{
			gameFieldObjectsBlock.UnlockGameFieldObjectsBlock();
		}
	}
}
