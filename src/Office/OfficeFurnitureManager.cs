/*
 * Catalogues every furniture prefab and tracks the items placed in the office. Awake numbers the
 * prefabs by array index, groups them by rarity, records which are desks, and writes each prefab's
 * description from its desk, boost, stat, research or token component. Start scans the active
 * placement grids for items already present. It sorts desks into desks and all other items into
 * furnitures, then follows placement and deletion events to keep both sets current. It also
 * renders one preview texture per prefab. The furniture counts read by missions therefore leave
 * out desks.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using UnityEngine;

namespace Office
{
    public class OfficeFurnitureManager : SingletonBehaviour<OfficeFurnitureManager>
    {
        /// <summary>
        /// A prefab's index in this array becomes its furnitureId, so reordering the array changes
        /// every id.
        /// </summary>
        public GridItem[] allFurniturePrefabs;
        public List<int> allFurnitureIds = new List<int>();
        /// <summary>
        /// Placed desks, held by their WorkDesk component.
        /// </summary>
        public HashSet<WorkDesk> desks = new HashSet<WorkDesk>();
        /// <summary>
        /// Placed non-desk items; being a set, it ignores repeats.
        /// </summary>
        public HashSet<GridItem> furnitures = new HashSet<GridItem>();
        public Texture2D[] previewImages;

        private Dictionary<AwardItem.Rarity, List<GridItem>> _furnitureByRarity;
        /// <summary>
        /// Prefab ids of desks, filled in Awake and queried by IsDesk.
        /// </summary>
        private HashSet<int> _deskIds = new HashSet<int>();

        public bool IsDesk(int furnitureId)
        {
            return _deskIds.Contains(furnitureId);
        }

        public List<GridItem> GetFurnitureByRarity(AwardItem.Rarity rarity)
        {
            // Throws if no prefab has this rarity, since only rarities present in
            // allFurniturePrefabs get a key.
            return _furnitureByRarity[rarity];
        }


        protected override void Awake()
        {
            base.Awake();

            _furnitureByRarity = allFurniturePrefabs.GroupBy(item => item.rarity)
                .ToDictionary(x => x.Key, x => x.ToList());

            for (var i = 0; i < allFurniturePrefabs.Length; i++)
            {
                // The id is the array index and is reassigned on every Awake.
                allFurniturePrefabs[i].furnitureId = i;
                allFurnitureIds.Add(i);
                if (allFurniturePrefabs[i].GetComponent<WorkDesk>())
                {
                    _deskIds.Add(i);
                    // Desks above base efficiency show their gain as a whole percent, so an
                    // efficiency of 1.5 shows 50. Desks at 1 get the plain desk text.
                    if (allFurniturePrefabs[i].GetComponent<WorkDesk>().GetEfficiency() > 1)
                    {
                        allFurniturePrefabs[i].description = string.Format(
                            LocalizationManager.Localize("deskDescription"),
                            (int)(allFurniturePrefabs[i].GetComponent<WorkDesk>().GetEfficiency() * 100 - 100));
                    }
                    else
                    {
                        allFurniturePrefabs[i].description = LocalizationManager.Localize("provideDesk");
                    }
                }

                var boostArea = allFurniturePrefabs[i].GetComponent<BoostArea>();
                if (boostArea)
                {
                    // The boost grows with footprint and rarity: a 2 by 1 Uncommon item gets 0.1 *
                    // 2 * 5 = 1.0, shown as 100. Other rarities keep the base value.
                    boostArea.boostAmount = 0.1f * allFurniturePrefabs[i].width * allFurniturePrefabs[i].height;
                    if (allFurniturePrefabs[i].rarity == AwardItem.Rarity.Uncommon)
                    {
                        boostArea.boostAmount *= 5;
                    }
                    else if (allFurniturePrefabs[i].rarity == AwardItem.Rarity.Rare)
                    {
                        boostArea.boostAmount *= 15;
                    }
                    else if (allFurniturePrefabs[i].rarity == AwardItem.Rarity.VeryRare)
                    {
                        boostArea.boostAmount *= 50;
                    }

                    allFurniturePrefabs[i].description = Util.Loc("adjacentEmployeeEfficiencyImproved", boostArea.boostAmount * 100);
                }
                else
                {
                    // Without a boost area, the stat, research and token components are checked in
                    // turn, and a later match overwrites any earlier description.
                    var statAddition = allFurniturePrefabs[i].GetComponent<StatAddition>();
                    if (statAddition)
                    {
                        if (TranslationManager.statToChinese == null)
                        {
                            Debug.LogError("?");
                        }

                        // Shows the stat's name from a table indexed by the stat enum, then the
                        // amount as a percent with one decimal, so 0.05 shows +5.0%.
                        allFurniturePrefabs[i].description =
                            $"{(TranslationManager.statToChinese[(int)statAddition.statToAdd])}+{statAddition.amount * 100:0.0}%";
                    }

                    var researchAddition = allFurniturePrefabs[i].GetComponent<ResearchAddition>();
                    if (researchAddition)
                    {
                        allFurniturePrefabs[i].description = string.Format(
                            LocalizationManager.Localize("giveResearchInterval"), researchAddition.dayToGain,
                            researchAddition.amount);
                    }

                    var tokenAddition = allFurniturePrefabs[i].GetComponent<TokenAddition>();
                    if (tokenAddition)
                    {
                        allFurniturePrefabs[i].description = string.Format(
                            LocalizationManager.Localize("giveTokenInterval"), tokenAddition.dayToGain,
                            tokenAddition.amount);
                    }
                }
            }
        }


        private void Start()
        {
            ItemPlaceManager.singleton.onItemPlaced += OnItemPlaced;
            foreach (var itemPlacer in ItemPlaceManager.singleton.itemPlacers)
            {
                // Items on inactive placers are not tracked.
                if (!itemPlacer.gameObject.activeInHierarchy)
                {
                    continue;
                }

                // Every cell of the 2D grid is visited within its own bounds. An item covering
                // several cells is met once per cell, and the furnitures check skips non-desk
                // items already recorded.
                var grid = itemPlacer.grid;
                var upperBound0 = grid.GetUpperBound(0);
                var upperBound1 = grid.GetUpperBound(1);
                for (var x = grid.GetLowerBound(0); x <= upperBound0; ++x)
                {
                    for (var y = grid.GetLowerBound(1); y <= upperBound1; ++y)
                    {
                        var gridObj = grid[x, y];
                        if (!gridObj || furnitures.Contains(gridObj))
                        {
                            continue;
                        }

                        if (Util.IsDesk(gridObj))
                        {
                            desks.Add(gridObj.GetComponent<WorkDesk>());
                        }
                        else
                        {
                            furnitures.Add(gridObj);
                        }

                        gridObj.onDeleted += OnItemDeleted;
                    }
                }
            }

            // These renderer settings apply to every preview generated below.
            RuntimePreviewGenerator.PreviewDirection = new Vector3(-1, -0.5f, -1);
            RuntimePreviewGenerator.BackgroundColor = Color.clear;
            RuntimePreviewGenerator.OrthographicMode = true;

            previewImages = new Texture2D[allFurniturePrefabs.Length];
            for (var i = 0; i < previewImages.Length; i++)
            {
                // Preview i belongs to prefab i, matching furnitureId; each preview is 512 by 512.
                previewImages[i] = RuntimePreviewGenerator.GenerateModelPreview(allFurniturePrefabs[i].transform, 512, 512, false, true);
            }
        }

        private void OnDestroy()
        {
            ItemPlaceManager.singleton.onItemPlaced -= OnItemPlaced;
        }

        private void OnItemPlaced(GridItem gridItem)
        {
            var desk = gridItem.GetComponent<WorkDesk>();
            // A desk already recorded is not added again; items without a WorkDesk go to
            // furnitures.
            if (desk && !desks.Contains(desk))
            {
                desks.Add(gridItem.GetComponent<WorkDesk>());
            }
            else if (!desk)
            {
                furnitures.Add(gridItem);
            }

            gridItem.onDeleted += OnItemDeleted;
        }

        private void OnItemDeleted(GridItem gridItem)
        {
            var desk = gridItem.GetComponent<WorkDesk>();
            if (desk && desks.Contains(desk))
            {
                desks.Remove(desk);
            }
            else if (!desk && furnitures.Contains(gridItem))
            {
                furnitures.Remove(gridItem);
            }

            // Detaching the handler stops the deleted item from calling back again.
            gridItem.onDeleted -= OnItemDeleted;
        }
    }
}
