/*
 * Plays a new game from the menu by feeding script lines to Example.Program.Run and checks the
 * phone's path from the designer through development, review, sale, advertising and the gallery.
 * Play advances one engine frame after each line, so each line sees the effects of the one before
 * it. Specify opens and fills the designer, and later steps read its phoneData through Designer.
 * OnSale skips development: it copies the designer's phone with fixed scores and hands it straight
 * to SellCountCalculator. Singletons such as GameManager, TaskManager and SellCountCalculator are
 * shared state, so each test begins with NewGame or Engine.Fresh.
 */
using System;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using TMPro;
using UI;
using UnityEngine;
using Xunit;
using static Tests.OfficeTests;

namespace Tests
{
    /// <summary>Designing, developing, reviewing, selling a phone, in a new game started from the menu.</summary>
    public class PhoneTests
    {
        /// <summary>
        /// The search includes inactive objects because the designer is hidden while closed, and
        /// tests read it both open and closed. It takes the first one found.
        /// </summary>
        static PhoneDataCreator Designer =>
            UnityEngine.Object.FindObjectsByType<PhoneDataCreator>(FindObjectsInactive.Include, FindObjectsSortMode.None)[0];
        static GameManager Game => GameManager.singleton;
        /// <summary>
        /// Passing true includes inactive children, so the toast's message can be read even when
        /// the object holding the text is not active.
        /// </summary>
        static string ToastText => Toast.instance.GetComponentInChildren<TextMeshProUGUI>(true).text;
        /// <summary>
        /// ForceComplete comes first so the assertions compare against the whole message, not just
        /// the part shown after the last frame.
        /// </summary>
        static string DialogText { get { Dialog.singleton.msgTxt.ForceComplete(); return Dialog.singleton.msgTxt.text; } } // read to its end

        /// <summary>
        /// Each line is followed by one frame, so effects that land in Update or on activation are
        /// in place before the next line runs.
        /// </summary>
        static void Play(params string[] lines)
        {
            foreach (var line in lines)
            {
                Example.Program.Run(line);
                UnityHost.Frame();
            }
        }

        /// <summary>Opens the designer and names, types, slogans and prices the phone as the player does.</summary>
        static PhoneDataCreator Specify(int type, int slogan, int? price = null)
        {
            // The create button comes first. The dropdown and input lines act on the designer that
            // this call opens.
            Play("call PhoneDataCreator.OnCreateButtonClicked");
            // The type and slogan are dropdown indexes. Several tests later look for the name
            // "Senior One" in tasks, dialogs and the review.
            Play($"pick PhoneDataCreator.phoneTypeDropdown {type}", $"pick PhoneDataCreator.sloganDropdown {slogan}",
                "type PhoneDataCreator.nameInput Senior One");
            // With a price, OnPriceInputChanged is called after typing so the designer takes the
            // new price. With null, the designer's suggested price stays, which the
            // suggested-price test depends on.
            if (price != null) Play($"type PhoneDataCreator.priceInput {price}", "call PhoneDataCreator.OnPriceInputChanged");
            return Designer;
        }

        static void NextDay()
        {
            // The test fails unless the calendar date moves past today within the limit of 5
            // passed to RunUntil.
            var day = Game.currentTime.Date;
            Assert.True(UnityHost.RunUntil(() => Game.currentTime.Date > day, 5));
        }

        /// <summary>A phone on sale, as the review's close leaves it.</summary>
        internal static SellingProduct OnSale(int price)
        {
            // Fixed scores of 60, 40 and 50 make the sale's outcome independent of how the staff
            // would have developed the phone.
            var phone = new PhoneData(Specify(0, 1).phoneData) { phoneName = "Senior One", price = price, hardwareScore = 60, softwareScore = 40, appearanceScore = 50 };
            // Closes the designer that Specify left open before the phone goes on sale.
            Play("call UIManager.ClearShowing true");
            // The 1f is the discount factor, as the discount test shows by passing 0.8f and
            // reading it back as product.discount.
            return SellCountCalculator.singleton.AddSellingProduct(phone, 0, 1f, 0);
        }

