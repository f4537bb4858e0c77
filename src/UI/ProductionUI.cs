/*
 * Marked obsolete. It creates one ProductionUIItem for each production added and updates every
 * item's progress on each late day tick. Nothing in this class removes items from the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    [System.Obsolete]
    public class ProductionUI : MonoBehaviour
    {
        public Transform container;
        public ProductionUIItem uiItemPrefab;
        private List<ProductionUIItem> productionUIItems = new();

        void Start()
        {
            ProductionManager.singleton.onProductionAdded += OnProductionAdded;
            GameManager.singleton.onDayPassedLate += OnDayPassed;
        }

        void OnDestroy()
        {
            ProductionManager.singleton.onProductionAdded -= OnProductionAdded;
            GameManager.singleton.onDayPassedLate -= OnDayPassed;
        }

        void OnDayPassed()
        {
            foreach (var productionUIItem in productionUIItems)
            {
                productionUIItem.UpdateProgress();
            }
        }

        void OnProductionAdded(Production production)
        {
            var item = Instantiate(uiItemPrefab, container);
            item.Init(production);
            productionUIItems.Add(item);
        }
    }
}
