// Stand-in for Unity's UnityEngine.EventSystems.EventSystem and BaseRaycaster. No input module runs here:
// the host delivers UI events itself (ExecuteEvents or direct calls). The pointer counts as over the UI
// only while the host says so through hoveredObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem()
        {
            UnityHost.onReset += () => s_Systems.Clear();
        }

        /// <summary>The first enabled EventSystem (null when the scene has none, as in Unity).</summary>
        public static EventSystem current
        {
            get => s_Systems.Count > 0 ? s_Systems[0] : null;
            set
            {
                if (value == null) return;
                s_Systems.Remove(value);
                s_Systems.Insert(0, value);
            }
        }


        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;

        /// <summary>Host-set: the UI object under the pointer, or null when the pointer is over the world.</summary>
        [field: System.NonSerialized] public GameObject hoveredObject { get; set; }

        public bool IsPointerOverGameObject() => hoveredObject != null && hoveredObject.activeInHierarchy;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Changes the selection, sending OnDeselect to the old object and OnSelect to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard || selected == m_CurrentSelected) return;
            m_SelectionGuard = true;
            try
            {
                if (m_CurrentSelected != null)
                    ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                if (m_CurrentSelected != null)
                    ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Systems.Contains(this)) s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }
    }

    /// <summary>Base of the raycaster components; kept for their settings and sort priorities.</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual Camera eventCamera => null;
        public virtual int sortOrderPriority => int.MinValue;
    }
}