        [Fact]
        public void DesignerOpensWithTheResearchedPartsUnlessAPartIsInDevelopment()
        {
            NewGame();
            // A part still in development (an AttrDevelopData task) blocks the designer and shows
            // the noDevelopWhileHardware toast.
            TaskManager.singleton.onGoingTasks.Add(new TaskData(new AttrDevelopData(), 90));
            Play("call PhoneDataCreator.OnCreateButtonClicked");
            Assert.False(Designer.gameObject.activeSelf);
            Assert.Equal(LocalizationManager.Localize("noDevelopWhileHardware"), ToastText);

            TaskManager.singleton.onGoingTasks.Clear();
            // Three phone tasks in progress are the limit, so a fourth design is refused with the
            // maxThreePhones toast.
            for (int i = 0; i < 3; i++) TaskManager.singleton.onGoingTasks.Add(new TaskData(new PhoneData(), 5));
            Play("call PhoneDataCreator.OnCreateButtonClicked");
            Assert.False(Designer.gameObject.activeSelf);
            Assert.Equal(LocalizationManager.Localize("maxThreePhones"), ToastText);

            TaskManager.singleton.onGoingTasks.Clear();
            Play("call PhoneDataCreator.OnCreateButtonClicked");
            var d = Designer;
            Assert.True(d.gameObject.activeSelf);
            var selectors = d.GetComponentsInChildren<AttrSelector>(true);
            // There is one selector for each AttrType value.
            Assert.Equal(Enum.GetValues(typeof(AttrType)).Length, selectors.Length);
            var defaults = AttrResearchManager.singleton.defaultAttrs;
            // Each selector starts on the default part for its type, indexed by the type's int
            // value in defaultAttrs.
            foreach (var s in selectors) Assert.Equal(defaults[(int)s.GetSelectedAttr().type], s.GetSelectedAttr().val);
            // The cost label shows discountedCost with no decimals.
            Assert.Equal(d.phoneData.discountedCost.ToString("0"), d.costText.text);
            Assert.True(d.phoneData.cost > 0 && d.phoneData.quality > 0);
        }

        [Fact]
        public void ThePartsSumIntoCostQualityWeightAndTheSocStaysWhenASelectorIsEmpty()
        {
            NewGame();
            var d = Specify(0, 1, 150);
            var p = d.phoneData;
            var weights = PhoneDataManager.singleton.attrImportanceDic;
            // Each part's decayedPrice is rounded on its own before summing, so the cost can
            // differ from rounding the total.
            Assert.Equal(p.allAttrs.Sum(a => Mathf.RoundToInt(a.decayedPrice)), p.cost);
            // Quality weights each part by the importance of its type, compared to three decimal
            // places.
            Assert.Equal(p.allAttrs.Sum(a => a.decayedQuality * weights[a.type].weight), p.quality, 3);
            Assert.Equal(p.allAttrs.Sum(a => a.weight), p.weight);
            Assert.Equal(p.allAttrs.Sum(a => a.batteryTime), p.batteryTime, 3);
            // The profit label is the price of 150 minus discountedCost.
            Assert.Equal(string.Format(LocalizationManager.Localize("profit"), 150 - p.discountedCost), d.profitText.text);
            // The expected score is the curve at qualityRatio times 1.2, rounded. For a curve
            // value of 50 that gives 60, which is read after the " / " in the first score label.
            Assert.Equal(Mathf.RoundToInt(SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(p.qualityRatio) * 1.2f) + "",
                d.scoreTexts[0].text.Split(" / ")[1]); // the Senior phone's hardware weight

            Assert.False(p.IsRequirementMatched(16)); // a vibrator of quality 40 (0-100) is not a good one (0.8)
            var soc = p.attrDic[AttrType.SocModule];
            var read = new PhoneData { allAttrs = p.allAttrs, batteryTime = p.batteryTime }; // as a save reads it back: no part looked up yet
            // Battery quality must come out the same from the copy holding only parts and battery
            // time as from the fully built phone.
            Assert.Equal(p.GetBatteryQuality(), read.GetBatteryQuality(), 3);
            var ram = Array.FindIndex(p.allAttrs, a => a.type == AttrType.Ram);
            p.SetAttrAndUpdateInfo(ram, AttrItem.empty); // a selector with nothing in stock
            // Emptying the RAM slot must leave the SoC entry in attrDic unchanged.
            Assert.Equal(soc.val, p.attrDic[AttrType.SocModule].val);
        }

