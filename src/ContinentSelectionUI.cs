/*
 * Lets the player pick a starting continent. Start wires each button with a hover handler and a
 * click handler. Hovering fills an info panel with a normalized pie chart of phone-type shares and
 * three star ratings from 1 to 5. Clicking asks for confirmation, then saves the chosen index and
 * moves on to map selection. The last continent shown is kept so a language change can redraw the
 * panel in the new language. Buttons are matched to the continent data array by index.
 */
using System.Linq;
using System.Text;
using Assets.SimpleLocalization.Scripts;
using Beans;
using DG.Tweening;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XCharts.Runtime;
using Random = UnityEngine.Random;

public class ContinentSelectionUI : SingletonBehaviour<ContinentSelectionUI> {

    /// <summary>
    /// GetStarCnt maps a continent ratio onto stars using these ranges: a value at x gives one star
    /// and a value at y gives five.
    /// </summary>
    public Vector2 salaryStarRange = new(0.5f, 3f);
    public Vector2 rdRatioRange = new(0.75f, 2.5f);
    public Vector2 marketSizeRange = new(0.2f, 3f);
    public ContinentData continentData;
    public Button[] buttons;
    public GameObject continentInfoPanel;
    public PieChart pieChart;
    public TMPro.TextMeshProUGUI infoText;
    public TMPro.TextMeshProUGUI continentNameText;

    private ContinentData.ContinentInfo _current;
    private ContinentData.ContinentInfo[] _continentInfos => continentData.allContinentData;

    private void Start() {
        LocalizationManager.OnLocalizationChanged += LocalizationManagerOnOnLocalizationChanged;
        for (var i = 0; i < _continentInfos.Length; i++) {
            // The for-loop variable is shared by every iteration, so it is copied here; without
            // the copy, every click closure would save the final loop value instead of its own
            // continent.
            int continentIndex = i;
            var continentInfo = _continentInfos[i];
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            entry.callback.RemoveAllListeners();
            entry.callback.AddListener((aEventData => { ShowContinentInfo(continentInfo); }));
            // Buttons are indexed by continent, so this array needs at least as many entries as
            // the continent data. Each button also needs an EventTrigger component, or the hover
            // entry cannot be added.
            var button = buttons[i];
            button.GetComponent<EventTrigger>().triggers.Add(entry);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                Dialog.singleton.Show(Util.Loc("chooseContinent"),
                    Util.Loc("sureChooseContinent", Util.Loc(continentInfo.continentName)), Util.Loc("confirm"), () => {
                        // The index is saved only on confirm; cancelling leaves any previously
                        // saved index as it was.
                        DataSerializer.Save("continentIndex", continentIndex);
                        UI.MenuUI.singleton.ChooseMap();
                        gameObject.SetActive(false);
                    }, Util.Loc("cancel"));
            });
        }

        pieChart.EnsureChartComponent<Title>().text = Util.Loc("phoneTypeRatio");
        var pieSerie = pieChart.GetSerie<Pie>();
        pieSerie.serieName = Util.Loc("phoneType");
        // Slices are renamed in PhoneType declaration order, so chart data item i stands for the
        // i-th enum name.
        var pieNames = System.Enum.GetNames(typeof(PhoneType));
        for (var i = 0; i < pieNames.Length; i++) {
            pieSerie.UpdateDataName(i, Util.Loc(pieNames[i]));
        }
    }

    private void OnDestroy() {
        LocalizationManager.OnLocalizationChanged -= LocalizationManagerOnOnLocalizationChanged;
    }

    /// <summary>
    /// Does nothing until a continent has been hovered at least once.
    /// </summary>
    private void LocalizationManagerOnOnLocalizationChanged() {
        if (_current == null) return;
        ShowContinentInfo(_current);
    }

    public void ShowContinentInfo(ContinentData.ContinentInfo continentInfo) {
        continentInfoPanel.SetActive(true);
        continentNameText.text = Util.Loc(continentInfo.continentName);
        _current = continentInfo;
        // Each ratio is divided by the sum so the slices add up to 1; for example, ratios 2, 1, 1
        // become 0.5, 0.25, 0.25.
        var sum = continentInfo.phoneTypeMarketRatios.Sum();
        for (var i = 0; i < continentInfo.phoneTypeMarketRatios.Length; i++) {
            pieChart.UpdateData(0, i, continentInfo.phoneTypeMarketRatios[i] / sum);
        }

        infoText.text = Util.Loc("continentInfo",
            GenerateStarString(GetStarCnt(continentInfo.salaryRatio, salaryStarRange)),
            GenerateStarString(GetStarCnt(continentInfo.rdDurationRatio, rdRatioRange, true)),
            GenerateStarString(GetStarCnt(continentInfo.marketSizeRatio, marketSizeRange)));
    }

    private int GetStarCnt(float value, Vector2 range, bool reverse = false) {
        // The value's position in the range is clamped to 0..1 and then rounded onto 1..5 stars.
        // For example, salary 1.75 in 0.5..3 gives 0.5, and 0.5*4+1 = 3 stars; anything outside
        // the range gives 1 or 5.
        float ratio = Mathf.Clamp01((value - range.x) / (range.y - range.x));
        if (reverse) {
            ratio = 1 - ratio;
        }

        return Mathf.RoundToInt(ratio * 4 + 1);
    }

    /// <summary>
    /// Reused across calls and cleared each time, so every result is copied out with ToString
    /// before the next call.
    /// </summary>
    private StringBuilder _sb;

    private string GenerateStarString(int cnt) {
        _sb ??= new StringBuilder();
        _sb.Clear();
        for (var i = 0; i < cnt; i++) {
            _sb.Append("<sprite=0 color=#FFA500>");
        }

        return _sb.ToString();
    }
}
