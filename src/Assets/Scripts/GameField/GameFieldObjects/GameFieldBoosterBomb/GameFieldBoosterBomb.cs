/*
 * Handles a booster bomb piece: a bomb sprite per skin, plus the shared arrow sprite rotated to
 * its direction and hidden when the direction is None. Matching and blowing up behave the same
 * way: the piece is marked unavailable, an activity is registered, and it grows to 1.3, shrinks to
 * zero, then calls DestroyGameFieldObject.
 */
using UnityEngine;
using DG.Tweening;

public class GameFieldBoosterBomb : GameFieldObjectMovingInDirectionBase
{
	/// <summary>
	/// Keeps the direction so ChangeSkin can redraw the same arrow.
	/// </summary>
	public void InitGraphics(GameFieldObjectDirectionOfMoving DirectionOfTravel, eGameSkinType skinType)
	{
		LoadArrowSprite(DirectionOfTravel, skinType);
		directionOfTravel = DirectionOfTravel;
	}

	public override void ChangeSkin(eGameSkinType skinType, float transitionTime)
	{
		LoadArrowSprite(directionOfTravel, skinType);
	}

	public override void MatchGameFieldObject()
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
	/// The bomb sprite is always the "_None" variant. Rotation uses the same ((int)direction - 1) ×
	/// -90 formula as GameFieldArrow.
	/// </summary>
	private void LoadArrowSprite(GameFieldObjectDirectionOfMoving directionOfTravel, eGameSkinType skinType)
	{
		gameFieldObjectSpriteRenderer.sprite = Resources.Load("Textures/GameField/GameFieldObjects/GameFieldBoosterBomb/BoosterBomb_" + skinType.ToString()  + "_None_Sprite", typeof(Sprite)) as Sprite;
		gameFieldArrowSpriteRenderer.sprite = Resources.Load("Textures/GameField/GameFieldObjects/GameFieldArrow/" + skinType.ToString() + "_Arrow_Sprite", typeof(Sprite)) as Sprite;
		gameFieldArrowSpriteRenderer.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, ((int)directionOfTravel - 1) * -90);

		// The arrow sprite is loaded and rotated either way, but it is shown only when there is a
		// direction.
		if(directionOfTravel == GameFieldObjectDirectionOfMoving.None)
		{
			gameFieldArrowSpriteRenderer.enabled = false;
		}
		else
		{
			gameFieldArrowSpriteRenderer.enabled = true;
		}
	}
}
