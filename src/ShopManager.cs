/*
 * Builds the shop. For each MobileAttr, reflection collects its List<AttrItem> fields as
 * categories and its List<string> fields as tab names, in matching order, so tab index i shows
 * itemsByCategory[i]. Selecting a tab destroys the container's children and instantiates one
 * ShopItem per item.
 */
using System.Collections.Generic;
using Beans;
using ScriptableObjects;
using UnityEngine;
using System.Linq;

public class ShopManager : MonoBehaviour
{
    public GameObject shopItemPrefab;
    public MobileAttr[] mobileAttrs;
    public TabButtonManager tabButtonManager;
    public Transform container;
    private List<List<AttrItem>> itemsByCategory = new List<List<AttrItem>>();
    private void Start()
    {
        foreach (MobileAttr mobileAttr in mobileAttrs)
        {
            var type = mobileAttr.GetType();
            var fields = type.GetFields();
            var newItemsByCategory = Util.GetListOfType<List<AttrItem>>(mobileAttr, fields);
            itemsByCategory.AddRange(newItemsByCategory);
            Debug.Log(itemsByCategory.Count);
            foreach(var tabName in Util.GetObjectOfType<List<string>>(mobileAttr, fields))
            {
                tabButtonManager.AddTab(tabName);
            }
        }
        // onTabChanged is assigned before the delayed InitTab call runs.
        Invoke(nameof(InitTab), 0.1f);
        tabButtonManager.onTabChanged = OnTabChanged;
    }

    void OnTabChanged(int index)
    {
        Debug.LogError(index);
        var itemList = itemsByCategory[index];
        for(int i = 0;i < container.childCount;i++)
        {
            // Destroy is deferred until the end of the frame, so childCount stays fixed during
            // this loop.
            Destroy(container.GetChild(i).gameObject);
        }
        foreach(var itemAttr in itemList)
        {
            var item = Instantiate(shopItemPrefab, container);
            item.GetComponent<ShopItem>().Init(itemAttr);
        }
    }

    void InitTab()
    {
        tabButtonManager.SetSelected(0);
    }
}
