/*
 * Builds the end-of-run summary each time the panel is enabled: days in operation, total units
 * sold across all phones, and highest held funds. If any phone exists it adds the best seller's
 * name, then raises the static onBroke event. The community label and link are chosen by comparing
 * the current language to one fixed language name. Clicking continue hides this panel and shows
 * the employee selection.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;

namespace UI
{
    public class BrokeUI : MonoBehaviour
    {
        public static System.Action onBroke;
        public TextMeshProUGUI result;

        public EmployeeSelectionUI employeeSelectionUI;

        public TextMeshProUGUI communityText;

        private void OnEnable()
        {
            communityText.text = LocalizationManager.Language == "简体中文" ? "加入QQ群" : "Join Discord";

            // On ties the first phone reached wins. With an empty phoneParams, maxSoldData stays
            // null and the best-seller line is skipped.
            PhoneData maxSoldData = null;
            foreach (var item in PhoneGalleryManager.singleton.phoneParams)
            {
                if (maxSoldData == null || item.soldCnt > maxSoldData.soldCnt)
                    maxSoldData = item;
            }

            long totalSoldCnt = 0;
            foreach (var item in PhoneGalleryManager.singleton.phoneParams)
                totalSoldCnt += item.soldCnt;

            // Days are passed as the fractional TotalDays value, and the localized format string
            // decides how that value is displayed.
            result.text = string.Format(LocalizationManager.Localize("totalDaysInOperation"),
                (GameManager.singleton.currentTime - GameManager.singleton.startTime).TotalDays) +
                          string.Format(LocalizationManager.Localize("soldUnitsOfPhone"), totalSoldCnt) +
                          Util.Loc("highestHeldFunds", GameManager.singleton.maxMoney);
            if (maxSoldData != null) result.text += Util.Loc("highestSalesPhone", maxSoldData.phoneName);
            
            onBroke?.Invoke();
        }

        public void JoinCommunity()
        {
            Application.OpenURL(LocalizationManager.Language == "简体中文" ? "https://chat-group.example/join" : "https://community.example/invite");
        }
        public void OnClicked()
        {
            gameObject.SetActive(false); 
            employeeSelectionUI.Show();
        }
    }
}
