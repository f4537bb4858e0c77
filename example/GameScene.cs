// Scene 1, the game: every manager and panel on its own object, the maps under GameStarter.maps, the
// furniture and employee prefabs, and the wiring the field types can't tell. The rest is SceneBuilder's
// auto-fill plus the editor values in Assets/Data/<Type>.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using DefaultNamespace;
using Office;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneBuilder;
using Object = UnityEngine.Object;

namespace Example
{
    public static class GameScene
    {
        const int PlacerLayer = 8; // ItemPlaceManager.json: targetLayer {"value":256}
        const int FurnitureLayer = 9; // SelectionManager.json: layerMask {"value":512}

        // Managers: one root object each, active from the start.
        static readonly Type[] Managers =
        {
            typeof(TranslationManager), typeof(GameManager), typeof(GameStarter), typeof(SaveManager), typeof(EmployeeManager),
            typeof(ItemPlaceManager), typeof(OfficeFurnitureManager), typeof(RentManager), typeof(TaskManager),
            typeof(SellCountCalculator), typeof(StatisticsManager), typeof(MissionManager), typeof(PhoneGalleryManager),
            typeof(LoanManager), typeof(SalesmanManager), typeof(PhoneGoalManager), typeof(PhoneAttrDevelopManager),
            typeof(DecorationManager), typeof(StockManager), typeof(AttrResearchManager), typeof(ProficiencyManager),
            typeof(NewsManager), typeof(PhoneDataManager), typeof(RougeLikeManager), typeof(WarehouseManager),
            typeof(MerchantManager), typeof(OtherCompanyManager), typeof(BuyStockAwardManager), typeof(PerkManager),
            typeof(MooresLawManager), typeof(MarketPreferenceManager), typeof(OSMarketManager), typeof(ProductionManager),
            typeof(ConferenceManager), typeof(ConferenceStarter), typeof(PressConfManager), typeof(RatingManager),
            typeof(EmployeeInspirationManager), typeof(ChatDatabase), typeof(SoundEffectsManager), typeof(BGMManager),
            typeof(ParticlesManager), typeof(MonitorScreenTextures), typeof(PhoneParamController),
            typeof(PhoneAnimationController), typeof(PhoneThumbnailMaker), typeof(ColorPalette), typeof(DragMoveManager),
            typeof(RectangleSplitter), typeof(RougeMapGenerator), typeof(CheatController), typeof(DemoLimiter),
            typeof(SelectionManager), typeof(HoverOutline), typeof(FansLetterManager), typeof(FloatingBubbleManager),
            typeof(AttrPublishManager), typeof(TutorialManager), typeof(AcquireCompanyAchievementManager),
            typeof(EarnMoneyAchievementManager), typeof(EmpCntAchievementManager), typeof(MarketShareAchievementManager),
            typeof(SellAchievementManager), typeof(ObjectPooler),
        };

        // Panels under the canvas that are live from the start (their singletons are called from elsewhere;
        // dialogs hide themselves in Awake).
        static readonly Type[] Panels =
        {
            typeof(Dialog), typeof(Toast), typeof(MessageUI), typeof(MoneyChangeUI), typeof(Hint), typeof(ButtonHint),
            typeof(CancelButton), typeof(GridItemSelectionUI), typeof(EmployeeDetailUI), typeof(TransferJobUI),
            typeof(PhoneListUI), typeof(AdvertiseUI), typeof(DiscountDialog), typeof(PublicityDialog),
            typeof(SelectFactoryDialog), typeof(ChooseTextureDialog), typeof(FansLetter), typeof(BuyItemPopout), typeof(ProficiencyUI),
        };

        // Panels opened later by SetActive(true) (Awake/OnEnable on first show): they start hidden.
        static readonly Type[] Hidden =
        {
            typeof(PauseMenu), typeof(BrokeUI), typeof(HistoryNewsUI), typeof(WarehouseUI), typeof(AddResearchAttrUI),
            typeof(CompanyRankUI), typeof(FinanceUI), typeof(EmployeeListUI), typeof(PhoneGalleryUI), typeof(ProductionUI),
            typeof(MissionUI), typeof(SandboxUI), typeof(ShopManager), typeof(AttrDevelopUI),
        };

