// Stand-in for Unity's UnityEngine.EventSystems: RaycastAll returns the UI hits the host set (Engine.SetUIHits).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        internal static GameObject[] s_hits = new GameObject[0];
        static EventSystem s_fallback;

        internal static void ResetState()
        {
            s_hits = new GameObject[0];
            s_fallback = null;
        }

        /// <summary>The enabled EventSystem of the scene; a hidden one when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem e in Engine.FindAll(typeof(EventSystem)))
                    if (e.enabled) return e;
                if (!s_fallback) s_fallback = Engine.CreateAsset<EventSystem>("EventSystem");
                return s_fallback;
            }
        }

        /// <summary>Clears the list, then adds the host's UI hits that are still active.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var g in s_hits)
                if (g && g.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = g });
        }
    }
}
