// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade, DOPunchScale, DOKill, ...)
// and its chain settings (SetEase, SetDelay, SetLoops, SetRelative, OnComplete, OnUpdate).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static readonly System.Random s_random = new System.Random();

		static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
		{
			return new Tweener(target, duration, relative => {
				float start = get();
				float change = relative ? endValue : endValue - start;
				return x => set(start + change * x);
			});
		}

		// Also for Vector2 values (sizeDelta, anchoredPosition), through their conversion to Vector3.
		static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, relative => {
				Vector3 start = get();
				Vector3 change = relative ? endValue : endValue - start;
				return x => set(start + change * x);
			});
		}

		// Adds offset(progress) to the start value; every offset is zero at the end, so the value
		// returns to where it started.
		static Tweener Wobble(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, float duration, Func<float, Vector3> offset)
		{
			Tweener tweener = new Tweener(target, duration, relative => {
				Vector3 start = get();
				return x => set(start + offset(x));
			});
			tweener.m_ease = Ease.Linear;
			return tweener;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, () => target.position, v => target.position = v, endValue, duration);
		}

		public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
		{
			return To(target, () => target.position.z, v => {
				Vector3 p = target.position;
				target.position = new Vector3(p.x, p.y, v);
			}, endValue, duration);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
		{
			return To(target, () => target.localPosition.z, v => {
				Vector3 p = target.localPosition;
				target.localPosition = new Vector3(p.x, p.y, v);
			}, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		// Turns through the Euler angles, so a relative -360 on z is one full turn.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return To(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
		}

		// Punch: a damped oscillation towards punch and back, vibrato swings a second (at least one);
		// the swings back past the start are scaled by elasticity.
		static Vector3 Punch(Vector3 punch, float duration, int vibrato, float elasticity, float x)
		{
			float swings = Math.Max(1f, (float)Math.Round(vibrato * duration));
			float wave = (float)Math.Sin(x * swings * 2 * Math.PI);
			if (wave < 0f) {
				wave *= elasticity;
			}
			return punch * (wave * (1f - x));
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Wobble(target, () => target.localPosition, v => target.localPosition = v, duration, x => Punch(punch, duration, vibrato, elasticity, x));
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity = 1f)
		{
			return Wobble(target, () => target.localScale, v => target.localScale = v, duration, x => Punch(punch, duration, vibrato, elasticity, x));
		}

		// Shake: a random offset within strength on each axis, fading to nothing at the end.
		public static Tweener DOShakePosition(this Transform target, float duration, float strength)
		{
			return Wobble(target, () => target.localPosition, v => target.localPosition = v, duration, x => {
				float size = strength * (1f - x);
				return new Vector3(Spread(size), Spread(size), Spread(size));
			});
		}

		static float Spread(float size)
		{
			return (float)(s_random.NextDouble() * 2 - 1) * size;
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
		}

		public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
		{
			return To(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return To(target, () => target.alpha, v => target.alpha = v, endValue, duration);
		}

		public static Tweener DOFade(this RawImage target, float endValue, float duration)
		{
			return To(target, () => target.color.a, v => {
				Color c = target.color;
				c.a = v;
				target.color = c;
			}, endValue, duration);
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			return To(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
		}

		// Kills every tween on this target; with complete, each first jumps to its end and calls
		// OnComplete.
		public static void DOKill(this Component target, bool complete = false)
		{
			foreach (Tween tween in TweenRunner.Tweens.ToArray()) {
				if (tween.m_active && ReferenceEquals(tween.m_target, target)) {
					if (complete) {
						tween.Complete();
					}
					tween.m_active = false;
				}
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.m_ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.m_delay = delay;
			return t;
		}

		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
		{
			t.m_relative = isRelative;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_loops = loops;
			t.m_loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_onComplete = action;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_onUpdate = action;
			return t;
		}
	}
}