        // The top bar's buttons and the panels they toggle (UIManager.buttonItemPairs).
        static readonly (string button, Type panel, bool disableBefore)[] TopBar =
        {
            ("financeBtn", typeof(FinanceUI), true), ("staffBtn", typeof(EmployeeListUI), true),
            ("galleryBtn", typeof(PhoneGalleryUI), true), ("rankBtn", typeof(CompanyRankUI), true),
            ("missionBtn", typeof(MissionUI), false), ("shopBtn", typeof(ShopManager), true), // shop: the salesman's cards, set below
            ("warehouseBtn", typeof(WarehouseUI), true),
        };

        // Furniture prefabs (OfficeFurnitureManager.allFurniturePrefabs; index 0 is GameStarter's desk).
        static readonly (string name, int w, int h, AwardItem.Rarity rarity, Type effect)[] Furniture =
        {
            ("desk", 2, 1, AwardItem.Rarity.Common, typeof(WorkDesk)),
            ("plant", 1, 1, AwardItem.Rarity.Uncommon, typeof(BoostArea)),
            ("bookshelf", 1, 2, AwardItem.Rarity.Rare, typeof(StatAddition)),
            ("whiteboard", 2, 1, AwardItem.Rarity.Rare, typeof(ResearchAddition)),
            ("arcade", 1, 1, AwardItem.Rarity.VeryRare, typeof(TokenAddition)),
            ("goodDesk", 2, 1, AwardItem.Rarity.Rare, typeof(WorkDesk)), // level Good, set below
        };

        // Maps under GameStarter.maps: the OfficeUnlocker indices of each map's rooms (0 and 5 start unlocked;
        // RentManager.rentControllers is indexed by them).
        static readonly int[][] Offices = { new[] { 0, 1, 2, 3, 4 }, new[] { 5 } };

        // References Unity leaves empty in the editor (runtime state): the auto-fill must not invent them.
        static readonly string[] Empty =
        {
            "Employee.desk", "WorkDesk.employeeOnDesk", "GridItem.parentPlacer", "ItemPlaceManager.itemToPlace",
            "ItemPlaceManager.movingItem", "ItemPlaceManager.cam", "AwardItemUI.awardSelectionUI", "AttrSelector.defaultData",
        };

        // Components that sit on a mesh: every object carrying the first gets the others.
        static readonly (Type on, Type[] with)[] Companions =
        {
            (typeof(PhoneDeformer), new[] { typeof(MeshFilter), typeof(MeshRenderer) }),
            (typeof(RoundnessShaper), new[] { typeof(MeshFilter), typeof(MeshRenderer) }),
        };

