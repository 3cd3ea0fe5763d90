/*
 * Awake stores the latest instance statically, so callers can show or hide the pause button
 * through Instance.
 */
using UnityEngine;

public class GameFieldUIManager : MonoBehaviour
{
	[SerializeField]
	private GameObject buttonPause;

	private static GameFieldUIManager instance;
	public static GameFieldUIManager Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public void EnableDisableButtonPause(bool value)
	{
		buttonPause.SetActive(value);
	}
}
