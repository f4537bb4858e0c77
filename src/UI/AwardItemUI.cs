/*
 * One card in an award selection. Init stores the award and the owning AwardSelectionUI, plays a
 * pop-in, and fills the icon, texts and rarity colors. GiveAward checks funds in shop mode, hides
 * the selection and hands success and cancel callbacks to the award. On success the price is
 * deducted, and on cancel the cards come back. In multi-selection mode the card hides itself when
 * picked and reappears if the grant is cancelled.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using Office;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;

namespace UI
{
public class AwardItemUI : MonoBehaviour
{
    public AwardSelectionUI awardSelectionUI;
    public Beans.AwardItem awardItem;
    public RawImage icon;
    public Image bg;
    public Image imageBg;
    public Image qualityTag;
    public TextMeshProUGUI title;
    public TextMeshProUGUI quality;
    public TextMeshProUGUI description;
    public TextMeshProUGUI buttonText;
    public EmployeeMeshGenerator employeeMeshGenerator;
    public Color[] bgColorByRarity => ColorPalette.singleton.bgColorByRarity;

    public void Refresh()
    {
        awardItem.Refresh();
        RefreshUI();
    }

    public void Init(Beans.AwardItem kAwardItem,AwardSelectionUI ui,int savedData = -1)
    {
        // Starts at 0.8 scale and springs to full size after a random delay of up to 0.1 s, so
        // cards do not bounce in unison.
        transform.localScale = Vector3.one * 0.8f;
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).SetDelay(Random.Range(0f, 0.1f));
        awardSelectionUI = ui;
        awardItem = kAwardItem;
        awardItem.Refresh(savedData);
        RefreshUI();
    }

    private void RefreshUI()
    {
        var type = awardItem.awardType;
        // Furniture and decoration show a preview image keyed by customData. Employee awards show
        // the mesh of the employee whose id is customData, and the icon stays visible only for
        // updates. All other types show their own icon.
        if (type == Beans.AwardItem.AwardType.AddFurniture || type == Beans.AwardItem.AwardType.AddDecoration)
        {
            icon.texture = OfficeFurnitureManager.singleton.previewImages[awardItem.customData];
            icon.gameObject.SetActive(true);
            employeeMeshGenerator.gameObject.SetActive(false);
        }
        else if (awardItem.awardType != Beans.AwardItem.AwardType.AddEmployee && awardItem.awardType != Beans.AwardItem.AwardType.UpdateEmployee)
        {
            icon.gameObject.SetActive(true);
            employeeMeshGenerator.gameObject.SetActive(false);
            icon.texture = awardItem.icon;
        }
        else
        {
            icon.texture = awardItem.icon;
            icon.gameObject.SetActive(awardItem.awardType == Beans.AwardItem.AwardType.UpdateEmployee);
            employeeMeshGenerator.gameObject.SetActive(true);
            var employeeData = EmployeeManager.singleton.GetEmpDataById(awardItem.customData);
            employeeMeshGenerator.SetupSkin(employeeData);
        }

        quality.text = TranslationManager.rarityToChinese[(int)awardItem.rarity];
        description.text = awardItem.description;
        title.text = LocalizationManager.Localize(awardItem.title);
        // One rarity color tints the background, the image background and the tag.
        bg.color = imageBg.color = qualityTag.color = GameManager.singleton.rougeAward.colorByQuality[(int)awardItem.rarity];
        
        RefreshPrice();
    }

    public void RefreshPrice()
    {
        if (awardItem == null || !awardSelectionUI) return;
        // Shop mode (isAward false) with a positive price shows purchase text with the price. Free
        // items and award mode show the acquire text.
        if (awardItem.price > 0 && !awardSelectionUI.isAward)
            buttonText.text = Util.Loc("purchaseFunding", awardItem.price);
        else
            buttonText.text = LocalizationManager.Localize("acquireFunds");
    }
    public void GiveAward()
    {
        Util.Play(SoundEffectsManager.singleton.click, 1f);
        // Money is only checked here. It is deducted in OnGiveAwardSuccess, so a cancelled grant
        // costs nothing.
        if (!awardSelectionUI.isAward && awardItem.price > GameManager.singleton.currentMoney)
        {
            Toast.instance.Show(LocalizationManager.Localize("insufficientFunds"), 3f);
            return;
        }

        if (awardSelectionUI.multiSelection)
        {
            gameObject.SetActive(false);
        }
        awardSelectionUI.Hide();
        awardItem.GiveAward(OnGiveAwardSuccess,OnCancelGiveAward);
    }

    private void OnGiveAwardSuccess()
    {
        // Award mode charges nothing. Shop mode deducts and records the price, then updates the
        // selection's prices.
        if (!awardSelectionUI.isAward)
        {
            GameManager.singleton.currentMoney -= awardItem.price;
            StatisticsManager.singleton.RecordLedger("shop", -awardItem.price);
            awardSelectionUI.UpdatePrice();
        }
    }

    private void OnCancelGiveAward()
    {
        // Single-selection mode shows all the awards again, while multi-selection mode brings back
        // just this card.
        if (!awardSelectionUI.multiSelection)
            awardSelectionUI.ShowAwards();
        else
            gameObject.SetActive(true);
    }
}
}
