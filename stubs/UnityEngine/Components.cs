// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI), not Unity itself: the built-in components,
// with only the members that the game's scripts and player/ call. Nothing is drawn or heard.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// A sprite is one unit square, times the world scale; no sprite, no size.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, sprite == null ? Vector3.zero : transform.lossyScale); }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		public Bounds bounds
		{
			get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(transform.lossyScale, size)); }
		}
	}

	// An orthographic camera looking along +z, over the whole screen.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		private Vector3 WorldPerPixel
		{
			get { return new Vector3(orthographicSize * 2 / Screen.height, orthographicSize * 2 / Screen.height, 1); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 fromCentre = position - new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
			return transform.position + Vector3.Scale(fromCentre, WorldPerPixel);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 fromCamera = position - transform.position;
			return new Vector3(fromCamera.x / WorldPerPixel.x + Screen.width * 0.5f, fromCamera.y / WorldPerPixel.y + Screen.height * 0.5f, fromCamera.z);
		}
	}

	// No clips: nothing is played.
	public class Animation : Behaviour
	{
		public bool Play(string animation)
		{
			return false;
		}
	}

	// The sound device's stand-in prints the clip's name.
	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("sound: " + (clip == null ? "(missing clip)" : clip.name));
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
