/*
 * Holds a desk's level, chair, grid item, seated employee and boost multiplier, and maps the level
 * to an efficiency factor.
 */
using Missions;
using UnityEngine;

namespace Office
{
    public class WorkDesk : MonoBehaviour
    {
        public enum DeskLevel
        {
            Cheap,
            Simple,
            Normal,
            Good,
            Fancy,
            Best
        }

        public GridItem gridItem;
        public Transform chair;
        public DeskLevel level;
        public Employee employeeOnDesk;

        public float[] deskLevelToEfficiency =
        {
            1,
            1.05f,
            1.1f,
            1.2f,
            1.3f,
            1.5f
        };

        public float boostMultiplier = 1f;

        /// <summary>
        /// The level's enum position indexes the table, so Good gives 1.2; the table needs one
        /// entry per level.
        /// </summary>
        public float GetEfficiency() => deskLevelToEfficiency[(int)level];
    }
}
