/*
 * Defines one research upgrade's level, value and price, plus a list row that shows it and buys
 * the next level with research points. Init restores the level from the value saved under the
 * upgrade's title, and OnUpgradeClicked spends points, raises the level and saves the new value
 * under that same key. The two must therefore agree on how a value maps to a level.
 */
using System;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [Serializable]
    public class UpgradeItem
    {
        public string title;
        public int currentLevel;
        public int startPrice;
        public int maxLevel;
        public bool isPercent;
        public int startVal;
        /// <summary>
        /// Example: startVal 3, additionPerLevel 1, level 2 gives 5.
        /// </summary>
        public int currentVal => startVal + (currentLevel * additionPerLevel);
        /// <summary>
        /// The price grows geometrically and is rounded: startPrice 10, multiplier 1.3, level 2
        /// gives 10 × 1.69 = 16.9, shown as 17.
        /// </summary>
        public int currentPrice => Mathf.RoundToInt( startPrice * Mathf.Pow(priceMultiPerLevel, currentLevel));
        public bool isMaxLevel => currentLevel >= maxLevel;
        public bool isLocked;

        public float priceMultiPerLevel = 1.3f;
        public int additionPerLevel = 1;
    }
    
    public class UpgradeUIItem : MonoBehaviour
    {
        public UpgradeItem upgradeItem;
        public TextMeshProUGUI title;
        public TextMeshProUGUI currentVal;
        public TextMeshProUGUI addition;
        public TextMeshProUGUI priceText;
        public Button upgradeButton;

        private bool _isEmpCnt;

        public void Init(UpgradeItem kUpgradeItem)
        {
            // The next step inverts currentVal with integer division: saved 5, startVal 3,
            // addition 1 gives level 2. With nothing saved, the default startVal gives level 0.
            upgradeItem = kUpgradeItem;

            // Restore level from the saved value
            upgradeItem.currentLevel = (Util.GetInt(upgradeItem.title, upgradeItem.startVal) - upgradeItem.startVal) / upgradeItem.additionPerLevel;

            title.text = LocalizationManager.Localize(upgradeItem.title);
            // A maxLevel above 1 marks a levelled upgrade that shows its value and step; otherwise
            // it is a one-time unlock whose price turns into the unlocked text.
            if (upgradeItem.maxLevel > 1)
            {
                currentVal.text = $"{upgradeItem.currentVal}";
                addition.text = $"+{upgradeItem.additionPerLevel}";
                priceText.text = upgradeItem.isMaxLevel ? LocalizationManager.Localize("maximum") : $"<sprite=8 tint>{upgradeItem.currentPrice}";
            }
            else
            {
                currentVal.text = string.Empty;
                addition.text = string.Empty;
                priceText.text = upgradeItem.isMaxLevel ? LocalizationManager.Localize("unlocked") : $"<sprite=8 tint>{upgradeItem.currentPrice}";
            }

            if (upgradeItem.isPercent && upgradeItem.maxLevel > 1)
            {
                currentVal.text += "%";
            }
            // Buyable only below maxLevel and with enough saved research points; a locked item
            // overrides this below.
            upgradeButton.interactable = !upgradeItem.isMaxLevel && Util.GetInt("researchPoint", 0) >= upgradeItem.currentPrice;

            if(upgradeItem.isLocked)
            {
                priceText.text = LocalizationManager.Localize("unlockFull");
                upgradeButton.interactable = false;
            }
            else
            {
                // _isEmpCnt is set only for unlocked items, and only the startEmp upgrade gets
                // true.
                _isEmpCnt = upgradeItem.title == "startEmp";
            } 
        }

        public void OnUpgradeClicked()
        {
            if(upgradeItem.isLocked) return;

            // The startEmp upgrade stops at a value of 5 until the candidatePool key exists, and
            // shows a toast instead.
            if (_isEmpCnt && upgradeItem.currentVal >= 5 && !Util.HasKey("candidatePool"))
            {
                Toast.instance.Show(Util.Loc("unlockCandidate"),3);
                return;
            }
            
            var curResearch = Util.GetInt("researchPoint", 0);
            
            // Without enough points nothing happens. With enough, the reduced points are saved
            // first, then the level rises and the new value is stored under the title key that
            // Init reads.
            if (curResearch >= upgradeItem.currentPrice)
            {
                curResearch -= upgradeItem.currentPrice;
                Util.SetResearch(curResearch);
                
                upgradeItem.currentLevel++;
                Util.SetInt(upgradeItem.title, upgradeItem.currentVal);
                
                // Re-checked against the new, higher price, so the button can turn off before
                // maxLevel.
                upgradeButton.interactable = !upgradeItem.isMaxLevel && !(curResearch < upgradeItem.currentPrice);
                    
                //  Update UI
                if (upgradeItem.maxLevel > 1)
                {
                    priceText.text =
                        upgradeItem.isMaxLevel ? LocalizationManager.Localize("maximum") :
                        $"<sprite=8 tint>{upgradeItem.currentPrice}";
                    currentVal.text = $"{upgradeItem.currentVal}";
                    if(upgradeItem.isPercent)
                        currentVal.text += "%";
                }
                else // ! unlock
                {
                    priceText.text =
                        upgradeItem.isMaxLevel ? LocalizationManager.Localize("unlocked") :
                        $"<sprite=8 tint>{upgradeItem.currentPrice}";
                }
            }
        }
    }
}
