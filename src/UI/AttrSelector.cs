/*
 * A dropdown for choosing one AttrItem. It lists only researched items with their discounted
 * price, and Refresh also puts developed items of the same type first. Init stores the full list
 * and builds options. OnEnable calls Refresh, then on the first enable copies the matching choice
 * from the previous phone, then applies any pending configuration copy. Choices are reported
 * through onValueChanged and onValueChangedWithId, where id indexes the phone's allAttrs. With
 * nothing available the dropdown holds one placeholder and GetSelectedAttr returns AttrItem.empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using Cysharp.Threading.Tasks;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using ScriptableObjects;

namespace UI
{
public class AttrSelector : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown dropdown;
    [SerializeField] private TextMeshProUGUI label;
    public Image icon;
    private List<AttrItem> unfilteredAttrItems;
    private List<AttrItem> filteredAttrItems = new List<AttrItem>();
    public int id;

    public Action<AttrItem, int> onValueChangedWithId;
    public Action<AttrItem> onValueChanged;
    public MobileAttr defaultData;
    public string listName;
    /// <summary>
    /// Choice saved on disable and matched by val in the next Refresh, which rebuilds all options.
    /// </summary>
    private AttrItem selected;
    
    public AttrItem GetSelectedAttr()
    {
        if (isEmpty) return AttrItem.empty;
        return filteredAttrItems[dropdown.value];
    }

    /// <summary>
    /// True until Init runs and whenever the filtered list is empty. While true, dropdown.value
    /// points at the placeholder, not into filteredAttrItems.
    /// </summary>
    private bool isEmpty = true;

    void Start()
    {
        // With a default asset, the list field named listName is read by reflection and passed to
        // Init, keeping the label's current text.
        if (defaultData)
        {
            if (defaultData.GetType().GetField(listName).GetValue(defaultData) is System.Collections.IList list)
                Init(list.Cast<AttrItem>().ToList(), label.text);
        }

        dropdown.onValueChanged.AddListener(OnValueChanged);
    }

    void OnEnable()
    {
        // Runs only after Init has supplied items. The order matters: Refresh rebuilds options,
        // the previous phone's choice is applied next, and a pending copy configuration overrides
        // both.
        if (unfilteredAttrItems != null)
        {
            Refresh();
            
            if (_isFirstRefresh)
            {
                CopyPreviousPhoneAttr();
            }
            
            if (PhoneDataManager.singleton.hasCopyConf)
            {
                CopyTargetConf();
            }
        }
    }

    void CopyTargetConf()
    {
        SetOption(PhoneDataManager.singleton.confToCopy.allAttrs[id]);
        // UseConf is started without awaiting it.
        PhoneDataManager.singleton.UseConf().Forget();
    }

    bool _isFirstRefresh = true;
    void CopyPreviousPhoneAttr()
    {
        _isFirstRefresh = false;
        var phoneData = Util.GetPreviousPhone();
        // With no previous phone, the choice Refresh made stays.
        if (phoneData != null)
            SetOption(phoneData.allAttrs[id]);
    }

    void OnDisable()
    {
        if (!isEmpty) selected = filteredAttrItems[dropdown.value];
    }

    void OnValueChanged(int index)
    {
        onValueChanged?.Invoke(GetSelectedAttr());
        onValueChangedWithId?.Invoke(GetSelectedAttr(), id);
    }

    /// <summary>
    /// 初始化，要提供可选择的AttrItem和Label的默认文字
    /// </summary>
    /// <param name="items"></param>
    /// <param name="labelTxt"></param>
    public void Init(List<AttrItem> items, string labelTxt, AttrItem previousAttr = default)
    {
        // The icon comes from the first item's type.
        if (GameTextureManager.singleton && icon != null && items != null && items.Count > 0)
            icon.sprite = GameTextureManager.singleton.attrPics[(int)items[0].type];

        if (items.Count <= 0)
            Debug.LogError(labelTxt);
        isEmpty = false;
        unfilteredAttrItems = new List<AttrItem>();
        unfilteredAttrItems.AddRange(items);
        filteredAttrItems.Clear();
        dropdown.ClearOptions();
        List<string> options = new List<string>();
        for (var i = 0; i < unfilteredAttrItems.Count; i++)
        {
            var attrItem = unfilteredAttrItems[i];
            // Only researched items become options. Index i of options and filteredAttrItems
            // refers to the same item.
            if (AttrResearchManager.singleton.IsResearched(attrItem))
            {
                var priceText = attrItem.discountedPrice <= 0 ? "" : "<sprite=0>" + attrItem.discountedPrice.ToString("0");
                options.Add(attrItem.name + priceText);
                filteredAttrItems.Add(attrItem);
            }
        }

        if (options.Count <= 0)
        {
            isEmpty = true;
            options.Add(LocalizationManager.Localize("noInventory"));
        }

        dropdown.AddOptions(options);
        // Preselects by matching val. An empty val skips matching and leaves the dropdown value as
        // it is.
        if(!string.IsNullOrEmpty(previousAttr.val))
            for (int i = 0; i < filteredAttrItems.Count; i++)
            {
                var attrItem = filteredAttrItems[i];
                if (attrItem.val == previousAttr.val)
                {
                    dropdown.value = i;
                    break;
                }
            }

        label.text = labelTxt;
    }

    /// <summary>
    /// 仅刷新上拉菜单选项
    /// </summary>
    public void Refresh()
    {
        if (GameTextureManager.singleton && icon != null && unfilteredAttrItems != null && unfilteredAttrItems.Count > 0)
            icon.sprite = GameTextureManager.singleton.attrPics[(int)unfilteredAttrItems[0].type];

        List<string> options = new List<string>();
        filteredAttrItems.Clear();
        dropdown.ClearOptions();

        // Developed items of this type go first in both lists, keeping option indexes aligned with
        // filteredAttrItems.
        if (PhoneAttrDevelopManager.singleton.developedAttrs.TryGetValue(unfilteredAttrItems[0].type, out var attrs))
        {
            filteredAttrItems.AddRange(attrs);
            
            foreach (var item in attrs)
            {
                var priceText = item.discountedPrice <= 0 ? "" : "<sprite=0>" + item.discountedPrice.ToString("0");
                options.Add(item.name + priceText);
            }
        }

        for (var i = 0; i < unfilteredAttrItems.Count; i++)
        {
            var attrItem = unfilteredAttrItems[i];
            if (AttrResearchManager.singleton.IsResearched(attrItem))
            {
                // The stock-award discount for this type is set before pricing. A discounted price
                // of 0 shows no price text.
                attrItem.discount =
                    BuyStockAwardManager.singleton.attrDiscounts[(int)attrItem.type];
                var priceText = attrItem.discountedPrice == 0 ? "" : "<sprite=0>" + attrItem.discountedPrice.ToString("0");
                options.Add(attrItem.name + priceText);
                filteredAttrItems.Add(attrItem);
            }
        }

        if (options.Count <= 0)
        {
            isEmpty = true;
            options.Add(LocalizationManager.Localize("noInventory"));
            dropdown.AddOptions(options);
            return;
        }

        isEmpty = false;
        dropdown.AddOptions(options);
        // Resets to the first option, then moves to the remembered choice if its val is still
        // present. If several items match, the last match wins.
        dropdown.value = 0;

        for (int i = 0; i < filteredAttrItems.Count; i++)
        {
            var attrItem = filteredAttrItems[i];
            if (selected.val == attrItem.val)
            {
                dropdown.value = i;
            }
        }
        // Only the id callback fires here, so id-based listeners see the current choice after
        // every rebuild.
        onValueChangedWithId?.Invoke(GetSelectedAttr(), id);
    }

    /// <summary>
    /// Selects the first item with the same non-empty val and fires both callbacks. With no match
    /// the selection is unchanged.
    /// </summary>
    public void SetOption(AttrItem attrItem)
    {
        for (int i = 0; i < filteredAttrItems.Count; i++)
        {
            var item = filteredAttrItems[i];
            if (!string.IsNullOrEmpty(attrItem.val) && attrItem.val == item.val)
            {
                dropdown.value = i;
                OnValueChanged(i);
                break;
            }
        }
    }
}
}
