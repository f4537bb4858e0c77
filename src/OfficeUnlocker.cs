/*
 * Controls one office slot's locked state, buy button and rent label. Start loads the saved flag
 * for this index and forces offices 0 and 5 open. When the office is unlocked, Start hides the buy
 * panel and buys every item placer. Start then shows this year's rent, which OnDayPassed refreshes
 * on the first day of each year. Buying opens a confirm dialog; with enough money it unlocks, buys
 * the placers, deducts and ledgers the price, and triggers the office achievement if it is still
 * locked. Save writes the flag under a key built from the index.
 */
using Assets.SimpleLocalization.Scripts;
using ToolBox.Serialization;
using Steamworks.Data;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class OfficeUnlocker : MonoBehaviour
{
    public int index;
    public Button buyButton;
    public ItemPlacer[] itemPlacers;
    public bool unlocked;
    public TextMeshProUGUI rentText;

    private void Reset()
    {
        itemPlacers = GetComponentsInChildren<ItemPlacer>();
        buyButton = GetComponentInChildren<Button>();
    }

    private void Start()
    {
        unlocked = DataSerializer.Load($"officeUnlocked{index}", false);

        if (index == 0 || index == 5)
            unlocked = true;

        // The button's parent object is hidden, not just the button.
        buyButton.transform.parent.gameObject.SetActive(!unlocked);
        buyButton.onClick.AddListener(OnBuyClicked);

        if (unlocked)
        {
            foreach (var itemPlacer in itemPlacers)
            {
                itemPlacer.Buy();
            }
        }

        // Monthly rent is indexed by yearCnt, so the rent table needs an entry for every year the
        // game can reach.
        rentText.text = LocalizationManager.Localize("officeRent2") + ":\n" +
                        string.Format("{0:n0}", RentManager.singleton.rentControllers[index].rentPerMonth[GameManager.singleton.yearCnt]);

        GameManager.singleton.onDayPassed += OnDayPassed;

        // Achievement ids count from 1, so index 0 maps to UNLOCK_OFFICE1.
        _achievement = new Achievement($"UNLOCK_OFFICE{index + 1}");
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        if (GameManager.singleton.currentTime.DayOfYear == 1)
            rentText.text = LocalizationManager.Localize("officeRent2") + ":\n" +
                            string.Format("{0:n0}", RentManager.singleton.rentControllers[index].rentPerMonth[GameManager.singleton.yearCnt]);
    }

    public void Save()
    {
        DataSerializer.Save($"officeUnlocked{index}", unlocked);
    }

    private Achievement _achievement;

    private void OnBuyClicked()
    {
        var buyData = UIManager.singleton.officeBuyData.officeItems[index];
        Dialog.singleton.Show(LocalizationManager.Localize("unlockOffice"),
            string.Format(LocalizationManager.Localize("sureUnlockOffice"), buyData.price, LocalizationManager.Localize(buyData.title)),
            string.Format(LocalizationManager.Localize("unlockSprite8"), buyData.price),
            () =>
            {
                // Money is checked when the dialog is confirmed rather than when it opens, so
                // spending in between is accounted for.
                if (GameManager.singleton.currentMoney >= buyData.price)
                {
                    MessageUI.singleton.ShowMessage(LocalizationManager.Localize("unlocked"));
                    unlocked = true;
                    buyButton.transform.parent.gameObject.SetActive(false);
                    foreach (var itemPlacer in itemPlacers)
                    {
                        itemPlacer.Buy();
                    }

                    GameManager.singleton.currentMoney -= buyData.price;
                    StatisticsManager.singleton.RecordLedger("unlockOffice", -buyData.price);

                    if (!Util.IsUnlocked(_achievement))
                    {
                        AchievementManager.TriggerAchievement(_achievement);
                    }
                }
                else
                {
                    Toast.instance.Show(LocalizationManager.Localize("insufficientFunds"));
                }
            }, LocalizationManager.Localize("cancel"));
    }
}
