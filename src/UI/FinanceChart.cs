/*
 * Fills five XCharts charts each time the finance panel is enabled: a money trend line, employee
 * counts per job, a proficiency radar, market-share bars, and the phone-type market split for the
 * saved continent. Start localizes the pie slice names once. OnEnable rebuilds the line chart from
 * scratch and overwrites the other charts' data by index. The charts therefore need their slots
 * already laid out in PhoneType order, or in the fixed order of the four jobs.
 */
using System;
using System.Linq;
using TMPro;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.Serialization;
using XCharts.Runtime;

namespace UI
{
    public class FinanceChart : MonoBehaviour
    {
        public LineChart lineChart;
        public PieChart pieChart;
        public RadarChart radarChart;
        public SimplifiedBarChart barChart;
        public PieChart phoneTypeRatioChart;
        
        void Start()
        {
            var pie = phoneTypeRatioChart.GetSerie<Pie>();
            pie.serieName = Util.Loc("phoneType");
            string[] types = Enum.GetNames(typeof(PhoneType));
            for (int i = 0; i < types.Length; i++)
            {
                // Slice i is named after the PhoneType name at position i.
                pie.UpdateDataName(i, Util.Loc(types[i]));
            }
        }

        private void OnEnable()
        {
            lineChart.EnsureChartComponent<Title>().text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("finanTrend");
            pieChart.EnsureChartComponent<Title>().text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("empRatio");
            radarChart.EnsureChartComponent<Title>().text = Util.Loc("proficiency");
            barChart.EnsureChartComponent<Title>().text = Util.Loc("marketShare");
            
            // Clears old points so repeated enabling does not append duplicate months.
            lineChart.ClearSerieData();
            lineChart.GetSerie(0).serieName = Util.Loc("finanTrend");
            var xAxis = lineChart.EnsureChartComponent<XAxis>();
            xAxis.ClearData();

            foreach (var pair in StatisticsManager.singleton.moneyPerMonth)
            {
                // Keys pack year * 100 + month, e.g. key 507 becomes the label 5/07.
                xAxis.AddData($"{pair.Key/100}/{pair.Key%100:00}");
                lineChart.AddData(0, pair.Value);
            }

            // With no monthly history yet, a single point for the current month and money keeps
            // the line chart from being empty.
            if (StatisticsManager.singleton.moneyPerMonth.Count <= 0)
            {
                var time = GameManager.singleton.currentTime;
                xAxis.AddData($"{time.Year}/{time.Month:00}");
                lineChart.AddData(0, GameManager.singleton.currentMoney);

            }
            
            // Slots 0 to 3 are hardware engineer, software engineer, designer and product manager,
            // matching the counts written below.
            pieChart.UpdateDataName(0,0, Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("hwEngineer"));
            pieChart.UpdateDataName(0,1, Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("swEngineer"));
            pieChart.UpdateDataName(0,2, Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("designer"));
            pieChart.UpdateDataName(0,3, Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("prodMgr"));
            
            pieChart.UpdateData(0, 0,
                EmployeeManager.singleton.hiredEmployees.Count(employee =>
                    employee.employeeData.type == EmployeeType.HardwareEngineer));
            pieChart.UpdateData(0, 1,
                EmployeeManager.singleton.hiredEmployees.Count(employee =>
                    employee.employeeData.type == EmployeeType.SoftwareEngineer));
            pieChart.UpdateData(0, 2,
                EmployeeManager.singleton.hiredEmployees.Count(employee =>
                    employee.employeeData.type == EmployeeType.Designer));
            pieChart.UpdateData(0, 3,
                EmployeeManager.singleton.hiredEmployees.Count(employee =>
                    employee.employeeData.type == EmployeeType.ProductManager));

            var serie = radarChart.GetSerie<Radar>();
            serie.UpdateDataName(0,Util.Loc("proficiency"));
            var coord = radarChart.EnsureChartComponent<RadarCoord>();
            var phoneTypes = Enum.GetNames(typeof(PhoneType));
            // The radar range is at least 5, e.g. a top level of 3 still gives 5 and a top level
            // of 8 gives 8; levels must not be empty, since Max throws on an empty sequence.
            var maxLevel = Math.Max(5,
                ProficiencyManager.singleton.levels.Max(level => level.level));
            for (var i = 0; i < phoneTypes.Length; i++)
            {
                var phoneType = phoneTypes[i];
                coord.UpdateIndicator(i,
                    Util.Loc(phoneType),
                    0, maxLevel);
                // Casting the index relies on PhoneType values running 0, 1, 2 and so on in the
                // order GetNames returns.
                serie.UpdateData(0, i, ProficiencyManager.singleton.GetLevel((PhoneType) i));
            }

            barChart.GetSerie<Bar>().serieName = Util.Loc("marketShare");
            var axis = barChart.EnsureChartComponent<YAxis>();
            for (int i = 0; i < phoneTypes.Length; i++)
            {
                PhoneType phoneType = (PhoneType) i;
                axis.UpdateData(i, Util.Loc(phoneType.ToString()));
                barChart.UpdateData(0, i,
                    SellCountCalculator.singleton.GetMarketShare(phoneType));
            }
            // Index 0 is used when no continent index has been saved.
            var continentIndex = DataSerializer.Load<int>("continentIndex", 0);
            var continent = SellCountCalculator.singleton.continentData.allContinentData[continentIndex];
            var continentName = Util.Loc(continent.continentName);
            phoneTypeRatioChart.EnsureChartComponent<Title>().text =
                Util.Loc("phoneTypeRatio") + "(" + continentName + ")";
            // Normalizes the ratios into shares, e.g. ratios 2, 1, 1 sum to 4 and become 0.5, 0.25
            // and 0.25.
            var sum = continent.phoneTypeMarketRatios.Sum();
            for (var i = 0; i < continent.phoneTypeMarketRatios.Length; i++)
            {
                phoneTypeRatioChart.UpdateData(0, i, continent.phoneTypeMarketRatios[i] / sum);
            }
        }
    }
}
