/*
 * Abstract base for pieces on the field. It holds a cell position and an availability flag, and
 * offers empty virtual hooks for match, blow-up, spawn, fixate and pointer mode. Subclasses must
 * implement cell sizing, the per-update call and enable/disable.
 */
using System;
using UnityEngine;

public abstract class GameFieldObjectBase : MonoBehaviour_ChangeSkin, IGameFieldObjectUpdateCall
{
	protected Point cellPosition;
	/// <summary>
	/// Starts true; subclasses clear it when the piece leaves play.
	/// </summary>
	protected bool isAvailable = true;

	public virtual bool IsAvailable()
	{
		return isAvailable;
	}
	public virtual Point GetPosition()
	{
		return cellPosition;
	}
	public virtual void EnableFinalPositionPointerMode()
	{
	}

	public abstract void SetCellSize(Vector2 size);
	public abstract void UpdateCall();

	public virtual void MatchGameFieldObject()
	{
	}

	public virtual void BlowUpGameFieldObject()
	{
	}

	/// <summary>
	/// The default never calls callBack, so a subclass must override this method for callers that
	/// wait on the callback.
	/// </summary>
	public virtual void ShowSpawnAnimation(Action callBack)
	{
	}
	public virtual void FixateGameFieldObject()
	{
	}

	public abstract void EnableDisableGameFieldObject(bool value);
}