        [Fact]
        public void APhoneTypeLockedUntilALaterYearCannotBeChosenInTheList()
        {
            NewGame();
            Game.currentTime = new DateTime(2013, 2, 3); // FlagshipPhone unlocks in 2014, BusinessPhone in 2011
            Play("call PhoneDataCreator.OnCreateButtonClicked", "call PhoneDataCreator.phoneTypeDropdown.Show");
            var items = Designer.phoneTypeDropdown.GetComponentsInChildren<UnityEngine.UI.Toggle>();
            // Item 7, the flagship, cannot be clicked, and its fourth child is shown.
            Assert.Equal((false, true), (items[7].interactable, items[7].transform.GetChild(3).gameObject.activeSelf));
            items[7].OnSubmit(null); // a click on the locked flagship does nothing
            // The type stays on the one the designer opened with.
            Assert.Equal(PhoneType.ElderlyPhone, Designer.phoneData.phoneType);
            // Item 6, the business phone, unlocked in 2011, before the 2013 date set above.
            items[6].OnSubmit(null);
            Assert.Equal(PhoneType.BusinessPhone, Designer.phoneData.phoneType);
        }

        [Fact]
        public void TheShapeSlidersBendTheBodyAndTheDevelopedPhoneKeepsTheShape()
        {
            NewGame();
            Specify(0, 1, 199);
            var pc = PhoneParamController.singleton;
            // The largest vertex x of the body mesh measures its right edge.
            static float Right(PhoneDeformer d) => d.GetComponent<MeshFilter>().mesh.vertices.Max(v => v.x);
            var right = Right(pc.front);
            Play("pick PhoneParamController.widthSlider.slider 0.9", "pick PhoneParamController.sideRoundnessSlider.slider 0.7");
            Assert.True(Right(pc.front) < right, "the body's mesh narrows");
            Assert.Equal(0.7f, pc.side.sideRoundness, 3);
            // The phone is developed after the sliders moved, so the task must carry the new
            // shape.
            Play("call PhoneDataCreator.CreateTask");
            var shape = TaskManager.singleton.onGoingTasks.Single().phoneData.phoneAppearanceParam;
            Assert.Equal((0.9f, 0.7f), (shape.width, shape.sideRoundness));
            // The task holds its own copy of the shape, so later edits in the designer cannot
            // reach the developed phone.
            Assert.NotSame(pc.phoneParam, shape);
            Assert.Equal(Right(pc.front), Right(PhoneListUI.singleton.phoneUIItems.Single().phoneMeshGenerator.phoneDeformers[0]), 3); // its row shows the shape
        }

        [Fact]
        public void AttachmentsLogoAndMaterialsEndInThePhoneParamTheDevelopedPhoneKeeps()
        {
            NewGame();
            Specify(0, 1, 199);
            Play("call ClickToggle.1.Toggle", "call RoundnessUI.0.SetWidth 0.3", "call RoundnessUI.0.SetRoundness 0.5", // the second attachment's row
                "pick LogoAdjustUI.sizeSlider.slider 0.8",
                "call MaterialPreviewer.Show", "call MaterialCustomizer.ChangeMetallic 0.6", "call MaterialCustomizer.OnChangeTextureClicked");
            ChooseTextureDialog.singleton.grid.GetChild(2).GetComponent<UnityEngine.UI.Button>().onClick.Invoke(); // the third texture
            MaterialCustomizer.instance.colorPicker.AssignColor(Color.blue);
            Play("call PhoneDataCreator.CreateTask");
            var look = TaskManager.singleton.onGoingTasks.Single().phoneData.phoneAppearanceParam;
            var a = look.phoneAttachmentParams[1];
            Assert.Equal((true, 0.3f, 0.5f, 0.8f), (a.isActive, a.size.x, a.roundness, look.logoSize));
            var c = look.phoneColorParams[0];
            // A texture id of 2 matches the grid child clicked at index 2.
            Assert.Equal((0.6f, 2, Color.blue), (c.metallic, c.textureId, c.color));
            // Picking a texture closes the texture dialog.
            Assert.False(ChooseTextureDialog.singleton.gameObject.activeSelf);
        }

        [Fact]
        public void ResetInTheMaterialCustomizerPutsBackTheTilingOffsetAndTexture()
        {
            NewGame();
            Specify(0, 1, 199);
            var changer = PhoneParamController.singleton.materialChangers[0];
            // The first pass picks texture 1 and records it as the baseline that the reset is
            // checked against.
            Play("call MaterialPreviewer.Show", "call MaterialCustomizer.OnChangeTextureClicked", "call ChooseTextureDialog.grid.1");
            var (tiling, texture) = (changer.GetTilingAndOffset(), changer.GetTexture());
            // The second pass changes the scale and offset and the texture to 2, then resets.
            Play("call MaterialPreviewer.Show", "type MaterialCustomizer.scaleX 2", "type MaterialCustomizer.offsetY 0.5",
                "call MaterialCustomizer.OnChangeTextureClicked", "call ChooseTextureDialog.grid.2", "call MaterialCustomizer.ResetParams");
            // The reset restores the tiling, the offset and the very same texture object, and the
            // stored param goes back to texture id 1.
            Assert.Equal(tiling, changer.GetTilingAndOffset());
            Assert.Same(texture, changer.GetTexture());
            Assert.Equal((tiling, 1), (PhoneParamController.singleton.phoneParam.phoneColorParams[0].tilingAndOffset,
                PhoneParamController.singleton.phoneParam.phoneColorParams[0].textureId));
        }

