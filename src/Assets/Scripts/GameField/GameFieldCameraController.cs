/*
 * Awake stores the Camera on its own object as the static GameCamera for other code to use.
 */
using UnityEngine;

public class GameFieldCameraController : MonoBehaviour
{
	public static Camera GameCamera { get; private set; }

	private void Awake()
	{
		GameCamera = GetComponent<Camera>();
	}
}
