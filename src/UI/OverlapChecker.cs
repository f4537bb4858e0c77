/*
 * Tracks which colliders overlap this object's trigger and shows overlapUI while at least one of
 * them does. Each enter adds the other object to a per-instance set and raises a counter that
 * every checker shares. Each exit does the reverse. On destroy, the shared counter is lowered by
 * two for each tracked object, and every overlapping checker drops this object from its own set
 * and hides its UI if that set is now empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class OverlapChecker : MonoBehaviour
    {
        public GameObject overlapUI;
        
        /// <summary>
        /// When two checkers overlap, each one receives an enter, so one such pair adds 2 to this
        /// shared count.
        /// </summary>
        public static int overlapCnt;
        private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");

        public HashSet<GameObject> overlappingObjects = new();

        private void OnTriggerEnter(Collider other)
        {
            // The UI turns on at the first entry, because the check runs before the add.
            if (overlappingObjects.Count <= 0)
            {
                overlapUI.SetActive(true);
            }
            overlapCnt++;
            overlappingObjects.Add(other.gameObject);
        }

        private void OnTriggerExit(Collider other)
        {
            overlapCnt--;
            overlappingObjects.Remove(other.gameObject);
            if (overlappingObjects.Count <= 0)
            {
                overlapUI.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            // Two are taken per tracked object, which matches both enters counted when a pair met.
            // For example, overlapping two checkers removes 4.
            overlapCnt -= overlappingObjects.Count * 2;
            foreach (var item in overlappingObjects)
            {
                // Objects that are already destroyed, or that have no checker, are skipped.
                if (!item || !item.GetComponent<OverlapChecker>())
                {
                    continue;
                }
                item.GetComponent<OverlapChecker>().overlappingObjects.Remove(gameObject);
                if (item.GetComponent<OverlapChecker>().overlappingObjects.Count <= 0)
                {
                    item.GetComponent<OverlapChecker>().overlapUI.SetActive(false);
                }
            }
        }

        private void Update()
        {
        }
    }
}