        [Fact]
        public void AnAttachmentShaperResetThenResizedLeavesItsOriginalMeshUnbent()
        {
            NewGame();
            Specify(0, 1, 199);
            Play("call ClickToggle.0.Toggle");
            var shaper = UnityEngine.Object.FindObjectOfType<RoundnessUI>().roundnessShapers[0];
            var original = shaper.originalMesh.vertices;
            // The shaper is reset before the width changes, so the resize runs from a freshly
            // reset state.
            shaper.Reset();
            Play("call RoundnessUI.0.SetWidth 0.3");
            // Resizing must not write into originalMesh. Each later reshape starts from these
            // vertices.
            Assert.Equal(original, shaper.originalMesh.vertices);
        }

        [Fact]
        public void AnAttachmentRowWithoutItsPositionPadStillShapes()
        {
            NewGame();
            foreach (var row in UnityEngine.Object.FindObjectsByType<RoundnessUI>(FindObjectsInactive.Include, FindObjectsSortMode.None))
                row.contPosSlier = null; // laid out without the optional 2D pad, before the designer first wakes
            var errors = new System.Collections.Generic.List<string>();
            // Only exceptions are collected. Other log types are ignored.
            Action<LogType, string> onLog = (t, s) => { if (t == LogType.Exception) errors.Add(s); };
            Debug.onLog += onLog;
            // The finally removes the handler even if a step throws, so later tests don't log into
            // this list.
            try { Specify(0, 1, 199); Play("call ClickToggle.1.Toggle", "call RoundnessUI.0.SetWidth 0.3"); }
            finally { Debug.onLog -= onLog; }
            Assert.Empty(errors);
            // The width still reaches the phone param without the pad.
            Assert.Equal(0.3f, PhoneParamController.singleton.phoneParam.phoneAttachmentParams[1].size.x);
        }

        [Fact]
        public void ARemovedPartNoLongerOverlapsTheOthers()
        {
            Engine.Fresh();
            // Both kinds of object get a trigger BoxCollider. Only Checked adds an OverlapChecker,
            // whose overlapUI it sets.
            static GameObject Box(string name) { var go = new GameObject(name); go.AddComponent<BoxCollider>().isTrigger = true; return go; }
            static OverlapChecker Checked(string name) { var c = Box(name).AddComponent<OverlapChecker>(); c.overlapUI = new GameObject("overlapUI"); return c; }
            var lens = Checked("lens");
            var body = Box("body"); // a trigger without a checker
            var logo = Checked("logo");
            // One frame lets the trigger contacts register.
            UnityHost.Frame();
            // The lens sees the body and the logo in the order they were created. Assert.Equal
            // compares the sequences in that order.
            Assert.Equal(new[] { body, logo.gameObject }, lens.overlappingObjects);
            UnityEngine.Object.Destroy(lens.gameObject);
            UnityHost.Frame();
            // Once the lens is destroyed and a frame passes, the logo lists only the body.
            Assert.Equal(new[] { body }, logo.overlappingObjects);
        }

