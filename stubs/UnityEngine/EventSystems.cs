// Stand-in for the Unity engine's event system (UnityEngine.EventSystems), not Unity itself: the pointer events and
// handlers that the game's scripts use, and one finger that reaches what is under it, as a physics raycaster would.
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	// The stand-in's own entry, not Unity's: player/ presses, moves and releases one finger in screen pixels.
	// Only enabled colliders of active objects are hit, the nearest to the camera first; the handler is the first
	// enabled behaviour implementing it on the hit object or its parents.
	public static class Pointer
	{
		private static GameObject pressed;
		private static bool dragging;

		// False when nothing is under the finger.
		public static bool Press(Vector2 screenPosition)
		{
			pressed = Raycast(screenPosition);
			dragging = false;
			Handler<IPointerDownHandler>(pressed)?.OnPointerDown(Data(screenPosition));
			return pressed != null;
		}

		public static void Move(Vector2 screenPosition)
		{
			if (!dragging && Handler<IBeginDragHandler>(pressed) != null)
			{
				dragging = true;
				Handler<IBeginDragHandler>(pressed).OnBeginDrag(Data(screenPosition));
			}
			Handler<IDragHandler>(pressed)?.OnDrag(Data(screenPosition));
		}

		public static void Release(Vector2 screenPosition)
		{
			GameObject released = pressed;
			pressed = null;
			Handler<IPointerUpHandler>(released)?.OnPointerUp(Data(screenPosition));
			IPointerClickHandler clickHandler = Handler<IPointerClickHandler>(released);
			if (clickHandler != null && clickHandler == Handler<IPointerClickHandler>(Raycast(screenPosition)))
			{
				clickHandler.OnPointerClick(Data(screenPosition));
			}
			if (dragging)
			{
				Handler<IEndDragHandler>(released)?.OnEndDrag(Data(screenPosition));
			}
		}

		private static PointerEventData Data(Vector2 screenPosition)
		{
			return new PointerEventData { position = screenPosition };
		}

		private static GameObject Raycast(Vector2 screenPosition)
		{
			Camera camera = Object.FindObjectsOfType<Camera>().First();
			Vector3 point = camera.ScreenToWorldPoint(screenPosition);
			return Object.FindObjectsOfType<BoxCollider>()
				.Where(item => item.enabled && item.bounds.Contains(point))
				.OrderBy(item => item.transform.position.z)
				.Select(item => item.gameObject)
				.FirstOrDefault();
		}

		private static T Handler<T>(GameObject gameObject) where T : class
		{
			for (Transform transform = gameObject?.transform; transform != null && !transform.gameObject.destroyed; transform = transform.parent)
			{
				T handler = transform.gameObject.components.OfType<Behaviour>().FirstOrDefault(item => item is T && EngineStandIn.IsActiveAndEnabled(item)) as T;
				if (handler != null)
				{
					return handler;
				}
			}
			return null;
		}
	}
}
