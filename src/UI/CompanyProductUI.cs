/*
 * Pops up a list of a company's phones that are already on sale, with name, release date and price
 * on each row, and shrinks it away again on Hide.
 */
using Beans;
using Cinemachine;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI
{
    public class CompanyProductUI : MonoBehaviour
    {
        public TextMeshProUGUI title;
        public Transform container;
        public GameObject itemPrefab;

        public void Hide()
        {
            transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(() => { gameObject.SetActive(false); });
        }

        public void Show(CompanyInfo companyInfo)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

            title.text = companyInfo.name + " " + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("product");
            // All existing rows are hidden first so rows left over from a company with more phones
            // do not show.
            foreach (Transform tr in container)
            {
                tr.gameObject.SetActive(false);
            }

            for (var i = 0; i < companyInfo.phoneSellInfos.Count; i++)
            {
                var sellInfo = companyInfo.phoneSellInfos[i];
                // The loop stops at the first phone not yet published by the current game time, so
                // only the entries before it appear.
                if (Util.ParseIntDate(sellInfo.publishTime) > GameManager.singleton.currentTime)
                    break;
                // Rows are reused by position, and a new prefab copy is added only when the list
                // outgrows the existing children.
                var inst = i >= container.childCount ? Instantiate(itemPrefab, container) : container.GetChild(i).gameObject;
                inst.SetActive(true);
                var t = inst.transform;
                t.GetChild(0).GetComponent<TextMeshProUGUI>().text = sellInfo.phoneName;
                t.GetChild(1).GetComponent<TextMeshProUGUI>().text = Util.ParseIntDate(sellInfo.publishTime).ToString("yyyy/MM/dd");
                t.GetChild(2).GetComponent<TextMeshProUGUI>().text = $"<sprite=0>{sellInfo.price}";
            }
        }
    }
}
