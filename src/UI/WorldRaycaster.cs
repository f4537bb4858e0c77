/*
 * A GraphicRaycaster whose sort priority among the EventSystem's raycasters comes from a
 * serialized Inspector field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [AddComponentMenu("Event/World Space Raycaster")]
    [RequireComponent(typeof(Canvas))]
    public class WorldRaycaster : GraphicRaycaster
    {
        [SerializeField]
        private int sortOrder;
        public override int sortOrderPriority => sortOrder;
    }
}
