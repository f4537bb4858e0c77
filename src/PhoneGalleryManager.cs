/*
 * Keeps the list of sold phones, saved under "gallery". Adding a phone records its profit plus
 * research cost in the statistics ledger, appends it and notifies listeners; Load supplies the
 * list that AddToGallery appends to.
 */
using System;
using System.Collections.Generic;
using ToolBox.Serialization;

public class PhoneGalleryManager : SingletonBehaviour<PhoneGalleryManager>
{
    public List<PhoneData> phoneParams;
    public Action<PhoneData> onAddedToGallery;

    public void Load()
    {
        phoneParams = DataSerializer.Load<List<PhoneData>>("gallery");
    }

    public void Save()
    {
        DataSerializer.Save("gallery", phoneParams);
    }

    public void AddToGallery(PhoneData phoneData)
    {
        var sm = StatisticsManager.singleton;
        sm.RecordLedger("sellProfit", phoneData.profit + phoneData.researchCost);
        phoneParams.Add(phoneData);
        onAddedToGallery?.Invoke(phoneData);
    }
}