        [Fact]
        public void CreateTaskRefusesLowQualityAsksAboutSloganAndLossThenPaysAndStarts()
        {
            NewGame();
            var money = Game.currentMoney;
            // A flagship with the starting parts fails the quality check.
            Specify((int)PhoneType.FlagshipPhone, 1);
            Play("call PhoneDataCreator.CreateTask");
            // Only the text before the first '{' is compared, because the message has a
            // placeholder.
            Assert.StartsWith(LocalizationManager.Localize("chooseBetter").Split('{')[0], ToastText);

            // Type 0 with slogan 0 triggers the noSlogan question, which is then closed with
            // false.
            Play("pick PhoneDataCreator.phoneTypeDropdown 0", "pick PhoneDataCreator.sloganDropdown 0", "call PhoneDataCreator.CreateTask");
            Assert.Equal(LocalizationManager.Localize("noSlogan"), DialogText);
            Play("call Dialog.Hide false");

            Play("pick PhoneDataCreator.sloganDropdown 1", "type PhoneDataCreator.priceInput 10", "call PhoneDataCreator.CreateTask");
            var d = Designer;
            // The loss shown is discountedCost minus the typed price of 10. While the question is
            // open, no task starts and no money is taken.
            Assert.Equal(string.Format(LocalizationManager.Localize("willSellAtLoss"), d.phoneData.discountedCost - 10), DialogText);
            Assert.Empty(TaskManager.singleton.onGoingTasks);
            Assert.Equal(money, Game.currentMoney);

            // Closing without false goes ahead. The R&D cost is the researchPriceByCost curve at
            // the phone's cost, cut to an int, paid and logged under "RDCost".
            Play("call Dialog.Hide");
            var rd = (int)d.researchPriceByCost.Evaluate(d.phoneData.cost);
            Assert.True(rd > 0);
            Assert.Equal(money - rd, Game.currentMoney);
            Assert.Equal(-rd, StatisticsManager.singleton.ledger.Single(l => l.reason == "RDCost").amount);
            Assert.Equal("Senior One", TaskManager.singleton.onGoingTasks.Single().phoneData.phoneName);
            Assert.Single(PhoneListUI.singleton.phoneUIItems);
            Assert.False(d.gameObject.activeSelf);
        }

        [Fact]
        public void TheFactoryDialogPricesTheTypedCountAndAClearedFieldAsNone()
        {
            NewGame();
            var dialog = SelectFactoryDialog.singleton;
            // One factory priced at 10 for a phone costing 90. Five units give 500, that is (90 +
            // 10) × 5.
            dialog.factoryAttrs.factoryData = new System.Collections.Generic.List<ScriptableObjects.FactoryData> { new ScriptableObjects.FactoryData { name = "Plant", price = 10 } };
            dialog.Show(new PhoneData { cost = 90 });
            dialog.productionCntInput.text = "5";
            // Typing the count updates the button label with no further call.
            Assert.Equal(Util.Loc("startProduction", 500f), dialog.buttonText.text);
            dialog.productionCntInput.text = ""; // the player clears the field
            Assert.Equal(Util.Loc("startProduction", 0f), dialog.buttonText.text);
        }

        [Fact]
        public void DevelopmentEndsInTheReviewWhoseCloseSellsThePhoneAndRevealsItsTypeNeeds()
        {
            NewGame();
            CheatController.singleton.unlockResearch = true; // every part researched: the keypad can be chosen
            Specify(0, 1, 199);
            var keyboard = Designer.GetComponentsInChildren<AttrSelector>(true).First(s => s.GetSelectedAttr().type == AttrType.Keyboard);
            // Puts the ".key9" keypad in the keyboard slot. Requirement 1 of type 0 is still
            // unknown at this point.
            keyboard.SetOption(keyboard.GetSelectedAttr() with { val = ".key9" });
            Assert.Contains(1, PhoneDataManager.singleton.unknownRequirements[0]);
            Play("call PhoneDataCreator.CreateTask");
            var phone = TaskManager.singleton.onGoingTasks.Single().phoneData;
            // Development runs until the completion dialog appears, within a limit of 30.
            Assert.True(UnityHost.RunUntil(() => Dialog.singleton.isShowing, 30));
            Assert.Equal(string.Format(LocalizationManager.Localize("RDCompleteLetsReview"), "Senior One"), DialogText);
            Assert.True(phone.hardwareScore + phone.softwareScore + phone.appearanceScore > 0, "the staff worked on it");

            Play("call Dialog.Hide false"); // launch directly
            Assert.Empty(TaskManager.singleton.onGoingTasks);
            Assert.True(RatingManager.singleton.rateUI.activeSelf);
            // The review text is written out over time, so the test waits for it to start.
            Assert.True(UnityHost.RunUntil(() => RatingManager.singleton.reviewText.text.Length > 0, 10));
            Play("call RatingManager.Close"); // the first click finishes the review's text
            Assert.Contains("Senior One", RatingManager.singleton.reviewText.text);
            Assert.True(phone.rateScoreSum > 0);
            // The second close hides the review and puts the phone on sale.
            Play("call RatingManager.Close");
            Assert.False(RatingManager.singleton.rateUI.activeSelf);
            Assert.Same(phone, SellCountCalculator.singleton.sellingProducts.Single().phoneData);
            // Closing the review revealed requirement 1, which now shows as the keypad9 entry.
            Assert.DoesNotContain(1, PhoneDataManager.singleton.unknownRequirements[0]);
            Assert.Contains(LocalizationManager.Localize("keypad9"), PhoneDataManager.singleton.GetKnownRequirements(0));
            var unknown = PhoneDataManager.singleton.unknownRequirements[3].Count; // market intel on another type
            // One call reveals exactly one unknown requirement of the camera phone, type index 3.
            PhoneDataManager.singleton.ExposeRandomTypeRequirement(PhoneType.CameraPhone);
            Assert.Equal(unknown - 1, PhoneDataManager.singleton.unknownRequirements[3].Count);
        }

