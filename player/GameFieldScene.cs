// Part of the start (player/), which stands in for the Unity player: the GameField scene and the prefabs that the
// engine would load, with the serialized fields that the scripts read. The scene is built as one hierarchy and then
// copied into the running scene, so that its serialized fields are set before Awake, as when the engine loads it.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameFieldScene
{
	/// <summary>
	/// The grid's serialized cellSize is built from this value on both axes.
	/// </summary>
	public const float CellSize = 1.0f;

	/// <summary>
	/// Registers a builder for each resource path the scripts load, then loads and copies the
	/// GameField scene, so every registration has to come before that Instantiate. Click handlers
	/// are wired on the copy, because the copy is the hierarchy that runs.
	/// </summary>
	public static GameObject Load(bool tutorialLevel)
	{
		EngineStandIn.Reset();
		// The cell keeps its SpriteRenderer on its own object: GameFieldGridCell swaps that
		// sprite, and GamePlayer.Field reads its name from the same component.
		EngineStandIn.RegisterPrefab("GameField/GameFieldGridCell", () =>
		{
			GameObject cell = new GameObject("GameFieldGridCell");
			Serialize(cell.AddComponent<GameFieldGridCell>(), "cellSpriteRenderer", cell.AddComponent<SpriteRenderer>());
			return cell;
		});
		EngineStandIn.RegisterPrefab("GameField/GameFieldObjects/GameFieldArrow", GameFieldObjectPrefab<GameFieldArrow>);
		EngineStandIn.RegisterPrefab("GameField/GameFieldObjects/GameFieldBoosterBomb", GameFieldObjectPrefab<GameFieldBoosterBomb>);
		EngineStandIn.RegisterPrefab("GameField/GameFieldObjectsBlocks/GameFieldObjectsHalfSquareBlock", GameFieldObjectsBlockPrefab<GameFieldObjectsHalfSquareBlock>);
		EngineStandIn.RegisterPrefab("GameField/GameFieldObjectsBlocks/GameFieldObjectsSingleBlock", GameFieldObjectsBlockPrefab<GameFieldObjectsSingleBlock>);
		// The lambda captures tutorialLevel, so the GameFieldManager in the built scene gets the
		// flag asked for in this call.
		EngineStandIn.RegisterPrefab("GameField", () => BuildScene(tutorialLevel));

		GameObject scene = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GameField"));
		// Button paths are relative to the scene root, and each handler is taken from the copy's
		// own support panel script.
		Connect(scene, "SupportPanel/ButtonReload", support => support.OnButtonReloadClick);
		Connect(scene, "SupportPanel/ButtonBooster", support => support.OnButtonBoosterClick);
		Connect(scene, "SupportPanel/ButtonOk", support => support.OnButtonOkClick);
		return scene;
	}

	private static GameObject BuildScene(bool tutorialLevel)
	{
		GameObject scene = new GameObject("GameField");

		// The camera sits 10 units in front of the field with an orthographic size of 8, so it
		// sees 16 world units from top to bottom. GameFieldCameraController on the same object
		// publishes this camera, and GamePlayer.ToScreen projects through it.
		GameObject camera = Child(scene, "Main Camera", new Vector3(0, 0, -10));
		camera.AddComponent<Camera>().orthographicSize = 8;
		camera.AddComponent<GameFieldCameraController>();

		// Its Awake loads the arrow and bomb prefabs registered in Load.
		Child(scene, "GameFieldObjectManager", Vector3.zero).AddComponent<GameFieldObjectManager>();

		GameObject grid = Child(scene, "GameFieldGrid", Vector3.zero);
		grid.AddComponent<GameFieldGrid>().gameFieldGridObjectsContainer = Child(grid, "GameFieldObjects", Vector3.zero).transform;
		// GamePlayer.Field prints a fixed 6 by 6 field with columns 0 to 5, so these sizes have to
		// stay at 6.
		Serialize(grid.GetComponent<GameFieldGrid>(), "columns", 6, "rows", 6, "cellSize", new Vector2(CellSize, CellSize));

		GameObject uiManager = Child(scene, "GameFieldUIManager", Vector3.zero);
		// GamePlayer.Screen finds this sprite as GameFieldUIManager/ButtonPause and shows it while
		// it is active.
		Serialize(uiManager.AddComponent<GameFieldUIManager>(), "buttonPause", Sprite(uiManager, "ButtonPause", new Vector3(3.8f, 7.3f), null).gameObject);

		GameObject tutorialManager = Child(scene, "GameFieldTutorialManager", Vector3.zero);
		// The child names HandPointer and InfoText are the paths GamePlayer.Screen looks up, and
		// the pointer sits at z -3.
		Serialize(tutorialManager.AddComponent<GameFieldTutorialManager>(),
			"handPointer", Sprite(tutorialManager, "HandPointer", new Vector3(0, 0, -3), "Textures/UI/HandPointer"),
			"infoPanelText", Child(tutorialManager, "InfoText", new Vector3(0, 4.5f)).AddComponent<Text>());

		GameObject supportPanel = Child(scene, "SupportPanel", new Vector3(0, 4.5f));
		// The buttons sit at x -2, 2 and 0 on a panel at y 4.5. Reload and booster are kept in
		// variables because their interceptors and child objects are wired below, while ButtonOk
		// is found again by name.
		SpriteRenderer buttonReload = Button(supportPanel, "ButtonReload", -2, null);
		SpriteRenderer buttonBooster = Button(supportPanel, "ButtonBooster", 2, "Textures/UI/Button_BombBoosterFull");
		// UsesText and AdsIcon are the child names GamePlayer.SupportPanel looks for under each
		// button.
		Serialize(supportPanel.AddComponent<GameFieldObjectSupportPanelScript>(),
			"buttonReloadSpriteRenderer", buttonReload,
			"buttonBoosterSpriteRenderer", buttonBooster,
			"buttonOkSpriteRenderer", Button(supportPanel, "ButtonOk", 0, null),
			"buttonReloadInterceptor", buttonReload.GetComponent<ColliderEventsInterceptorScript>(),
			"buttonBoosterInterceptor", buttonBooster.GetComponent<ColliderEventsInterceptorScript>(),
			"buttonOkInterceptor", supportPanel.transform.Find("ButtonOk").GetComponent<ColliderEventsInterceptorScript>(),
			"numberOfUsesReloadText", Child(buttonReload.gameObject, "UsesText", Vector3.zero).AddComponent<Text>(),
			"adsReloadImage", Sprite(buttonReload.gameObject, "AdsIcon", new Vector3(0.5f, 0.5f, -0.1f), null),
			"adsBoosterImage", Sprite(buttonBooster.gameObject, "AdsIcon", new Vector3(0.5f, 0.5f, -0.1f), null));

		GameObject panel = Child(scene, "GameFieldObjectPanel", Vector3.zero);
		SpriteRenderer panelSprite = Sprite(panel, "PanelSprite", Vector3.zero, "Textures/UI/GameFieldObjectPanel");
		panelSprite.transform.localScale = new Vector3(9, 3.5f, 1);
		// The blackout sprite sits at z -0.5, and the panel's InfoText 2.5 units above the panel.
		Serialize(panel.AddComponent<GameFieldObjectPanel>(),
			"panelSprite", panelSprite,
			"gameFieldObjectsBlocksContainer", Child(panel, "Blocks", Vector3.zero).transform,
			"supportPanel", supportPanel.GetComponent<GameFieldObjectSupportPanelScript>(),
			"gameFieldBlackout", Sprite(panel, "Blackout", new Vector3(0, 0, -0.5f), null),
			"infoPanelText", Child(panel, "InfoText", new Vector3(0, 2.5f)).AddComponent<Text>());

		GameObject scorePanel = Child(scene, "ScorePanel", new Vector3(0, 6.5f));
		// GamePlayer.Screen reads the first four children by index, so the Label calls have to
		// create them in this order to print a line such as Score 12   Best 30.
		Serialize(scorePanel.AddComponent<GameFieldScorePanel>(),
			"currentScoreText", Label(scorePanel, "ScoreText", "Score"),
			"currentScoreValueText", Label(scorePanel, "ScoreValueText", ""),
			"bestScoreText", Label(scorePanel, "BestScoreText", "Best"),
			"bestScoreValueText", Label(scorePanel, "BestScoreValueText", ""));

		// GameFieldManager gets the object panel and the score panel built above.
		Serialize(Child(scene, "GameFieldManager", Vector3.zero).AddComponent<GameFieldManager>(),
			"isTutorialLevel", tutorialLevel,
			"gameFieldObjectPanel", panel.GetComponent<GameFieldObjectPanel>(),
			"gameFieldScorePanel", scorePanel.GetComponent<GameFieldScorePanel>());
		return scene;
	}

	// A field object: its sprite, and the arrow mark drawn over it.
	private static GameObject GameFieldObjectPrefab<T>() where T : GameFieldObjectMovingInDirectionBase
	{
		// The object is named after its component type, and the arrow mark is a child of the
		// sprite at z -0.1, so it moves with the sprite.
		GameObject gameFieldObject = new GameObject(typeof(T).Name);
		SpriteRenderer sprite = Sprite(gameFieldObject, "Sprite", Vector3.zero, null);
		Serialize(gameFieldObject.AddComponent<T>(),
			"gameFieldObjectSpriteRenderer", sprite,
			"gameFieldArrowSpriteRenderer", Sprite(sprite.gameObject, "Arrow", new Vector3(0, 0, -0.1f), null),
			"animation", gameFieldObject.AddComponent<Animation>());
		return gameFieldObject;
	}

	private static GameObject GameFieldObjectsBlockPrefab<T>() where T : GameFieldObjectsBlock
	{
		// GamePlayer.Blocks reads this BoxCollider to print locked and finds the RefreshImage
		// child by name. FinalPositionContainer is handed over as a GameObject, not as a
		// Transform.
		GameObject block = new GameObject(typeof(T).Name);
		Serialize(block.AddComponent<T>(),
			"boxCollider", block.AddComponent<BoxCollider>(),
			"gameFieldObjectsFinalPositionContainer", Child(block, "FinalPositionContainer", Vector3.zero),
			"gameFieldObjectsRefreshImage", Sprite(block, "RefreshImage", Vector3.zero, null));
		return block;
	}

	private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		// localPosition is set after parenting, so it is measured from the parent.
		child.transform.SetParent(parent.transform);
		child.transform.localPosition = localPosition;
		return child;
	}

	private static SpriteRenderer Sprite(GameObject parent, string name, Vector3 localPosition, string texture)
	{
		SpriteRenderer spriteRenderer = Child(parent, name, localPosition).AddComponent<SpriteRenderer>();
		// A null texture leaves the renderer with no sprite.
		spriteRenderer.sprite = texture == null ? null : Resources.Load<Sprite>(texture);
		return spriteRenderer;
	}

	private static SpriteRenderer Button(GameObject supportPanel, string name, float x, string texture)
	{
		SpriteRenderer button = Sprite(supportPanel, name, new Vector3(x, 0), texture);
		// Each button gets a 1.5 by 1.5 collider, and an interceptor whose handledCollider is that
		// same collider.
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1);
		button.gameObject.AddComponent<ColliderEventsInterceptorScript>().handledCollider = button.GetComponent<BoxCollider>();
		return button;
	}

	private static Text Label(GameObject scorePanel, string name, string text)
	{
		Text label = Child(scorePanel, name, Vector3.zero).AddComponent<Text>();
		label.text = text;
		return label;
	}

	private static void Connect(GameObject scene, string button, Func<GameFieldObjectSupportPanelScript, Action> handler)
	{
		// Each handler is built from the scene's SupportPanel script and added to the
		// interceptor's OnClick event.
		scene.transform.Find(button).GetComponent<ColliderEventsInterceptorScript>().OnClick += handler(scene.transform.Find("SupportPanel").GetComponent<GameFieldObjectSupportPanelScript>());
	}

	// Sets serialized fields by name, as the engine does when it loads a scene: name, value, name, value...
	private static void Serialize(object component, params object[] fieldsAndValues)
	{
		// Values come in name and value pairs, and each name has to exist on the component's type
		// or on one of its base types.
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			FieldInfo field = null;
			// Private fields declared in a base class are not returned by GetField on a derived
			// type, so the loop climbs BaseType until it finds the name. A name found nowhere ends
			// the climb on a null type, which then throws.
			for (Type type = component.GetType(); field == null; type = type.BaseType)
			{
				field = type.GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			field.SetValue(component, fieldsAndValues[i + 1]);
		}
	}
}
