/*
 * Keeps the list of cards for phones in development or on sale, and adds cards for attribute
 * development tasks. A phone development task creates a PhoneUIItem that is tracked in
 * phoneUIItems. Other task types get an AttrDevelopUIItem that is not tracked. When a sale starts,
 * a tracked card with the same phoneData switches to selling; otherwise a new selling card is
 * made. When a sale finishes, the first matching card is destroyed and dropped from the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class PhoneListUI : SingletonBehaviour<PhoneListUI>
    {
        public Transform container;
        public PhoneUIItem uiItemPrefab;
        public AttrDevelopUIItem attrDevelopUIItemPrefab;
        public List<PhoneUIItem> phoneUIItems = new();
        
        void Start()
        {
            TaskManager.singleton.onTaskAdded += OnTaskAdded;
            SellCountCalculator.singleton.onSellingProductAdded += OnSellingProductAdded;
            SellCountCalculator.singleton.onSellingProductFinished += OnSellingProductFinished;
        }

        void OnDestroy()
        {
            TaskManager.singleton.onTaskAdded -= OnTaskAdded;
            SellCountCalculator.singleton.onSellingProductAdded -= OnSellingProductAdded;
            SellCountCalculator.singleton.onSellingProductFinished -= OnSellingProductFinished;
        }

        public void SetVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }

        void OnSellingProductAdded(SellingProduct sellingProduct)
        {
            foreach (var phoneUiItem in phoneUIItems)
            {
                // Cards are matched by phoneData equality, and only the first match changes state.
                if (phoneUiItem.phoneData == sellingProduct.phoneData)
                {
                    phoneUiItem.StartSelling(sellingProduct);
                    return;
                }
            }
            // A new selling card is created when no tracked card has this phone.
            var item = Instantiate(uiItemPrefab, container);
            item.Init(sellingProduct);
            phoneUIItems.Add(item);
        }

        void OnSellingProductFinished(SellingProduct sellingProduct)
        {
            for (int i = 0; i < phoneUIItems.Count; i++)
            {
                var phoneUiItem = phoneUIItems[i];
                if (phoneUiItem.phoneData == sellingProduct.phoneData)
                {
                    phoneUiItem.FinishSelling();
                    // Returning right after RemoveAt keeps the index loop from running past the
                    // change.
                    phoneUIItems.RemoveAt(i);
                    return;
                }
            }
        }

        void OnTaskAdded(TaskData task)
        {
            if (task.taskType == TaskType.PhoneDevelop)
            {
                var item = Instantiate(uiItemPrefab, container);
                item.Init(task);
                phoneUIItems.Add(item);
            }
            else
            {
                // Attribute task cards are not stored, so nothing in this list removes them.
                var item = Instantiate(attrDevelopUIItemPrefab, container);
                item.Init(task);
            }
        }
    }
}