        [Fact]
        public void TheStartingTeamsPhoneAtTheSuggestedPriceEarnsBackItsRDAndBringsFansWhileADearOneSellsLess()
        {
            NewGame();
            Specify(0, 1); // the designer suggests the price
            Play("call PhoneDataCreator.CreateTask");
            var phone = TaskManager.singleton.onGoingTasks.Single().phoneData;
            Assert.True(UnityHost.RunUntil(() => Dialog.singleton.isShowing, 30));
            Play("call Dialog.Hide false"); // sell now
            Assert.True(UnityHost.RunUntil(() => RatingManager.singleton.reviewText.text.Length > 0, 10));
            Play("call RatingManager.Close", "call RatingManager.Close");
            var product = SellCountCalculator.singleton.sellingProducts.Single();
            // The sales run until the summary dialog, within a limit of 150.
            Assert.True(UnityHost.RunUntil(() => Dialog.singleton.isShowing, 150)); // the sales summary
            Assert.True(product.totalProfit > phone.researchCost, $"profit {product.totalProfit}, R&D {phone.researchCost}");
            Assert.True(Game.fanCnt > 0 && SellCountCalculator.singleton.GetMarketShare(PhoneType.ElderlyPhone) > 0);
            Play("call Dialog.Hide", "call Dialog.Hide"); // off the market
            Assert.Empty(SellCountCalculator.singleton.sellingProducts);

            // The same phone at double the price, added directly to sale.
            var dear = SellCountCalculator.singleton.AddSellingProduct(new PhoneData(phone) { price = phone.price * 2 }, 0, 1f, 0);
            // At the same entry, index 10, the dearer phone sells less than a third of the first
            // one's count.
            Assert.True(dear.totalSellCntByDiscount[10] * 3 < product.totalSellCntByDiscount[10], $"{dear.totalSellCntByDiscount[10]} at twice the price");
        }

        [Fact]
        public void ThePaidLaunchEventAddsFansAndEndsInTheReview()
        {
            NewGame();
            Specify(0, 1, 199);
            Play("call PhoneDataCreator.CreateTask");
            Assert.True(UnityHost.RunUntil(() => Dialog.singleton.isShowing, 30));
            var (money, fans) = (Game.currentMoney, Game.fanCnt);
            Play("call Dialog.Hide"); // the launch event
            // The launch event costs 200000, logged under "presConf".
            Assert.Equal(money - 200000, Game.currentMoney);
            Assert.Equal(-200000, StatisticsManager.singleton.ledger.Single(l => l.reason == "presConf").amount);
            // After the event a second dialog appears, and the press conference object is hidden
            // by then.
            Assert.True(UnityHost.RunUntil(() => Dialog.singleton.isShowing, 30));
            Assert.False(PressConfManager.singleton.gameObject.activeSelf);
            Play("call Dialog.Hide"); // see the reviews
            Assert.True(Game.fanCnt > fans);
            Assert.True(RatingManager.singleton.rateUI.activeSelf);
        }

        [Fact]
        public void TheScreenMaskFadedBackOutNoLongerCatchesClicks()
        {
            NewGame();
            var canvas = CanvasManager.singleton;
            // A fade of 0.1 checked after 0.2 has finished. An opaque mask catches raycasts.
            canvas.FadeMask(1, null, 0.1f);
            UnityHost.Run(0.2f);
            Assert.True(canvas.blackMask.raycastTarget);
            canvas.FadeMask(0, null, 0.1f);
            UnityHost.Run(0.2f);
            // Fading back to 0 clears both the alpha and raycastTarget, so clicks reach the screen
            // again.
            Assert.Equal((0f, false), (canvas.blackMask.color.a, canvas.blackMask.raycastTarget));
        }

