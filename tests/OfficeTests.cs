/*
 * Plays a full new game and checks the office the way a player reaches it: simulated mouse
 * positions, clicks, key presses and Engine.Play scripts, with UnityHost.Run advancing game time
 * between steps so Update code can react. Shared static helpers find the active grid placer and
 * furniture prefabs by name, aim the mouse at world points through the main camera, and click grid
 * items. They are also used by other test classes, hence internal. Results are read back from
 * singletons such as GameManager, ItemPlaceManager, OfficeFurnitureManager, WarehouseManager and
 * CameraManager. Dialogs that ask for confirmation are answered with Dialog.singleton.Hide().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The office: new-game desks, placing furniture with the mouse, selecting it, and the grid rules.</summary>
    public class OfficeTests
    {
        /// <summary>A new game started from the menu as example/new-game.txt does, the game scene running.</summary>
        internal static void NewGame(Action before = null)
        {
            Engine.NewGame(before);
            // Half a second of game time lets the scene's startup frames run before a test reads
            // desks, employees or game speed.
            UnityHost.Run(0.5f);
        }

        /// <summary>
        /// First throws if no placer is active in the hierarchy.
        /// </summary>
        internal static ItemPlacer Placer => ItemPlaceManager.singleton.itemPlacers.First(p => p.gameObject.activeInHierarchy);
        /// <summary>
        /// First throws when no prefab has that furName.
        /// </summary>
        internal static GridItem Prefab(string name) => OfficeFurnitureManager.singleton.allFurniturePrefabs.First(p => p.furName == name);
        /// <summary>
        /// Calling GetComponent on an empty cell's null result throws, so this helper is used only
        /// on cells known to hold a desk.
        /// </summary>
        internal static WorkDesk DeskAt(int x, int y) => Placer.GetItem(x, y).GetComponent<WorkDesk>();

        /// <summary>Puts the mouse over a world point as the main camera sees it.</summary>
        internal static void MouseAt(Vector3 world)
        {
            var p = Camera.main.WorldToScreenPoint(world);
            // WorldToScreenPoint puts the camera depth in z; only the pixel x and y are kept for
            // the simulated mouse.
            UnityHost.mousePosition = new Vector3(p.x, p.y, 0);
        }

        [Fact]
        public void NewGameSeatsEachStartingEmployeeAtADefaultDesk()
        {
            NewGame();
            var starter = GameStarter.singleton;
            var hired = EmployeeManager.singleton.hiredEmployees;
            // One desk exists per hired employee, each at the matching entry of
            // defaultDeskPositions.
            Assert.Equal(hired.Count, OfficeFurnitureManager.singleton.desks.Count);
            for (int i = 0; i < hired.Count; i++)
            {
                var pos = starter.defaultDeskPositions[i];
                var desk = DeskAt(pos.x, pos.y);
                Assert.Equal(new Vector2Int(pos.x, pos.y), desk.gridItem.gridCoord);
                // Each default position packs the grid cell into x and y and the rotation into z.
                Assert.Equal(pos.z, desk.gridItem.rotation);
                Assert.NotNull(desk.employeeOnDesk);
            }
            Assert.True(GameManager.singleton.gameSpeed > 0);
        }

        [Fact]
        public void PlacingAPlantWithTheMouseBoostsTheAdjacentDeskAndEndsThePlacement()
        {
            NewGame();
            var placed = 0;
            ItemPlaceManager.singleton.StartPlacing(Prefab("plant"), () => placed++);
            // Starting a placement pauses the game.
            Assert.Equal(0, GameManager.singleton.gameSpeed);
            MouseAt(Placer.transform.position + new Vector3(1, 0.45f, 1)); // cell (1,1), above desk 0 at (1..2,0)
            UnityHost.Run(0.1f);
            // The preview must have moved to follow the mouse before the click.
            Assert.True(ItemPlaceManager.singleton.currentPreview.transform.position.y > -50, "the preview follows the mouse");
            UnityHost.PressMouse(0);
            UnityHost.Run(0.5f);

            var plant = Placer.GetItem(1, 1);
            Assert.Equal("plant", plant.furName);
            Assert.Equal(1, placed);
            Assert.Contains(plant, OfficeFurnitureManager.singleton.furnitures);
            Assert.False(ItemPlaceManager.singleton.isPlacing);
            // Finishing the placement calls the callback once, ends placing and resumes the game.
            Assert.True(GameManager.singleton.gameSpeed > 0);
            var boost = plant.GetComponent<BoostArea>().boostAmount;
            Assert.Equal(0.5f, boost, 3); // uncommon 1×1
            // The desk next to the plant gets a multiplier of 1 plus the plant's boost, here 1.5.
            Assert.Equal(1 + boost, DeskAt(1, 0).boostMultiplier, 3);
            // The desk at (0,3) lies outside the boost area and keeps a multiplier of exactly 1.
            Assert.Equal(1f, DeskAt(0, 3).boostMultiplier, 3);
        }

        [Fact]
        public void KeyRRotatesThePreviewAndAClickOnAPlacedDeskSelectsIt()
        {
            NewGame();
            ItemPlaceManager.singleton.StartPlacing(Prefab("bookshelf"), null);
            MouseAt(Placer.transform.position + new Vector3(5, 0.45f, 5));
            UnityHost.Run(0.1f);
            // R turns the preview once before the click, so the 1×2 bookshelf is put down as 2×1.
            UnityHost.PressKey(KeyCode.R);
            UnityHost.Run(0.1f);
            UnityHost.PressMouse(0);
            UnityHost.Run(0.5f);
            var shelf = Placer.GetItem(5, 5);
            Assert.Equal((2, 1), (shelf.width, shelf.height));
            // A multi-cell item answers GetItem for each cell it covers, not only its pivot.
            Assert.Same(shelf, Placer.GetItem(6, 5));

            var desk = DeskAt(1, 0);
            MouseAt(desk.transform.position + Vector3.up);
            UnityHost.Run(0.1f);
            // Hovering alone gives the Hovered state; the click then moves it to Selected and
            // opens the selection UI.
            Assert.Equal(SelectableObject.SelectState.Hovered, desk.gridItem.selectableObject.selectState);
            UnityHost.PressMouse(0);
            UnityHost.Run(0.2f);
            Assert.Equal(SelectableObject.SelectState.Selected, desk.gridItem.selectableObject.selectState);
            Assert.True(UI.GridItemSelectionUI.singleton.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Waits a short time after moving the mouse so the hover is registered before the press,
        /// then lets the click take effect.
        /// </summary>
        static void Click(GridItem item)
        {
            MouseAt(item.transform.position + Vector3.up);
            UnityHost.Run(0.1f);
            UnityHost.PressMouse(0);
            UnityHost.Run(0.3f);
        }

        [Fact]
        public void SelectedFurnitureIsSwappedMovedAndDeleted()
        {
            NewGame();
            var sel = UI.GridItemSelectionUI.singleton;
            var (a, b) = (DeskAt(1, 0), DeskAt(0, 3));
            var (ea, eb) = (a.employeeOnDesk, b.employeeOnDesk);
            Click(a.gridItem);
            // The swap is armed on the selected desk and completed by clicking the second desk,
            // which exchanges the two employees.
            sel.OnSwapEmployeeClicked();
            Click(b.gridItem);
            Assert.Same(ea, b.employeeOnDesk);
            Assert.Same(eb, a.employeeOnDesk);

            Click(a.gridItem);
            sel.OnMoveItemClicked(); // then cancel: the desk stays where it was and the game runs on
            Assert.True(ItemPlaceManager.singleton.isPlacing);
            // Cancelling the move leaves the same GridItem at (1,0) and resumes the game.
            UI.CancelButton.singleton.OnClicked();
            UnityHost.Run(0.2f);
            Assert.False(ItemPlaceManager.singleton.isPlacing);
            Assert.Same(a.gridItem, Placer.GetItem(1, 0));
            Assert.True(GameManager.singleton.gameSpeed > 0);

            // A plant is placed by code so there is an item to delete.
            Placer.TryPlaceItem(Prefab("plant"), 5, 5);
            var plant = Placer.GetItem(5, 5);
            Click(plant);
            sel.OnDeleteClicked();
            Assert.NotNull(Placer.GetItem(5, 5)); // asks first
            Dialog.singleton.Hide();
            Assert.Null(Placer.GetItem(5, 5));
            Assert.DoesNotContain(plant, OfficeFurnitureManager.singleton.furnitures);
        }

        [Fact]
        public void WithTheWarehouseExtraStartingDesksAreStoredListedPlacedAndDeleted()
        {
            NewGame(() =>
            {
                Util.SetInt("warehouse", 1);
                // With the warehouse on, seven starting employees are selected against five
                // default desk places.
                ToolBox.Serialization.DataSerializer.Save2("SelectedEmployees", new[] { 0, 1, 2, 3, 4, 5, 6 });
            });
            // The desk count is capped at maxDeskCntByMapIndex[0], and the rest go to the
            // warehouse.
            Assert.Equal(GameStarter.singleton.maxDeskCntByMapIndex[0], OfficeFurnitureManager.singleton.desks.Count);
            var stored = WarehouseManager.singleton.warehouseItems;
            Assert.Equal(new[] { 0, 0 }, stored); // two desks beyond the five places

            Engine.Play("call UIManager.buttonItemPairs.6.button"); // the top bar's warehouse button
            var ui = WarehouseUI.singleton;
            // Only active rows count; inactive ones are spare row objects.
            var rows = ui.itemUis.Where(r => r.gameObject.activeSelf).ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal("desk".Loc(), rows[0].title.text);

            // Place starts an ordinary placement of the stored desk, ended by the click below.
            rows[0].Place();
            Assert.True(ItemPlaceManager.singleton.isPlacing);
            MouseAt(Placer.transform.position + new Vector3(5, 0.45f, 6));
            UnityHost.Run(0.1f);
            UnityHost.PressMouse(0);
            UnityHost.Run(0.5f);
            Assert.NotNull(Placer.GetItem(5, 6)?.GetComponent<WorkDesk>());
            // Putting the desk down removes one entry from the warehouse list.
            Assert.Single(stored);

            // The warehouse UI is activated again before its row is used.
            ui.gameObject.SetActive(true);
            ui.itemUis[0].Delete();
            Dialog.singleton.Hide(); // confirm
            Assert.Empty(stored);
            // Once the last stored desk is deleted, its row is hidden.
            Assert.False(ui.itemUis[0].gameObject.activeSelf);
        }

        [Fact]
        public void FloorTexturesStepThroughAndAreSavedAndLoaded()
        {
            NewGame();
            // Toggling into decoration mode shows one floor-texture control per active, bought
            // grid, checked after a frame.
            DecorationManager.singleton.Toggle();
            UnityHost.Frame();
            var uis = UnityEngine.Object.FindObjectsByType<UI.FloorTextureChangeUI>(FindObjectsSortMode.None);
            Assert.Equal(ItemPlaceManager.singleton.itemPlacers.Count(p => p.gameObject.activeInHierarchy && p.isBought), uis.Length);
            uis[0].NextClicked();
            // One Next step moves the display to 2 of unlockedFloorCnt.
            Assert.Equal($"2/{DecorationManager.singleton.unlockedFloorCnt}", uis[0].text.text);
            var changers = UnityEngine.Object.FindObjectsByType<FloorTextureChanger>(FindObjectsSortMode.None);
            var before = changers.Select(c => c.currentIndex).ToArray();
            Assert.Contains(1, before);
            DecorationManager.singleton.Toggle();
            DecorationManager.singleton.Save();
            // Every index is reset to 0 after saving, so Load must bring back the saved values for
            // the assertion to pass.
            foreach (var c in changers) c.SetIndex(0);
            DecorationManager.singleton.Load();
            Assert.Equal(before, changers.Select(c => c.currentIndex).ToArray());
        }

        [Fact]
        public void BuyingAnOfficeOpensItsGridAndAddsItsRent()
        {
            NewGame();
            var office = UnityEngine.Object.FindObjectsByType<OfficeUnlocker>(FindObjectsSortMode.None).Single(o => o.index == 1);
            // Before the purchase, the grid of office 1 must either refuse the plant or be
            // unbought.
            Assert.False(office.itemPlacers[0].TryPlaceItemWithRotation(Prefab("plant"), 0, 0) && office.itemPlacers[0].isBought);
            var money = GameManager.singleton.currentMoney;
            office.buyButton.onClick.Invoke();
            Dialog.singleton.Hide(); // confirm
            Assert.True(office.unlocked && office.itemPlacers[0].isBought);
            // The charge equals the price of entry 1 in officeBuyData.
            Assert.Equal(money - UI.UIManager.singleton.officeBuyData.officeItems[1].price, GameManager.singleton.currentMoney);
            // Two seconds of game time cover a day, after which the rent notice includes both
            // offices.
            UnityHost.Run(2); // a day passes: the rent notice counts both offices
            var year = GameManager.singleton.yearCnt;
            // Rent is looked up for the current year in each office's rentPerMonth, and the two
            // values are summed.
            var rent = RentManager.singleton.rentControllers[0].rentPerMonth[year] + RentManager.singleton.rentControllers[1].rentPerMonth[year];
            // The n0 format writes the sum with group separators and no decimals, as the notice
            // text shows it.
            Assert.Contains($"{rent:n0}", RentManager.singleton.notifyText.text);
        }

        [Fact]
        public void TheRoomMapBuysARoomAndOpensItsNeighbours()
        {
            NewGame();
            var rooms = RectangleSplitter.singleton.roomGenerators;
            // The rooms owned at the start cover at least 24 cells in total.
            Assert.True(rooms.Where(r => r.currentState == RoomGenerator.RoomState.Bought).Sum(r => r.area.width * r.area.height) >= 24);
            var room = rooms.First(r => r.currentState != RoomGenerator.RoomState.Bought && r.buyUI.activeSelf); // offered for purchase
            Assert.True(room.price > 0);
            var money = GameManager.singleton.currentMoney;
            // The Engine.Play script aims at the room's 3D buy button, clicks it and waits so the
            // purchase completes.
            Engine.Play($"mouseat RectangleSplitter.roomGenerators.{rooms.IndexOf(room)}.button3D", "wait 0.1", "click", "wait 0.1"); // the room's 3D buy button
            Assert.Equal(RoomGenerator.RoomState.Bought, room.currentState);
            Assert.Equal(money - room.price, GameManager.singleton.currentMoney);
            // Buying a room shows the floors of its adjacent rooms.
            Assert.All(RougeMapGenerator.singleton.GetAdjacentRooms(room), r => Assert.True(r.floorGenerator.gameObject.activeSelf));
            // No hidden room may show a buy UI, a floor or a 3D button.
            Assert.DoesNotContain(rooms, r => r.currentState == RoomGenerator.RoomState.Hide && (r.buyUI.activeSelf || r.floorGenerator.gameObject.activeSelf || r.button3D.gameObject.activeInHierarchy));
        }

        [Fact]
        public void TheCameraPansWithinTheBoundsAndRotatesAsSet()
        {
            NewGame(() => Util.SetInt("reversedRotating", 1));
            var cm = CameraManager.singleton;
            var x = cm.rotatePivot.position.x;
            // Holding D for half a second pans the pivot toward +x.
            UnityHost.HoldKey(KeyCode.D);
            UnityHost.Run(0.5f);
            UnityHost.ReleaseKey(KeyCode.D);
            Assert.True(cm.rotatePivot.position.x > x);
            // A target far outside the map clamps to max.x and min.z of the environment bounds.
            cm.JumpToPos(new Vector3(1000, 0, -1000));
            Assert.Equal(EnvironmentManager.singleton.max.position.x, cm.rotatePivot.position.x, 3);
            Assert.Equal(EnvironmentManager.singleton.min.position.z, cm.rotatePivot.position.z, 3);
            var yaw = cm.rotatePivot.eulerAngles.y;
            UnityHost.PressKey(KeyCode.E);
            UnityHost.Run(0.1f);
            // With reversedRotating set, E turns the yaw the negative way.
            Assert.True(Mathf.DeltaAngle(yaw, cm.rotatePivot.eulerAngles.y) < 0, "reversed: E turns the other way");
            var (cam, low) = (cm.officeCam.transform, EnvironmentManager.singleton.min.position.y);
            // Twenty scroll steps zoom in until the camera stops within one unit below the map's
            // minimum height.
            for (int i = 0; i < 20; i++) Engine.Play("scroll 1", "wait 0.2"); // zoom in lowers the camera down to the map's min height
            Assert.InRange(cam.position.y, low - 1, low);
            cm.ToDesignCam();
            Assert.True(cm.designCam.activeSelf && !cm.officeCam.activeSelf);
            cm.ToOfficeCam();
            Assert.True(!cm.designCam.activeSelf && cm.officeCam.activeSelf);
        }

        [Fact]
        public void GridRules()
        {
            NewGame();
            var placer = Placer;
            // CheckCanPlace: an occupied cell and a cell off the grid take nothing in any rotation; a free cell does.
            Assert.False(placer.TryPlaceItemWithRotation(Prefab("plant"), 1, 0));
            // Columns run from 0 to width-1, so x equal to width lies off the grid.
            Assert.False(placer.TryPlaceItemWithRotation(Prefab("plant"), placer.width, 0));
            Assert.True(placer.TryPlaceItemWithRotation(Prefab("plant"), 5, 5));

            // A 1×2 item turned twice stands 1×2 again, its cells below its pivot.
            placer.TryPlaceItem(Prefab("bookshelf"), 7, 2, 2);
            var shelf = placer.GetItem(7, 2);
            // With rotation 2 and pivot (7,2), the area covers x 7 and y 1 to 2.
            Assert.Equal(new RectInt(7, 1, 1, 2), shelf.area);
            Assert.Same(shelf, placer.GetItem(7, 1));
            Assert.Equal(2, shelf.rotation);

            // Out of the grid: moved in before it is put down, where its cells are. Placed by code, it ends no
            // player's placement: the paused game stays paused.
            GameManager.singleton.PauseGame();
            // A 2×1 desk at width-1 would overhang by one column, so it is moved to start at
            // width-2.
            placer.TryPlaceItem(Prefab("desk"), placer.width - 1, 7);
            // Placing by code leaves the paused game paused.
            Assert.Equal(0, GameManager.singleton.gameSpeed);
            var desk = placer.GetItem(placer.width - 1, 7);
            Assert.Equal(new RectInt(placer.width - 2, 7, 2, 1), desk.area);
            // The desk's world x is the placer's origin plus its starting column, width-2.
            Assert.Equal(placer.transform.position.x + placer.width - 2, desk.transform.position.x, 3);

            // Every desk level has its efficiency.
            var work = desk.GetComponent<WorkDesk>();
            work.level = WorkDesk.DeskLevel.Best;
            // The Best level has an efficiency above 1.3.
            Assert.True(work.GetEfficiency() > 1.3f);
        }
    }
}
