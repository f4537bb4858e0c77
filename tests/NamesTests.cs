/*
 * Builds small Unity scenes by hand and checks game rules on them: the dialog's pause and button
 * handling, charging and refunding for research, job transfer cards, the monitor's free-screen
 * texture, and which ongoing task counts as the previous phone. Each test calls Engine.Fresh
 * first. It then creates its components inside the UnityHost.Build callback, keeping them in
 * captured locals that are read only after Build returns. The helpers wire exactly the fields each
 * component reads, so its code runs against GameObjects shaped like the ones in the scene.
 */
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using Office;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The rules issue 4 mended (names and values callers meant) that a job rests on.</summary>
    public class NamesTests
    {
        /// <summary>
        /// Creates a fresh GameObject named after name, or after T when name is null, and returns
        /// the added component. Unity overloads the bool conversion of objects, so the parent check
        /// skips both a null parent and a destroyed one.
        /// </summary>
        private static T Add<T>(string name = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            if (parent) go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The dialog, research and transfer tests read pausing, money or transfer cards through
        /// this GameManager; dayProgress is the one field given here.
        /// </summary>
        private static GameManager NewGameManager()
        {
            var gm = Add<GameManager>();
            gm.dayProgress = Add<Image>("dayProgress");
            return gm;
        }

        /// <summary>
        /// Builds the dialog hierarchy. The background sits on the dialog object itself, and the
        /// message animator gets its own TextMeshProUGUI to write into. Each button's label is a
        /// child of its button, so a label's parent is the button.
        /// </summary>
        private static Dialog NewDialog()
        {
            var d = Add<Dialog>();
            d.bg = d.gameObject.AddComponent<Image>();
            d.titleTxt = Add<TextMeshProUGUI>("title", d.transform);
            d.msgTxt = Add<TextAnimator>("msg", d.transform);
            d.msgTxt.tmp = d.msgTxt.gameObject.AddComponent<TextMeshProUGUI>();
            // The confirm Button is kept only as the parent of btnTxt; the highlight assertion
            // below reaches it through btnTxt.transform.parent.
            d.btnTxt = Add<TextMeshProUGUI>("okText", Add<Button>("ok", d.transform).transform);
            d.cancelBtn = Add<Button>("cancel", d.transform).gameObject;
            d.cancel = Add<TextMeshProUGUI>("cancelText", d.cancelBtn.transform);
            return d;
        }

        [Fact]
        public void DialogShowsWithOnlyAConfirmTextAndHighlightsTheAskedButton()
        {
            Engine.Fresh();
            GameManager gm = null;
            Dialog dialog = null;
            EventSystem events = null;
            UnityHost.Build(() =>
            {
                gm = NewGameManager();
                dialog = NewDialog();
                events = Add<EventSystem>();
            });

            // The info dialogs' three-argument form: shown, game paused; OK closes it and resumes.
            dialog.Show("title", "text", "ok");
            // isShowing and the object's active flag are both checked, since either could change
            // without the other.
            Assert.True(dialog.isShowing && dialog.gameObject.activeSelf);
            Assert.False(dialog.cancelBtn.activeSelf);
            // A gameSpeed of zero is how a pause shows here.
            Assert.Equal(0f, gm.gameSpeed);
            dialog.Hide();
            Assert.False(dialog.gameObject.activeSelf);
            // The speed comes back to defaultSpeed exactly, not merely to some nonzero value.
            Assert.Equal(gm.defaultSpeed, gm.gameSpeed);

            // highlightBtnIndex 0 selects the confirm button; cancelling runs only the cancel action.
            string picked = null;
            dialog.Show("t", "x", "yes", () => picked = "yes", "no", () => picked = "no", highlightBtnIndex: 0);
            // The EventSystem's current selection is the confirm Button object, so index 0 refers
            // to the first button passed to Show.
            Assert.Same(dialog.btnTxt.transform.parent.gameObject, events.currentSelectedGameObject);
            // Hide(false) takes the cancel path, whereas a plain Hide() confirms; only the "no"
            // lambda runs, so picked ends as "no".
            dialog.Hide(false);
            Assert.Equal("no", picked);
        }

        [Fact]
        public void ResearchingANewPartChargesItsPriceAndCancellingRefundsIt()
        {
            Engine.Fresh();
            // English is set so the button labels and the research message match the English
            // strings asserted below.
            LocalizationManager.ChangeLanguageWithoutNotify("English");
            GameManager gm = null;
            Dialog dialog = null;
            AttrResearchManager research = null;
            UnityHost.Build(() =>
            {
                gm = NewGameManager();
                dialog = NewDialog();
                Add<TranslationManager>();
                Add<StatisticsManager>();
                // MooresLawManager receives an AttrTypeData with an empty weight table rather than
                // a null one.
                var ageing = ScriptableObject.CreateInstance<AttrTypeData>();
                ageing.attrTypeToWeights = new();
                Add<MooresLawManager>().attrTypeData = ageing;
                research = Add<AttrResearchManager>();
                research.defaultAttrs = new string[0];
                // A flat curve at 250,000 over 0..1, so the research price is 250,000 even though
                // the part itself costs 100.
                research.researchPriceByAttrPrice = AnimationCurve.Constant(0, 1, 250_000);
                research.progress = Add<Image>("progress");
                research.progressTransform = research.progress.transform;
            });

            // A research row as the panel instantiates it.
            var prefab = UnityHost.CreatePrefab("row").AddComponent<AttrResearchItemUI>();
            // Each call adds a new text child under the prefab row, giving the four text fields
            // distinct objects.
            TextMeshProUGUI Text() => Add<TextMeshProUGUI>("text", prefab.transform);
            (prefab.attrName, prefab.priceText, prefab.qualityText, prefab.durationText) = (Text(), Text(), Text(), Text());
            prefab.researchButton = Add<Button>("button", prefab.transform);
            prefab.researchButton.image = prefab.researchButton.gameObject.AddComponent<Image>();
            prefab.buttonText = Add<TextMeshProUGUI>("buttonText", prefab.researchButton.transform);

            // The research panel stays closed (its Awake builds the type tabs); its "researching" tab is selected.
            var panelGo = new GameObject("AddResearchAttrUI");
            // Deactivated before AddComponent, because Unity defers Awake on an inactive object
            // until it becomes active.
            panelGo.SetActive(false);
            // The singleton is assigned by hand because the panel's Awake never runs.
            var panel = AddResearchAttrUI.singleton = panelGo.AddComponent<AddResearchAttrUI>();
            panel.showTypeTab = panelGo.AddComponent<TabButtonManager>();
            panel.showTypeTab.selectedIndex = 1;
            panel.researchingAttrsContainer = new GameObject("researching").transform;
            panel.noAttrText = new GameObject("noAttr");
            panel.uiItemPrefab = prefab;

            var part = new AttrItem { type = AttrType.TouchScreen, val = "OLED", price = 100 };
            var row = Object.Instantiate(prefab, new GameObject("attrs").transform);
            // 30 is the research duration in days, read back below as totalDays.
            row.Init(part, 30, panel, ResearchStatus.UnResearched);
            Assert.Equal("Research", row.buttonText.text);
            var money = gm.currentMoney;

            // Starting research charges 250,000 (money drops by it), records a ledger entry of
            // -250,000, queues the part for 30 days and shows a message dialog.
            row.StartResearch();
            Assert.Equal(money - 250_000, gm.currentMoney);
            Assert.Equal(-250_000, StatisticsManager.singleton.ledger.Last().amount);
            Assert.Equal(30, research.IsResearchingAttr(part).totalDays);
            // The message animator reveals text over time; ForceComplete writes the full string so
            // it can be compared.
            dialog.msgTxt.ForceComplete();
            Assert.Equal("Research on Touch screen OLED has started and takes 30 days.", dialog.msgTxt.text);
            dialog.Hide();

            // The panel now lists it as under research; its button cancels, and confirming refunds.
            var queued = panel.researchingAttrsContainer.GetChild(0).GetComponent<AttrResearchItemUI>();
            Assert.Equal("Cancel research", queued.buttonText.text);
            // On a queued row the same button asks to cancel, and the Hide() that follows confirms
            // it.
            queued.StartResearch();
            dialog.Hide();
            // The refund is the full 250,000, bringing money back to its value before research
            // began.
            Assert.Equal(money, gm.currentMoney);
            Assert.Null(research.IsResearchingAttr(part));
        }

        [Fact]
        public void BecomingAProductManagerTakesASpecialCardAndOtherJobsACommonOne()
        {
            Engine.Fresh();
            GameManager gm = null;
            TransferJobUI ui = null;
            UnityHost.Build(() =>
            {
                gm = NewGameManager();
                Add<TranslationManager>();
                // TransferJobUI runs alongside a MessageUI whose container holds any message items
                // created.
                Add<MessageUI>().messageItemUIContainer = new GameObject("messages").transform;
                ui = Add<TransferJobUI>();
                ui.dropdown = Add<TMP_Dropdown>("dropdown");
            });
            var jobs = TranslationManager.singleton.jobToChinese;
            // The employee starts as a HardwareEngineer.
            var emp = new EmployeeData(0, "maleName1", EmployeeType.HardwareEngineer, 10, 3000, 20, Vector2.zero, 0, 0, 0);

            gm.AddTransferCard(TransferCardType.Common);
            ui.Show(emp, null);
            // Holding one common card, the dropdown offers jobs[2] and jobs[3], each labelled with
            // (1).
            Assert.Equal(new[] { $"{jobs[2]}(1)", $"{jobs[3]}(1)" }, ui.dropdown.options.Select(o => o.text));
            // Picking index 1 chooses jobs[3], and Transfer turns the employee into a Designer,
            // spending the only common card.
            ui.dropdown.value = 1;
            ui.Transfer();
            Assert.Equal(EmployeeType.Designer, emp.type);
            Assert.Equal(0, gm.GetTransferCardCnt(TransferCardType.Common));

            gm.AddTransferCard(TransferCardType.Special);
            ui.Show(emp, null);
            // Holding one special card, the only option is jobs[0], which Transfer maps to
            // ProductManager.
            Assert.Equal(new[] { $"{jobs[0]}(1)" }, ui.dropdown.options.Select(o => o.text));
            ui.Transfer();
            Assert.Equal(EmployeeType.ProductManager, emp.type);
            Assert.Equal(0, gm.GetTransferCardCnt(TransferCardType.Special));
        }

        [Fact]
        public void AMonitorShowsAFreeScreenWhileItsEmployeeSits()
        {
            Engine.Fresh();
            var free = new Texture2D(1, 1);
            MeshRenderer screen = null;
            UnityHost.Build(() =>
            {
                NewGameManager();
                var textures = Add<MonitorScreenTextures>();
                textures.offScreen = new Texture2D(1, 1);
                textures.screens = new[] { new Texture2D(1, 1), free };
                // freeScreens holds indexes into screens; index 1 is the free texture.
                textures.freeScreens = new[] { 1 };
                // Seated, not working (the animator's default state); inactive, only read.
                var employee = new GameObject("Employee");
                employee.SetActive(false);
                var desk = Add<WorkDesk>("desk");
                desk.employeeOnDesk = employee.AddComponent<Employee>();
                desk.employeeOnDesk.employeeAnimator = employee.AddComponent<EmployeeAnimator>();
                var monitor = Add<MonitorScreenController>("monitor");
                monitor.desk = desk;
                screen = monitor.meshRenderer = monitor.gameObject.AddComponent<MeshRenderer>();
                // The material uses a null shader; only the property block set on it is inspected.
                screen.sharedMaterials = new[] { new Material((Shader)null) };
            });
            // One frame lets the controller run its update and choose the texture for a seated,
            // non-working employee.
            UnityHost.Frame();
            var block = new MaterialPropertyBlock();
            // The block read back is the one for material index 0, whose _BaseMap must be the free
            // texture itself.
            screen.GetPropertyBlock(block, 0);
            Assert.Same(free, block.GetTexture("_BaseMap"));
        }

        [Fact]
        public void TheNewPhoneStartsFromTheLatestPhoneInDevelopmentNotAPartTask()
        {
            Engine.Fresh();
            TaskManager tasks = null;
            UnityHost.Build(() =>
            {
                NewGameManager();
                tasks = Add<TaskManager>();
            });
            var phone = new PhoneData();
            tasks.onGoingTasks.Add(new TaskData(phone, 5));
            // The part-development task is added after the phone, so GetPreviousPhone must skip
            // tasks that are not phones rather than take the latest entry.
            tasks.onGoingTasks.Add(new TaskData(new AttrDevelopData { attrTypeToDevelop = AttrType.Ram }, 90));
            Assert.Same(phone, Util.GetPreviousPhone());
        }
    }
}