        [Fact]
        public void ADaySellsMoreBelowTheExpectedPriceThanAboveAndPaysTheProfit()
        {
            NewGame();
            // A random factor of 0 makes the two sales comparable run to run.
            SellCountCalculator.singleton.randomFactor = 0;
            var cost = Specify(0, 1).phoneData.cost;
            // The expected price comes from the cost curve. For 200 the cheap phone costs 140
            // (7/10) and the dear one 300 (15/10).
            var expected = (int)SellCountCalculator.singleton.costToExpectedPrice.Evaluate(cost);
            var cheap = OnSale(expected * 7 / 10);
            var dear = OnSale(expected * 15 / 10);
            Play("call Dialog.Hide"); // the hint: too like the previous phone
            Assert.True(cheap.totalSellCntByDiscount[10] > dear.totalSellCntByDiscount[10]);
            cheap.soldDays = dear.soldDays = 6; // the next day is the first week's last
            NextDay();
            Assert.True(cheap.currentSoldCnt > dear.currentSoldCnt && dear.currentSoldCnt > 0);
            Assert.True(Game.fanCnt > 0 && SellCountCalculator.singleton.GetMarketShare(PhoneType.ElderlyPhone) > 0, "buyers become fans");
            // Profit is units sold times price minus discountedCost.
            Assert.Equal(cheap.totalProfit, cheap.currentSoldCnt * (cheap.phoneData.price - cheap.phoneData.discountedCost));
            // The day's sales are counted in the first week's slot and drawn as the bar chart's
            // first point.
            Assert.Equal((int)cheap.currentSoldCnt, cheap.soldCntByWeek[0]);
            var row = PhoneListUI.singleton.phoneUIItems.First(r => r.phoneData == cheap.phoneData).sellUIItem;
            Assert.Equal("soldUnits".Loc(cheap.currentSoldCnt), row.sellInfo.text);
            Assert.Equal(cheap.soldCntByWeek[0], row.barChart.GetSerie(0).data[0].value);
        }

        [Fact]
        public void APhoneLaunchedAtADiscountSellsAtThatDiscount()
        {
            NewGame();
            var phone = new PhoneData(Specify(0, 1).phoneData) { phoneName = "Senior One", price = 200, hardwareScore = 60, softwareScore = 40, appearanceScore = 50 };
            Play("call UIManager.ClearShowing true");
            // Launched at a factor of 0.8.
            var product = SellCountCalculator.singleton.AddSellingProduct(phone, 0, 0.8f, 5);
            Assert.Equal(0.8f, product.discount);
            product.soldDays = 6; // a day that sells
            NextDay();
            Assert.True(product.currentSoldCnt > 0);
            // Each unit earns 200 × 0.8 minus discountedCost. For a cost of 100 that is 60 a unit.
            Assert.Equal((long)(product.currentSoldCnt * (200 * 0.8f - phone.discountedCost)), product.totalProfit);
        }

        [Fact]
        public void SalesEndMoveThePhoneToTheGalleryAndGrowTheTypesProficiency()
        {
            NewGame();
            var product = OnSale(200);
            product.phoneData.rateScoreSum = 240; // rated 80
            // Setting soldDays to sellDays makes the next day end the sales.
            product.soldDays = SellCountCalculator.singleton.sellDays;
            NextDay();
            Assert.StartsWith(string.Format(LocalizationManager.Localize("SellComplete"), "Senior One"), DialogText);
            Play("call Dialog.Hide"); // see the ranking
            Assert.Equal(LocalizationManager.Localize("salesRanking"), Dialog.singleton.titleTxt.text);
            Play("call Dialog.Hide");
            Assert.Empty(SellCountCalculator.singleton.sellingProducts);
            Assert.Same(product.phoneData, PhoneGalleryManager.singleton.phoneParams.Single());
            // The ledger's "sellProfit" entry equals profit plus researchCost.
            Assert.Equal(product.phoneData.profit + product.phoneData.researchCost,
                StatisticsManager.singleton.ledger.Single(l => l.reason == "sellProfit").amount);
            var pm = ProficiencyManager.singleton;
            // The experience is the type-match curve value cut to an int, times the rate-score
            // curve at 0.8, rounded. The 0.8 is the rating of 80 on a 0-100 scale.
            var exp = Mathf.RoundToInt((int)pm.expAdditionByTypeMatchRatio.Evaluate(product.phoneData.GetPhoneTypeMatchRatio())
                                       * pm.expAdditionRatioByRateScore.Evaluate(0.8f));
            Assert.True(exp > 0);
            Assert.Equal(exp, pm.levels[0].currentExp);
            var shown = UnityEngine.Object.FindObjectsByType<ProficiencyUI>(FindObjectsSortMode.None).Single();
            Assert.Equal(string.Format(LocalizationManager.Localize("proficiencyIncrease"), "Senior One",
                LocalizationManager.Localize(nameof(PhoneType.ElderlyPhone)), exp), shown.descText.text);
        }

