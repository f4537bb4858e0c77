/*
 * Fills one gallery card for a stored phone: its model, name, a localized sales summary and a list
 * of attributes. Init fills every field from the given data. CopyConf stores this phone as the
 * configuration to copy and marks it unused. It then shows a toast and opens the creator through
 * the first PhoneDataCreator found, including inactive ones.
 */
using System.Text;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;

namespace UI
{
    public class PhoneGalleryItemUI : MonoBehaviour
    {
        public PhoneData phoneData;
        public PhoneMeshGenerator phoneMeshGenerator;
        public TextMeshProUGUI phoneName;
        public TextMeshProUGUI detailText;
        public TextMeshProUGUI attrText;
        public void Init(PhoneData kphoneData)
        {
            phoneData = kphoneData;
            phoneMeshGenerator.Init(kphoneData);
            phoneName.text = phoneData.phoneName;
            // The format receives, in order, price, sold count, profit, localized type, quality,
            // average score and average rate as placeholders 0 to 6.
            detailText.text = string.Format(
                LocalizationManager.Localize("priceSales"), 
                phoneData.price, phoneData.soldCnt, phoneData.profit, Util.Loc(phoneData.phoneType.ToString()), PhoneDataManager.singleton.GetQuality(phoneData), phoneData.averageScore, phoneData.averageRate);
            StringBuilder stringBuilder = new StringBuilder();
            foreach (var item in phoneData.allAttrs)
            {
                // Each attribute gets its own line as "typeName:name", with the type name looked
                // up by the enum's integer index.
                stringBuilder.AppendLine(TranslationManager.attrNamesByType[(int) item.type] + ":" + item.name) ;
            }
            attrText.text = stringBuilder.ToString();
        }

        public void CopyConf()
        {
            PhoneDataManager.singleton.confToCopy = phoneData;
            PhoneDataManager.singleton.confUsed = false;
            Toast.instance.Show(Util.Loc("confSuccess"), 3);
            // The search is unsorted, and the item at index 0 is used.
            FindObjectsByType<PhoneDataCreator>(FindObjectsInactive.Include, FindObjectsSortMode.None)[0].OnCreateButtonClicked();
        }
    }
}
