/*
 * Handles an arrow piece on the field. A normal arrow shows a coloured base sprite and a separate
 * arrow sprite rotated to its direction; a rainbow arrow uses one sprite picked by colour, skin
 * and direction. Fixate, match and blow-up each register an activity with GameFieldObjectManager
 * and play a DOTween grow-then-shrink animation. Fixate ends the activity itself, while match and
 * blow-up end with DestroyGameFieldObject. A matched rainbow arrow stays available until the
 * manager's next OnUpdate.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GameFieldArrow : GameFieldObjectMovingInDirectionBase
{
	public ArrowColor arrowColor;

	private bool disableOnNextUpdate = false;

	/// <summary>
	/// Stores the direction and colour so ChangeSkin can reload the same sprites later.
	/// </summary>
	public void InitGraphics(GameFieldObjectDirectionOfMoving DirectionOfTravel, ArrowColor ArrowColor, eGameSkinType skinType)
	{
		LoadGameFieldArrowSprite(ArrowColor, DirectionOfTravel, skinType);

		directionOfTravel = DirectionOfTravel;
		arrowColor = ArrowColor;
	}

	public override void ChangeSkin(eGameSkinType skinType, float transitionTime)
	{
		LoadGameFieldArrowSprite(arrowColor, directionOfTravel, skinType);
	}

	public override void ShowSpawnAnimation(Action callBack)
	{
		// Pops from zero to 1.4 over 0.2 s, then settles to 1.0 over 0.1 s. The callback may be
		// null and runs only after both tweens finish.
		gameFieldObjectSpriteRenderer.gameObject.transform.localScale = Vector3.zero;
		gameFieldObjectSpriteRenderer.gameObject.transform.DOScale(1.4f, 0.2f).OnComplete(() =>
			{
				gameFieldObjectSpriteRenderer.gameObject.transform.DOScale(1.0f, 0.1f).OnComplete(() =>
					{
						if(callBack != null)
							callBack();
					});
			});
	}

	public override void FixateGameFieldObject()
	{
		GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);

		// The direction is cleared at once, before the animation. Only the arrow sprite shrinks
		// away; the base sprite stays.
		directionOfTravel = GameFieldObjectDirectionOfMoving.None;

		gameFieldArrowSpriteRenderer.gameObject.transform.DOScale(1.2f, 0.2f).OnComplete(() =>
			{
				gameFieldArrowSpriteRenderer.gameObject.transform.DOScale(0.0f, 0.4f).OnComplete(() =>
					{
						gameFieldArrowSpriteRenderer.sprite = null;
						gameFieldArrowSpriteRenderer.gameObject.transform.localScale = Vector3.zero;
						GameFieldObjectManager.Instance.EndingActivityOfGameFieldObject(this, true);
					});
			});
	}
	public override void MatchGameFieldObject()
	{
		// A rainbow arrow stays available for the rest of the current update and is made
		// unavailable on the manager's next OnUpdate. Other colours become unavailable at once.
		if(arrowColor == ArrowColor.Rainbow)
		{
			GameFieldObjectManager.Instance.OnUpdate += DisableOnNextUpdate;
		}
		else
		{
			isAvailable = false;
		}

		GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);
		gameFieldObjectSpriteRenderer.gameObject.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
			{
				gameFieldObjectSpriteRenderer.gameObject.transform.DOScale(0.0f, 0.4f).OnComplete(() =>
					{
						DestroyGameFieldObject();
					});
			});
	}

	public override void BlowUpGameFieldObject()
	{
		isAvailable = false;
		GameFieldObjectManager.Instance.StartActivityOfGameFieldObject(this);

		gameFieldObjectSpriteRenderer.gameObject.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
			{
				gameFieldObjectSpriteRenderer.gameObject.transform.DOScale(0.0f, 0.4f).OnComplete(() =>
					{
						DestroyGameFieldObject();
					});
			});
	}

	/// <summary>
	/// The parameters shadow the fields of the same names. The arrow rotation is ((int)direction -
	/// 1) × -90 degrees: value 1 gives 0°, value 2 gives -90°, value 3 gives -180°.
	/// </summary>
	private void LoadGameFieldArrowSprite(ArrowColor arrowColor, GameFieldObjectDirectionOfMoving directionOfTravel, eGameSkinType skinType)
	{
		if(arrowColor == ArrowColor.Rainbow)
		{
			gameFieldObjectSpriteRenderer.sprite = Resources.Load("Textures/GameField/GameFieldObjects/GameFieldArrow/" + arrowColor + "_" + skinType.ToString() + "_" + directionOfTravel.ToString() + "_Sprite", typeof(Sprite)) as Sprite;
		}
		else
		{
			gameFieldObjectSpriteRenderer.sprite = Resources.Load("Textures/GameField/GameFieldObjects/GameFieldArrow/" + arrowColor + "_" + skinType.ToString() + "_None" + "_Sprite", typeof(Sprite)) as Sprite;
			gameFieldArrowSpriteRenderer.sprite = Resources.Load("Textures/GameField/GameFieldObjects/GameFieldArrow/" + skinType.ToString() + "_Arrow_Sprite", typeof(Sprite)) as Sprite;
			gameFieldArrowSpriteRenderer.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, ((int)directionOfTravel - 1) * -90);
		}
	}

	/// <summary>
	/// Unsubscribes itself, so it runs only once per subscription.
	/// </summary>
	private void DisableOnNextUpdate()
	{
		isAvailable = false;
		GameFieldObjectManager.Instance.OnUpdate -= DisableOnNextUpdate;
	}

	/// <summary>
	/// Sets the arrow sprite to opaque white, which clears the 0.8 alpha set by
	/// EnableFinalPositionPointerMode.
	/// </summary>
	public override void EnableDisableGameFieldObject(bool value)
	{
		base.EnableDisableGameFieldObject(value);
		if(value)
		{
			gameFieldArrowSpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			gameFieldArrowSpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}

	/// <summary>
	/// Shows the arrow sprite at 80% alpha.
	/// </summary>
	public override void EnableFinalPositionPointerMode()
	{
		base.EnableFinalPositionPointerMode();
		gameFieldArrowSpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
	}
}