        [Fact]
        public void AdvertisingPaysItsFeeAddsFansAndSalesAndHidesTheButton()
        {
            NewGame();
            var product = OnSale(200);
            product.phoneData.rateScoreSum = 180;
            var row = PhoneListUI.singleton.phoneUIItems.Single().sellUIItem;
            Assert.True(row.advertiseButton.activeSelf);
            var (money, fans, sales) = (Game.currentMoney, Game.fanCnt, product.totalSellCntByDiscount[10]);
            // Opens the advertise panel from the row, picks fee index 0 and pays.
            Play("call SellUIItem.Advertise", "pick AdvertiseUI.advertiseFee 0", "call AdvertiseUI.Advertise");
            var fee = AdvertiseUI.singleton.advertiseFees[0];
            Assert.Equal(money - fee, Game.currentMoney);
            Assert.Equal(-fee, StatisticsManager.singleton.ledger.Single(l => l.reason == "advertising").amount);
            Assert.True(Game.fanCnt > fans);
            Assert.True(product.totalSellCntByDiscount[10] > sales);
            // After one campaign, the row hides its advertise button.
            Assert.False(row.advertiseButton.activeSelf);
        }

        [Fact]
        public void GalleryPagesThroughPastPhonesAndCopiesOneIntoTheDesigner()
        {
            NewGame(); // the designer has not been opened yet (as after Continue)
            var basis = new PhoneData { allAttrs = new[] { AttrItem.empty }, phoneAppearanceParam = PhoneParamController.singleton.phoneParam }; // a part slot left empty
            foreach (var (name, type) in new[] { ("A", PhoneType.ElderlyPhone), ("B", PhoneType.RuggedPhone), ("C", PhoneType.BeautifulPhone) })
                PhoneGalleryManager.singleton.phoneParams.Add(new PhoneData(basis) { phoneName = name, phoneType = type, soldCnt = 1000, price = 300,
                    phoneAppearanceParam = new PhoneParam(PhoneParamController.singleton.phoneParam) { width = 1.2f } });
            Play("call PhoneGalleryUI.Show");
            // Sorted by name because FindObjectsSortMode.None sets no order.
            var items = UnityEngine.Object.FindObjectsByType<PhoneGalleryItemUI>(FindObjectsSortMode.None).OrderBy(i => i.phoneName.text).ToArray();
            // The first page holds A and B, and C is on the next.
            Assert.Equal(new[] { "A", "B" }, items.Select(i => i.phoneName.text));
            Assert.Contains("1,000", items[0].detailText.text);
            // The empty part slot shows the name at index 0 followed by a colon and nothing else.
            Assert.Equal(TranslationManager.attrNamesByType[0] + ":" + Environment.NewLine, items[0].attrText.text);
            Play("call PhoneGalleryUI.NextPage");
            var third = UnityEngine.Object.FindObjectsByType<PhoneGalleryItemUI>(FindObjectsSortMode.None).Single();
            Assert.Equal("C", third.phoneName.text);
            // Copying C opens the designer with C's type, dropdown value and width.
            Play("call PhoneGalleryItemUI.0.CopyConf");
            Assert.True(Designer.gameObject.activeSelf);
            Assert.Equal(PhoneType.BeautifulPhone, Designer.phoneData.phoneType);
            Assert.Equal((int)PhoneType.BeautifulPhone, Designer.phoneTypeDropdown.value);
            Assert.Equal(1.2f, PhoneParamController.singleton.front.width, 3); // its shape, through the width slider
        }

        [Fact]
        public void TwoPhonesFinishedOnTheSameDayAreBothReviewed()
        {
            NewGame();
            var basis = Specify(0, 1).phoneData;
            Play("call UIManager.ClearShowing true");
            Game.currentMoney = 1000; // too little for a launch event: each goes straight to review
            // The tasks started 30 days ago with a length of 5, so both are due on the next day.
            var start = Game.currentTime.AddDays(-30);
            foreach (var name in new[] { "A", "B" })
                TaskManager.singleton.onGoingTasks.Add(new TaskData(new PhoneData(basis) { phoneName = name }, 5) { startDay = start });
            NextDay();
            // Both tasks leave the list after that one day, so neither review holds up the other.
            Assert.Empty(TaskManager.singleton.onGoingTasks);
        }
    }
}
