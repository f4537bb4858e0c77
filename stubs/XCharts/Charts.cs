// Stand-in for the XCharts package (namespace XCharts.Runtime): chart components that keep their
// components (Title, axes, radar coordinate) and their series with data points in memory, so what the game
// puts in can be read back. Nothing is drawn. A series or data point that is asked for but missing is created
// (standing in for the ones set up in the editor).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XCharts.Runtime
{
    public abstract class BaseChart : MonoBehaviour
    {
        [SerializeField] private List<MainComponent> _components = new List<MainComponent>();
        [SerializeField] private List<Serie> _series = new List<Serie>();

        public List<MainComponent> components => _components ??= new List<MainComponent>();
        public List<Serie> series => _series ??= new List<Serie>();

        /// <summary>The kind of series this chart makes when one is asked for and missing.</summary>
        protected abstract Serie NewDefaultSerie();

        public T GetChartComponent<T>(int index = 0) where T : MainComponent
        {
            int n = 0;
            foreach (var c in components)
                if (c is T t && n++ == index) return t;
            return null;
        }

        public T EnsureChartComponent<T>() where T : MainComponent, new()
        {
            var c = GetChartComponent<T>();
            if (c == null) { c = new T(); components.Add(c); }
            return c;
        }

        public T GetSerie<T>() where T : Serie, new()
        {
            foreach (var s in series)
                if (s is T t) return t;
            var added = new T();
            series.Add(added);
            return added;
        }

        public Serie GetSerie(int serieIndex)
        {
            if (serieIndex < 0) return null;
            while (series.Count <= serieIndex) series.Add(NewDefaultSerie());
            return series[serieIndex];
        }

        public SerieData AddData(int serieIndex, double data) => GetSerie(serieIndex)?.AddData(data);

        public bool UpdateData(int serieIndex, int dataIndex, double value)
        {
            var s = GetSerie(serieIndex);
            return s != null && s.UpdateData(dataIndex, value);
        }

        public bool UpdateDataName(int serieIndex, int dataIndex, string dataName)
        {
            var s = GetSerie(serieIndex);
            return s != null && s.UpdateDataName(dataIndex, dataName);
        }

        /// <summary>Removes every data point of every series (the series themselves stay).</summary>
        public void ClearSerieData()
        {
            foreach (var s in series) s.ClearData();
        }
    }

    public class LineChart : BaseChart { protected override Serie NewDefaultSerie() => new Line(); }
    public class PieChart : BaseChart { protected override Serie NewDefaultSerie() => new Pie(); }
    public class RadarChart : BaseChart { protected override Serie NewDefaultSerie() => new Radar(); }
    public class BarChart : BaseChart { protected override Serie NewDefaultSerie() => new Bar(); }
    public class SimplifiedBarChart : BaseChart { protected override Serie NewDefaultSerie() => new SimplifiedBar(); }
}