        public static void Build()
        {
            emptyFields.UnionWith(Empty);
            // The rig stands on the point looked at (Q/E turn about it); the camera sits on a pitched mover, so
            // zoom (its local z) changes its height, which CameraManager keeps between the map's min and max.
            var rig = Obj("CameraRig", null, typeof(CameraManager)).GetComponent<CameraManager>();
            rig.transform.position = new Vector3(3.5f, 0f, 2.928f);
            var mover = Obj("mover", rig.transform).transform;
            mover.localRotation = Quaternion.Euler(60f, 0f, 0f);
            var cam = Obj("Main Camera", mover, typeof(Camera)).GetComponent<Camera>();
            cam.tag = "MainCamera";
            cam.transform.localPosition = new Vector3(0f, 0f, -13.856f); // at (3.5, 12, -4)
            (rig.officeCam, rig.officeCamMover, rig.canvasCamera, rig.rotatePivot) = (cam.gameObject, mover, cam, rig.transform);
            rig.designCam = Obj("Design Camera", rig.transform, typeof(Camera));
            (rig.designCam.tag, rig.designCam.transform.position) = ("MainCamera", new Vector3(0, 0, -10));
            rig.designCam.SetActive(false);
            Add<EventSystem>();

            var canvas = Obj("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasManager)).transform;
            foreach (var t in Managers) Obj(t.Name, null, t);
            Single<ConferenceManager>().gameCanvas = canvas.gameObject; // the canvas the awards ceremony hides
            Set(Single<SelectionManager>(), "cam", cam); // the office camera picks furniture (ItemPlaceManager takes Camera.main)
            foreach (var t in Panels) Obj(t.Name, canvas, t);
            foreach (var t in Hidden) Obj(t.Name, canvas, t).SetActive(false);
            Add<FinanceChart>(null, Single<FinanceUI>().transform); // the finance panel's charts
            Single<Toast>().gameObject.AddComponent<CanvasGroup>().alpha = 0;
            var messages = Single<MessageUI>().messageItemUIContainer = Obj("items", Single<MessageUI>().transform).transform;
            foreach (var slot in Many<MessageItemUI>(messages, 3)) slot.gameObject.SetActive(false);   // three message slots, shown in turn
            var dialog = Single<Dialog>();                              // its two buttons: confirm Hide(true), cancel Hide(false)
            var ok = Obj("confirm", dialog.transform, typeof(Button));
            dialog.btnTxt = Obj("text", ok.transform, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            dialog.cancelBtn = Obj("cancel", dialog.transform, typeof(Button));
            dialog.cancel = Obj("text", dialog.cancelBtn.transform, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            ok.GetComponent<Button>().onClick.AddListener(() => dialog.Hide());
            dialog.cancelBtn.GetComponent<Button>().onClick.AddListener(() => dialog.Hide(false));
            Single<DemoLimiter>().demoUI = Obj("DemoUI", canvas);          // the demo's end screen: hidden until the end date
            Single<DemoLimiter>().demoUI.SetActive(false);
            var saved = Single<SaveManager>().saveSuccess = Obj("SaveSuccess", canvas, typeof(CanvasGroup), typeof(TMPro.TextMeshProUGUI), typeof(Assets.SimpleLocalization.Scripts.LocalizedTMP));
            (saved.GetComponent<CanvasGroup>().alpha, saved.GetComponent<Assets.SimpleLocalization.Scripts.LocalizedTMP>().localizationKey) = (0, "saved");   // "saved", faded out

            // The top bar: speed toggles with their hover hints, and the panel buttons.
            var ui = Add<UIManager>(null, canvas);
            Toggle SpeedToggle(string name) => Obj(name, ui.transform, typeof(Toggle), typeof(HoverHintUI)).GetComponent<Toggle>();
            (ui.pauseToggle, ui.playToggle, ui.fastToggle) = (SpeedToggle("pause"), SpeedToggle("play"), SpeedToggle("fast"));
            var speeds = ui.gameObject.AddComponent<ToggleGroup>();    // one of the three is on: play at first
            foreach (var t in new[] { ui.pauseToggle, ui.playToggle, ui.fastToggle }) t.group = speeds;
            ui.playToggle.isOn = true;
            ui.pauseToggle.onValueChanged.AddListener(ui.TogglePause);  // the editor's persistent calls
            ui.playToggle.onValueChanged.AddListener(_ => ui.SetGameSpeed(0.75f));
            ui.fastToggle.onValueChanged.AddListener(_ => ui.SetGameSpeed(1.5f));
            var pauseSettings = Single<PauseMenu>().settingsMenu = Add<SettingsMenu>(null, Single<PauseMenu>().transform);
            pauseSettings.transform.localScale = Vector3.zero;         // closed until shown (Show scales it up)
            MenuScene.SettingsOptions(pauseSettings);
            ui.buttonItemPairs = TopBar.Select(p => new UIManager.ButtonItemPair
            {
                button = Obj(p.button, ui.transform, typeof(Button)).GetComponent<Button>(),
                itemToShow = Single(p.panel).gameObject, disableBefore = p.disableBefore,
            }).ToList();

            // The designer starts hidden, as in the editor: it wakes on its first open (the tutorial's designer step).
            var designer = Add<PhoneDataCreator>(null, canvas, false);

            // Its part selectors: GameManager.Start has each AttrDataGetter make one AttrSelector per parts list.
            var selector = Prefab<AttrSelector>("attrSelector");
            foreach (var parts in new[] { typeof(ScriptableObjects.HardwareAttrs), typeof(ScriptableObjects.ScreenAttr), typeof(ScriptableObjects.CameraAttrs) })
            {
                var getter = Add<AttrDataGetter>(parts.Name, designer.transform);
                Set(getter, "data", Asset(parts));
                Set(getter, "dropDownPrefab", selector.gameObject);
            }
            designer.scoreRatios = Many<Slider>(designer.transform, 3);
            foreach (var s in designer.scoreRatios) s.fillRect = Obj("fill", s.transform, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>();
            designer.scoreTexts = Many<TMPro.TextMeshProUGUI>(designer.transform, 3);
            Add<PhoneRadarChartUI>("radar", designer.transform).isDesignChart = true;
            designer.phoneTypeDropdown = Add<TMPro.TMP_Dropdown>("phoneType", designer.transform);
            designer.phoneTypeDropdown.AddOptions(Enum.GetNames(typeof(PhoneType)).ToList());
            // Label, Arrow, Template (its item: background, checkmark, label, lock icon); Update counts on three children.
            Obj("Label", designer.phoneTypeDropdown.transform, typeof(TMPro.TextMeshProUGUI)); Obj("Arrow", designer.phoneTypeDropdown.transform, typeof(Image));
            var typeItem = Obj("Item", Obj("Template", designer.phoneTypeDropdown.transform, typeof(RectTransform)).transform, typeof(Toggle)).transform;
            foreach (var part in new[] { "Item Background", "Item Checkmark", "Item Label", "Lock" }) Obj(part, typeItem, part == "Item Label" ? typeof(TMPro.TextMeshProUGUI) : typeof(Image));
            designer.phoneTypeDropdown.template = typeItem.parent.GetComponent<RectTransform>(); typeItem.parent.gameObject.SetActive(false);
            // Camera placement: a row per camera (fronts from 0, backs from backCamStartIndex), as the editor's Reset lists them.
            var camUI = designer.cameraParamsUI = Add<CameraParamsUI>(null, designer.transform);
            camUI.cameraParams = Obj("cameraParams", camUI.transform).transform;
            var camRows = Enumerable.Range(0, 4).Select(i => Obj("row", Obj("param" + i, camUI.cameraParams).transform).transform).ToArray();
            camUI.cameraParamUIItems = camRows.Select(r => Obj("slider", r, typeof(Slider2D)).GetComponent<Slider2D>()).ToArray();
            camUI.paramTexts = camRows.Select(r => Obj("text", r, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>()).ToArray();
            var lens = Prefab("camera", typeof(DragMover), typeof(CameraAttrController), typeof(Outline));
            Overlapping(lens, 0.2f); // 2 × CameraGenerator.camDefaultSize across, as SetCamPos keeps it from the edges
            foreach (var side in new[] { "frontCameras", "backCameras" })
            {
                var gen = Add<CameraGenerator>(side, camUI.transform);
                gen.cameraPrefab = gen.flatCameraPrefab = lens;
                if (side == "frontCameras") camUI.frontCameraGenerator = gen; else camUI.backCameraGenerator = gen;
            }

            // Part research: the part lists (the designer's assets); a part-type tab strip built from a tab button
            // prefab (label, icon as child 1); two list tabs, to research and in research.
            var partLists = new ScriptableObjects.MobileAttr[] { Asset<ScriptableObjects.HardwareAttrs>(), Asset<ScriptableObjects.ScreenAttr>(), Asset<ScriptableObjects.CameraAttrs>() };
            var research = Single<AddResearchAttrUI>();
            research.mobileAttrs = Single<AttrPublishManager>().mobileAttrs = partLists;
            research.tabButtonManager = Add<TabButtonManager>("typeTabs", research.transform);
            var tab = research.tabButtonManager.buttonPrefab = Prefab("tab", typeof(Button));
            Obj("label", tab.transform, typeof(TMPro.TextMeshProUGUI));
            Obj("icon", tab.transform, typeof(Image));
            research.showTypeTab = Add<TabButtonManager>("listTabs", research.transform);
            research.showTypeTab.buttons = Many<Button>(research.showTypeTab.transform, 2).ToList();
            research.showTypeTab.tabContents = new[] { Obj("attrs", research.transform), Obj("researching", research.transform) };
            (research.attrsContainer, research.researchingAttrsContainer) = (research.showTypeTab.tabContents[0].transform, research.showTypeTab.tabContents[1].transform);
            var researchRow = research.uiItemPrefab = Prefab<AttrResearchItemUI>("researchItem"); // its button is tinted through its Image
            researchRow.researchButton = Obj("button", researchRow.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            researchRow.researchButton.targetGraphic = researchRow.researchButton.GetComponent<Image>();

            // Reward cards (GameManager.rougeAward) and the salesman's shop cards (inside the shop panel).
            var award = Add<AwardSelectionUI>("RougeAward", canvas, active: false);
            award.isAward = true;
            Single<GameManager>().rougeAward = award;
            // After bankruptcy: the employee choice for the next game, beside (not under) the broke screen it follows.
            var choice = Single<BrokeUI>().employeeSelectionUI = Add<UI.EmployeeSelectionUI>(null, canvas, active: false);
            var rows = Enumerable.Range(0, 4).Select(i => Obj("emp" + i, choice.transform, typeof(EmployeeStatUI), typeof(UI.ToggleButton))).ToArray();
            (choice.employeeStatUis, choice.toggleButtons) = (rows.Select(r => r.GetComponent<EmployeeStatUI>()).ToArray(), rows.Select(r => r.GetComponent<UI.ToggleButton>()).ToArray());
            var shop = Add<AwardSelectionUI>("SalesmanCards", canvas, active: false); // the panel the shop button toggles (Hide switches it)
            var shopPair = ui.buttonItemPairs[5];
            shopPair.itemToShow = shop.gameObject;
            ui.buttonItemPairs[5] = shopPair;
            shop.multiSelection = true;
            Single<SalesmanManager>().awardSelectionUI = shop;
            foreach (var cards in new[] { award, shop }) // the card slots stand in the container (SetAwards reuses them)
                Many<AwardItemUI>(cards.container = Obj("container", cards.transform).transform, cards.awardCnt);

            // The phone goal: one random phone, shown by PhoneGoalManager and compared by PhoneSimilarityCalculator.
            Single<PhoneGoalManager>().goal = Add<RandomPhoneGenerator>("goalPhone", Single<PhoneGoalManager>().transform).gameObject;
            var similarity = Add<PhoneSimilarityCalculator>(null, Single<PhoneGoalManager>().goal.transform); // its stars and award button show with the goal
            var awardButton = Obj("awardButton", similarity.transform, typeof(Image), typeof(Button)); // coloured by its Image, claims by its call
            similarity.awardButton = awardButton.transform;
            awardButton.GetComponent<Button>().onClick.AddListener(Single<PhoneGoalManager>().GetAward);

            // The menu's GameTextureManager comes along (DontDestroyOnLoad); this one stands in without it.
            Single<GameStarter>().backup = Add<GameTextureManager>(null, null, active: false);

            // Maps, offices and their grids.
            var maps = new GameObject("Maps").transform;
            var placers = new List<ItemPlacer>();
            var rents = new RentController[Offices.SelectMany(x => x).Max() + 1];
            for (int m = 0; m < Offices.Length; m++)
            {
                var env = Add<EnvironmentManager>("map" + m, maps);
                env.min = Obj("min", env.transform).transform;
                env.min.position = new Vector3(-2, 5, -8);
                env.max = Obj("max", env.transform).transform;
                env.max.position = new Vector3(45, 20, 10);
                foreach (var i in Offices[m])
                {
                    var office = Obj("office" + i, env.transform, typeof(OfficeUnlocker), typeof(RentController));
                    office.transform.position = new Vector3(9 * (i % 5), 0, 0);
                    var unlocker = office.GetComponent<OfficeUnlocker>();
                    unlocker.index = i;
                    unlocker.buyButton = Obj("buyButton", Obj("buyPanel", office.transform).transform, typeof(Button)).GetComponent<Button>();
                    var placer = Obj("grid", office.transform, typeof(ItemPlacer), typeof(BoxCollider)).GetComponent<ItemPlacer>();
                    placer.gameObject.layer = PlacerLayer;
                    placer.boxCollider = placer.GetComponent<BoxCollider>();
                    Obj("floor", placer.transform, typeof(FloorTextureChanger)); // floor.parent.parent: the office
                    unlocker.itemPlacers = new[] { placer };
                    placers.Add(placer);
                    rents[i] = office.GetComponent<RentController>();
                    rents[i].officeUnlocker = unlocker;
                }
            }
            Single<GameStarter>().maps = maps;
            Single<ItemPlaceManager>().itemPlacers = placers.ToArray();
            Single<RentManager>().rentControllers = rents;

            // Furniture prefabs.
            Single<OfficeFurnitureManager>().allFurniturePrefabs = Furniture.Select(f =>
            {
                var item = Prefab<GridItem>(f.name, typeof(SelectableObject), typeof(Outline), typeof(MeshRenderer), f.effect);
                (item.width, item.height, item.rarity, item.furName) = (f.w, f.h, f.rarity, f.name);
                item.selectableObject = item.GetComponent<SelectableObject>();
                item.gameObject.layer = FurnitureLayer; // the box the hover/click ray meets, over the item's cells
                var box = item.gameObject.AddComponent<BoxCollider>();
                (box.center, box.size) = (new Vector3(f.w / 2f - 0.5f, 0.5f, f.h / 2f - 0.5f), new Vector3(f.w, 1, f.h));
                item.selectableObject.outline = item.outline = item.GetComponent<Outline>();
                if (item.GetComponent<WorkDesk>() is WorkDesk desk)
                {
                    (desk.gridItem, desk.chair) = (item, Obj("chair", item.transform).transform);
                    if (f.name == "goodDesk") desk.level = WorkDesk.DeskLevel.Good;
                    var monitor = Obj("monitor", item.transform, typeof(MeshRenderer), typeof(MonitorScreenController)).GetComponent<MonitorScreenController>();
                    (monitor.desk, monitor.meshRenderer, monitor.progressBar) = (desk, monitor.GetComponent<MeshRenderer>(), Obj("progressBar", monitor.transform).transform);
                    monitor.meshRenderer.sharedMaterials = new[] { (Material)Placeholder(typeof(Material)) };
                }
                return item;
            }).ToArray();

            // The employee prefab: child 0 holds one skin per skinIndex.
            var emp = Prefab<Employee>("employee", typeof(Animator), typeof(EmployeeAnimator), typeof(EmployeeChemistryManager), typeof(EmployeeWorkUI));
            emp.GetComponent<EmployeeWorkUI>().employee = emp;
            Skins(Obj("model", emp.transform).transform);
            emp.animator = emp.GetComponent<Animator>();
            emp.employeeAnimator = emp.GetComponent<EmployeeAnimator>();
            (emp.employeeAnimator.employee, emp.employeeAnimator.animator) = (emp, emp.animator);
            emp.employeeChemistryManager = emp.GetComponent<EmployeeChemistryManager>();
            emp.employeeChemistryManager.employee = emp;
            Add<EmployeeChatManager>("chat", emp.transform).employee = emp; // the speech bubble over the head scales itself
            Single<EmployeeManager>().employeePrefab = emp;

            // ObjectPooler pools: 0 boost lines, 1 contribution bubbles, 2 floor texture counters.
            Single<ObjectPooler>().objectsToPool = new[]
            {
                Prefab("line", typeof(LineRenderer)), Prefab<ContributeBubbleUI>().gameObject, Prefab<FloorTextureChangeUI>().gameObject,
            };

            // The staff lists' rows: the hired list (the top bar's staff button) and, opened by buttons in it, the
            // backup list (its rows hire) and the list of all employees; and the employee panel opened from a desk.
            var hired = Single<EmployeeListUI>();
            hired.employeeStatUis = Many<EmployeeStatUI>(hired.transform, 4);
            foreach (var type in new[] { EmployeeListUI.ShowType.Backup, EmployeeListUI.ShowType.All })
            {
                var list = Add<EmployeeListUI>(type + "List", canvas, active: false);
                list.showType = type;
                list.employeeStatUis = Many<EmployeeStatUI>(list.transform, 4, type == EmployeeListUI.ShowType.Backup ? new[] { typeof(BackupEmpStatUI) } : new Type[0]);
                foreach (var row in list.employeeStatUis)
                    if (row.GetComponent<BackupEmpStatUI>() is BackupEmpStatUI hire) hire.statUI = row;
                ui.buttonItemPairs.Add(new UIManager.ButtonItemPair
                {
                    button = Obj(type + "Btn", hired.transform, typeof(Button)).GetComponent<Button>(), itemToShow = list.gameObject, disableBefore = true,
                });
            }
            Single<EmployeeManager>().statUIPrefab = Prefab<EmployeeStatUI>("statUI").gameObject;
            // The warehouse's page of stored items: the rows are the container's children.
            var wh = Single<WarehouseUI>();
            wh.itemUis = Many<WarehouseItemUI>(wh.container = Obj("container", wh.transform).transform, 4);
            // The selected furniture's buttons (0, move, hides while placing); three are also named fields.
            var sel = Single<GridItemSelectionUI>();
            GameObject SelButton(string name) => Obj(name, sel.transform, typeof(Button));
            (sel.warehouseButton, sel.showStatButton, sel.swapEmpButton) = (SelButton("warehouse"), SelButton("showStat"), SelButton("swapEmp"));
            sel.buttons = new[] { SelButton("move"), SelButton("delete"), sel.warehouseButton, sel.showStatButton, sel.swapEmpButton }
                .Select(b => b.transform).ToArray();

            // The review screen: three rating items (hardware, software, looks) and the written review.
            var rating = Single<RatingManager>();
            rating.rateUI = Obj("rateUI", canvas);
            rating.ratingItemUis = Many<RatingItemUI>(rating.rateUI.transform, 3);
            for (int i = 0; i < 3; i++) rating.ratingItemUis[i].rateScoreIndex = i;
            rating.rateUI.SetActive(false);
            // The gallery: two phones a page.
            Single<PhoneGalleryUI>().phoneGalleryItemUis = Many<PhoneGalleryItemUI>(Single<PhoneGalleryUI>().transform, 2);
            // The phone list's row: its development part shows three score bars.
            var phoneRow = Single<PhoneListUI>().uiItemPrefab = Prefab<PhoneUIItem>("phoneRow");
            phoneRow.taskUIItem = Add<TaskUIItem>("task", phoneRow.transform);
            phoneRow.taskUIItem.ratioImages = Many<Image>(phoneRow.taskUIItem.transform, 3);

            Fill();
            // Every phone model (list rows, gallery, advert, review) bends one body mesh: its deformer 0.
            foreach (var g in Resources.FindObjectsOfTypeAll<PhoneMeshGenerator>())
                if (g.phoneDeformers.Length == 0) g.phoneDeformers = Many<PhoneDeformer>(g.transform, 1);
            // Attachments (a fold-out toggle and a shaper row each; one shaped mesh), the logo's size and place.
            for (int i = 0; i < 2; i++)
            {
                var fold = Add<UI.ClickToggle>("attachment" + i, designer.transform);
                var shape = Add<UI.RoundnessUI>("attachmentShape" + i, designer.transform);
                fold.attachmentIndex = i; fold.expandItems = new[] { shape.gameObject };
                shape.attachmentIndex = i; shape.roundnessShapers = new[] { Obj("shaper", shape.transform, typeof(MeshFilter), typeof(RoundnessShaper)).GetComponent<RoundnessShaper>() };
            }
            var logoUI = Add<UI.LogoAdjustUI>("logoAdjust", designer.transform);
            // Colours: a previewer per coloured part (the body's first material, the back, both sides, the front, as
            // RandomPhoneGenerator and PhoneSimilarityCalculator index them) opens the material customizer on it.
            Add<MaterialCustomizer>(null, designer.transform);
            var changers = Single<PhoneParamController>().materialChangers;
            foreach (var (name, parts) in new[] { ("bodyMaterial", new[] { 0 }), ("backMaterial", new[] { 1 }), ("sideMaterial", new[] { 2, 3 }), ("frontMaterial", new[] { 8 }) })
                Add<MaterialPreviewer>(name, designer.transform).materialChangers = parts.Select(i => changers[i]).ToArray();
            Fill();
            Overlapping(logoUI.logo.gameObject, 1f); // the logo's size across at scale 1, as LogoAdjustUI keeps it from the edges
            var corners = logoUI.phoneCornerLocator = camUI.phoneCornerLocator; // the lenses and the logo on one back: the blank body's (1 × 2)
            (corners.face, corners.topLeft.localPosition, corners.bottomRight.localPosition) = (Single<PhoneParamController>().front, new Vector3(-0.5f, 1f, 0), new Vector3(0.5f, -1f, 0));
            var customizer = Single<MaterialCustomizer>(); // the colour picker's persistent call; the texture dialog's grid of 4 texture buttons
            customizer.colorPicker.onValueChanged.AddListener(customizer.ChangeColor);
            customizer.smoothness.onValueChanged.AddListener(customizer.ChangeSmoothness);
            customizer.metallic.onValueChanged.AddListener(customizer.ChangeMetallic);
            foreach (var a in Object.FindObjectsByType<UI.AttrSlider>(FindObjectsInactive.Include, FindObjectsSortMode.None)) // the sliders' persistent call
                a.slider.onValueChanged.AddListener(_ => a.OnSlided());
            foreach (var b in Many<Button>(Single<UI.ChooseTextureDialog>().grid, 4)) { Obj("preview", b.transform, typeof(RawImage)); Obj("name", b.transform, typeof(TMPro.TextMeshProUGUI)); }
            Single<AdvertiseUI>().radarChartUI.phoneMeshGenerator = Single<AdvertiseUI>().phoneMeshGenerator; // the chart reads the advertised phone
            Single<EmployeeInspirationManager>().inspireUI.SetActive(false); // a dialog, shown by ShowInspireDialog (while open, Escape is ignored)
            // A rival's product row (CompanyProductUI): name, date and price texts as children 0-2.
            var productRow = Prefab("productRow");
            foreach (var n in new[] { "name", "date", "price" }) Obj(n, productRow.transform, typeof(TMPro.TextMeshProUGUI));
            Single<CompanyProductUI>().itemPrefab = productRow;
            // The ranking row's sell button tints its Image (an editor-made button's target graphic).
            var sell = Single<CompanyRankUI>().itemPrefab.sell;
            sell.image = sell.gameObject.AddComponent<Image>();
            foreach (var g in Resources.FindObjectsOfTypeAll<EmployeeMeshGenerator>()) Skins(g.character);
            var conf = Single<ConferenceManager>(); // hidden until StartConference; its result dialog until the result, whose button ends it
            UnityEngine.Events.UnityAction endConference = () => { conf.resultDialog.SetActive(false); conf.gameObject.SetActive(false); };
            Obj("close", conf.resultDialog.transform, typeof(Button)).GetComponent<Button>().onClick.AddListener(endConference);
            endConference();
            var room = Single<RectangleSplitter>().roomPrefab; // a room's floor and buy panel show once it is previewed
            room.buyUI.SetActive(false);
            room.button3D.transform.SetParent(room.buyUI.transform, false); // the buy button: in the panel, hit by the selection ray
            room.button3D.gameObject.layer = FurnitureLayer;
            room.button3D.gameObject.AddComponent<BoxCollider>();
            room.button3D.selectableObject = room.button3D.GetComponent<SelectableObject>(); // its own, as Button3D.Reset sets it
            room.floorGenerator.gameObject.SetActive(false);
            foreach (var l in Resources.FindObjectsOfTypeAll<EmployeeListUI>()) // the order and filter dropdowns' persistent calls
            {
                l.orderDropdown.onValueChanged.AddListener(l.ChangeOrder);
                l.filterDropdown.onValueChanged.AddListener(l.ChangeFilter);
            }
            foreach (var c in Resources.FindObjectsOfTypeAll<ConfirmableButton>()) // a button's own image is its target graphic
                c.button.image = c.button.GetComponent<Image>() ? c.button.GetComponent<Image>() : c.button.gameObject.AddComponent<Image>();
            // The awards ceremony's volume profile holds the colour adjustment it dims.
            foreach (var v in Resources.FindObjectsOfTypeAll<UnityEngine.Rendering.Volume>())
                (v.sharedProfile = ScriptableObject.CreateInstance<UnityEngine.Rendering.VolumeProfile>())
                    .Add<UnityEngine.Rendering.Universal.ColorAdjustments>();
            foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
                foreach (var (on, with) in Companions)
                    if (go.GetComponent(on))
                    {
                        foreach (var t in with)
                            if (!go.GetComponent(t)) go.AddComponent(t);
                        if (!go.GetComponent<MeshFilter>().sharedMesh) go.GetComponent<MeshFilter>().sharedMesh = (Mesh)Placeholder(typeof(Mesh)); // a blank body
                    }
        }

        /// <summary>A part that tells when it overlaps another: a trigger box that size across and its hidden warning.</summary>
        static void Overlapping(GameObject part, float size)
        {
            var box = Add<BoxCollider>(part);
            (box.isTrigger, box.size) = (true, Vector3.one * size);
            var checker = Add<OverlapChecker>(part);
            checker.overlapUI = Obj("overlapUI", part.transform);
            checker.overlapUI.SetActive(false);
        }

        /// <summary>One inactive skinned mesh per EmployeeData.skinIndex (the employee prefab, EmployeeMeshGenerator).</summary>
        static void Skins(Transform parent)
        {
            for (int i = 0; i < 2; i++) Obj("skin" + i, parent, typeof(SkinnedMeshRenderer)).SetActive(false);
        }

        static T Single<T>() where T : Component => (T)Single(typeof(T));

        static Component Single(Type t) =>
            (Component)Object.FindObjectsByType(t, FindObjectsInactive.Include, FindObjectsSortMode.None)[0];
    }
}
