/*
 * A row for one production showing its phone name, factory, progress bar and produced count, with
 * a sell button that opens the discount dialog through UIManager. The click listener added in
 * Awake is removed in OnDestroy. Init resets the bar to zero, and UpdateProgress recomputes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ProductionUIItem : MonoBehaviour
    {
        public Production production;
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI factoryText;
        public Image progress;
        public TextMeshProUGUI progressText;
        public Button sellButton;

        void Awake()
        {
            sellButton.onClick.AddListener(ShowSellDialog);
        }

        void OnDestroy()
        {
            sellButton.onClick.RemoveListener(ShowSellDialog);
        }

        public void Init(Production vProduction)
        {
            production = vProduction;
            nameText.text = production.productionPhone.phoneName;
            factoryText.text = production.productionFactory.name;
            progress.fillAmount = 0;
        }

        public void UpdateProgress()
        {
            // Cast to float so that 250 of 1000 gives 0.25 and not 0.
            progress.fillAmount = (float) production.currentProductionCnt / production.productionCnt;
            progressText.text = Util.Loc("producedUnits", production.currentProductionCnt);
        }

        public void ShowSellDialog()
        {
            UIManager.singleton.Switch(DiscountDialog.singleton.gameObject, true, false);
        }
    }
}
