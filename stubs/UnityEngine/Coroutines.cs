// Stand-in for Unity's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    /// <summary>A running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal bool m_done;
        // What the routine last yielded, and the earliest frame (and for WaitForSeconds the time) it may resume.
        internal object m_wait;
        internal int m_resumeFrame;
        internal double m_resumeTime;
        internal bool m_endOfFrame;

        internal Coroutine() { }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    /// <summary>Waits until the end of the current frame (after LateUpdate and the frame's Destroys).</summary>
    public sealed class WaitForEndOfFrame { }

    /// <summary>Yielding it waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>A scene load in progress; done once the scene has been built at the end of the frame.</summary>
    public class AsyncOperation
    {
        internal bool m_done;
    }
}
