// Stand-in for DOTween (DG.Tweening), not the real library: a small working tween runner with only the members that
// the game's scripts and player/ call. Tweens advance linearly by Time.deltaTime at the end of each frame of
// EngineStandIn.RunFrames, and call their callback when done; a tween whose object is destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class Tweener
	{
		internal Component target;
		internal float duration;
		internal float elapsed;
		internal Action<float> apply;
		internal Action onComplete;

		public Tweener OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		// Stops the tween; with complete, it jumps to its end and calls its callback.
		public void Kill(bool complete = false)
		{
			if (DOTween.tweens.Remove(this) && complete)
			{
				apply(1);
				onComplete?.Invoke();
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();

		public static int TotalPlayingTweens()
		{
			return tweens.Count;
		}

		internal static Tweener Play(Component target, float duration, Action<float> apply)
		{
			Tweener tweener = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(tweener);
			return tweener;
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tweener tweener in tweens.ToArray())
			{
				if (!tweens.Contains(tweener))
				{
					continue;
				}
				if (tweener.target != null && tweener.target.gameObject.destroyed)
				{
					tweens.Remove(tweener);
					continue;
				}
				tweener.elapsed += deltaTime;
				float progress = Math.Min(1, tweener.elapsed / tweener.duration);
				tweener.apply(progress);
				if (progress >= 1)
				{
					tweens.Remove(tweener);
					tweener.onComplete?.Invoke();
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 from = target.localScale;
			return DOTween.Play(target, duration, progress => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, progress));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.position;
			return DOTween.Play(target, duration, progress => target.position = Vector3.Lerp(from, endValue, progress));
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			Color from = target.color;
			return DOTween.Play(target, duration, progress => target.color = new Color(from.r, from.g, from.b, from.a + (endValue - from.a) * progress));
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, Action<float> onVirtualUpdate)
		{
			return DOTween.Play(null, duration, progress => onVirtualUpdate(from + (to - from) * progress));
		}
	}
}
