using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A click on the collider, while it is enabled, calls the handler the scene connects.
public class ColliderEventsInterceptorScript : MonoBehaviour, IPointerClickHandler
{
	public Collider handledCollider;

	public event Action OnClick;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (handledCollider.enabled && OnClick != null)
		{
			OnClick();
		}
	}
}
