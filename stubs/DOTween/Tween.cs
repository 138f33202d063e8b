// Stand-in for DOTween's core: Tween, Tweener, Sequence, DOTween.To/Sequence and DOVirtual.DelayedCall,
// advanced every frame by a hidden runner object that the library creates on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum LoopType { Restart, Incremental }
	public enum RotateMode { Fast }

	public abstract class Tween
	{
		internal readonly UnityEngine.Object m_target; // null for tweens without a target
		internal float m_duration;
		internal float m_delay;
		internal int m_loops = 1; // -1 loops forever
		internal LoopType m_loopType;
		internal Ease m_ease = Ease.Unset;
		internal bool m_relative;
		internal bool m_unscaled;
		internal TweenCallback m_onUpdate;
		internal TweenCallback m_onComplete;
		internal bool m_active = true;
		bool m_started;
		double m_elapsed;

		internal Tween(UnityEngine.Object target, float duration)
		{
			m_target = target;
			m_duration = duration;
			TweenRunner.Tweens.Add(this);
		}

		// Reads the start value; runs once, when the delay is over.
		protected abstract void Begin();
		// Shows the state at position pos (0..duration) of the given loop.
		protected abstract void Apply(int loop, double pos);

		internal void Step(float dt)
		{
			// A tween whose target was destroyed is dropped, as DOTween's safe mode does.
			if ((object)m_target != null && m_target == null) {
				m_active = false;
				return;
			}
			m_elapsed += dt;
			double pos = m_elapsed - m_delay;
			if (pos < 0) {
				return;
			}
			if (!m_started) {
				m_started = true;
				Begin();
			}
			int loop = m_duration > 0 ? (int)(pos / m_duration) : int.MaxValue;
			bool done = m_loops >= 0 && loop >= Math.Max(m_loops, 1);
			if (done) {
				Apply(Math.Max(m_loops, 1) - 1, m_duration);
			} else {
				Apply(loop, pos - (double)loop * m_duration);
			}
			if (m_onUpdate != null) {
				m_onUpdate();
			}
			if (done) {
				Finish();
			}
		}

		// Jumps to the end value and calls OnComplete (DOKill(true)).
		internal void Complete()
		{
			if (!m_started) {
				m_started = true;
				Begin();
			}
			Apply(Math.Max(m_loops, 1) - 1, m_duration);
			Finish();
		}

		void Finish()
		{
			m_active = false;
			if (m_onComplete != null) {
				m_onComplete();
			}
		}
	}

	public sealed class Tweener : Tween
	{
		// Given the relative flag, reads the start value and returns the setter for an amount
		// (0 = start, 1 = end, n + x = x of the way through loop n for incremental loops).
		readonly Func<bool, Action<float>> m_begin;
		Action<float> m_set;

		internal Tweener(UnityEngine.Object target, float duration, Func<bool, Action<float>> begin) : base(target, duration)
		{
			m_begin = begin;
		}

		protected override void Begin()
		{
			m_set = m_begin(m_relative);
		}

		protected override void Apply(int loop, double pos)
		{
			float p = m_duration > 0 ? (float)Math.Min(pos / m_duration, 1.0) : 1f;
			float x = Easing.Evaluate(m_ease, p);
			if (m_loopType == LoopType.Incremental) {
				x += loop;
			}
			m_set(x);
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, TweenCallback>> m_callbacks = new List<KeyValuePair<float, TweenCallback>>();
		int m_next;

		internal Sequence() : base(null, 0f)
		{
		}

		public Sequence AppendInterval(float interval)
		{
			m_duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			m_callbacks.Add(new KeyValuePair<float, TweenCallback>(m_duration, callback));
			return this;
		}

		protected override void Begin()
		{
		}

		protected override void Apply(int loop, double pos)
		{
			while (m_next < m_callbacks.Count && m_callbacks[m_next].Key <= pos) {
				m_callbacks[m_next++].Value();
			}
		}
	}

	public static class DOTween
	{
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new Tweener(null, duration, relative => {
				float change = relative ? endValue : endValue - startValue;
				return x => setter(startValue + change * x);
			});
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence sequence = DOTween.Sequence();
			sequence.m_unscaled = ignoreTimeScale;
			return sequence.AppendInterval(delay).AppendCallback(callback);
		}
	}

	// Runs every live tween once a frame: scaled time unless the tween ignores the time scale.
	// Kept across scene loads; if it is destroyed (e.g. an engine reset) the next tween makes a new
	// one and the old tweens are gone with it.
	internal sealed class TweenRunner : MonoBehaviour
	{
		static TweenRunner s_instance;
		readonly List<Tween> m_tweens = new List<Tween>();

		internal static List<Tween> Tweens {
			get {
				if (s_instance == null) {
					GameObject obj = new GameObject("[DOTween]");
					DontDestroyOnLoad(obj);
					s_instance = obj.AddComponent<TweenRunner>();
				}
				return s_instance.m_tweens;
			}
		}

		void Update()
		{
			float dt = Time.deltaTime;
			float unscaledDt = Time.unscaledDeltaTime;
			// Tweens started during this pass wait for the next frame.
			int count = m_tweens.Count;
			for (int i = 0; i < count; i++) {
				Tween tween = m_tweens[i];
				if (tween.m_active) {
					tween.Step(tween.m_unscaled ? unscaledDt : dt);
				}
			}
			m_tweens.RemoveAll(t => !t.m_active);
		}
	}
}
