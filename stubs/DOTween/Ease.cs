// Stand-in for DOTween's Ease enum (DOTween's numbering, kept because scenes store eases as ints) and its easing curves.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset, Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce,
	}

	internal static class Easing
	{
		/// <summary>
		/// The overshoot of the Back eases is fixed here at DOTween's default of 1.70158. DOTween
		/// lets SetEase take an overshoot argument to change it for each tween, but this stub has
		/// no such setting.
		/// </summary>
		const double Back = 1.70158;

		// Eased progress for linear progress t in [0,1]; Unset is DOTween's default ease (OutQuad),
		// values beyond the ones declared run linear.
		internal static float Evaluate(Ease ease, float t)
		{
			if (t <= 0f || t >= 1f) {
				return t <= 0f ? 0f : 1f;
			}
			switch (ease) {
			case Ease.InSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
			case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
			case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
			case Ease.InQuad: return In(t, 2);
			case Ease.Unset:
			case Ease.OutQuad: return Out(t, 2);
			case Ease.InOutQuad: return InOut(t, 2);
			case Ease.InCubic: return In(t, 3);
			case Ease.OutCubic: return Out(t, 3);
			case Ease.InOutCubic: return InOut(t, 3);
			case Ease.InQuart: return In(t, 4);
			case Ease.OutQuart: return Out(t, 4);
			case Ease.InOutQuart: return InOut(t, 4);
			case Ease.InQuint: return In(t, 5);
			case Ease.OutQuint: return Out(t, 5);
			case Ease.InOutQuint: return InOut(t, 5);
			case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
			case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * t));
			case Ease.InOutExpo: return (float)(t < 0.5f ? Math.Pow(2, 20 * t - 10) / 2 : (2 - Math.Pow(2, -20 * t + 10)) / 2);
			case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - t * t));
			case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case Ease.InOutCirc: return (float)(t < 0.5f ? (1 - Math.Sqrt(1 - 4 * t * t)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2);
			case Ease.InElastic: return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * Math.PI / 3));
			case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3) + 1);
			case Ease.InOutElastic:
				double s = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
				return (float)(t < 0.5f ? -Math.Pow(2, 20 * t - 10) * s / 2 : Math.Pow(2, -20 * t + 10) * s / 2 + 1);
			case Ease.InBack: return (float)((Back + 1) * t * t * t - Back * t * t);
			case Ease.OutBack: return (float)(1 + (Back + 1) * Math.Pow(t - 1, 3) + Back * Math.Pow(t - 1, 2));
			case Ease.InOutBack:
				double b = Back * 1.525;
				return (float)(t < 0.5f
					? Math.Pow(2 * t, 2) * ((b + 1) * 2 * t - b) / 2
					: (Math.Pow(2 * t - 2, 2) * ((b + 1) * (2 * t - 2) + b) + 2) / 2);
			case Ease.InBounce: return 1f - OutBounce(1f - t);
			case Ease.OutBounce: return OutBounce(t);
			case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2 * t)) / 2 : (1f + OutBounce(2 * t - 1)) / 2;
			default: return t;
			}
		}

		static float In(float t, int k) { return (float)Math.Pow(t, k); }
		static float Out(float t, int k) { return (float)(1 - Math.Pow(1 - t, k)); }
		static float InOut(float t, int k) { return (float)(t < 0.5f ? Math.Pow(2, k - 1) * Math.Pow(t, k) : 1 - Math.Pow(-2 * t + 2, k) / 2); }

		static float OutBounce(float t)
		{
			const double n = 7.5625, d = 2.75;
			double x = t;
			if (x < 1 / d) return (float)(n * x * x);
			if (x < 2 / d) { x -= 1.5 / d; return (float)(n * x * x + 0.75); }
			if (x < 2.5 / d) { x -= 2.25 / d; return (float)(n * x * x + 0.9375); }
			x -= 2.625 / d;
			return (float)(n * x * x + 0.984375);
		}
	}
}
