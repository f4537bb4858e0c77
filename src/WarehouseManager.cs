/*
 * Keeps a list of stored furniture ids. Items enter the list from an ongoing placement or a placed
 * grid item. They leave when the player takes one out and places it again. The list is persisted
 * through DataSerializer, while the warehouse button is shown only if the "warehouse" key exists.
 */
using System.Collections.Generic;
using UI;
using Office;
using ToolBox.Serialization;
using UnityEngine;

public class WarehouseManager : SingletonBehaviour<WarehouseManager>
{
	public bool haveWarehouse;

	public Transform warehouseButton;

	public List<int> warehouseItems;

	protected override void Awake()
	{
		base.Awake();
		haveWarehouse = Util.HasKey("warehouse");
	}

	public void Save()
	{
		DataSerializer.Save("warehouseItems", warehouseItems);
	}

	public void Load()
    {
		warehouseItems = DataSerializer.Load<List<int>>("warehouseItems", warehouseItems);
	}

	public void ShowWarehouseButton()
	{
		if (!haveWarehouse) return;
		warehouseButton.ShowBounced();
	}

	public void HideWarehouseButton()
    {
		if (!haveWarehouse) return;
		warehouseButton.HideTween();
    }

	/// <summary>
	/// Does nothing unless a placement is in progress; the placing item's id is stored before the
	/// placement is cancelled with callSuccess set.
	/// </summary>
	public void AddPlacingToWarehouse()
	{
		if (!ItemPlaceManager.singleton || !ItemPlaceManager.singleton.isPlacing) return;
		warehouseItems.Add(ItemPlaceManager.singleton.itemToPlace.furnitureId);
		ItemPlaceManager.singleton.Cancel(callSuccess: true);
	}

	/// <summary>
	/// Only a placed, non-preview item with a parent placer is deleted from the office; its id is
	/// stored either way.
	/// </summary>
	public void AddGridItemToWarehouse(GridItem gridItem)
	{
		MessageUI.singleton.ShowMessage(Util.Loc("warehouseAdded", Util.Loc(gridItem.furName)), 15f);
		warehouseItems.Add(gridItem.furnitureId);
		if (!gridItem.isPreview && gridItem.parentPlacer != null)
		{
			gridItem.Delete();
		}
	}

	/// <summary>
	/// Removal is passed as the placement callback rather than done here, so the id leaves the list
	/// only when ItemPlaceManager invokes that callback.
	/// </summary>
	public void ExtractFromWarehouse(int furId)
    {
		UIManager.singleton.ClearShowing(hideBtn: true);
		ItemPlaceManager.singleton.StartPlacing(OfficeFurnitureManager.singleton.allFurniturePrefabs[furId], () => RemoveFromWarehouse(furId));
	}

	/// <summary>
	/// Duplicate ids are allowed in the list; only the first occurrence is removed.
	/// </summary>
	public void RemoveFromWarehouse(int furId)
    {
		int index = warehouseItems.IndexOf(furId);
		warehouseItems.RemoveAt(index);
	}
}
