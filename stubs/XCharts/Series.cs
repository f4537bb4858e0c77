// Stand-in for the XCharts package (namespace XCharts.Runtime): series (Line, Pie, Radar, Bar, SimplifiedBar)
// holding their data points; a data point has a name and one value per dimension (a radar point has one per
// indicator). Data points asked for but missing are added.
using System;
using System.Collections.Generic;

namespace XCharts.Runtime
{
    [Serializable]
    public class SerieData
    {
        public string name;
        public List<double> data = new List<double>();

        /// <summary>The point's value (its first dimension).</summary>
        public double value => GetData(0);

        public double GetData(int dimension) => dimension >= 0 && dimension < data.Count ? data[dimension] : 0;

        public void UpdateData(int dimension, double value)
        {
            if (dimension < 0) return;
            while (data.Count <= dimension) data.Add(0);
            data[dimension] = value;
        }
    }

    [Serializable]
    public abstract class Serie
    {
        public string serieName;
        public List<SerieData> data = new List<SerieData>();

        public int dataCount => data.Count;

        private SerieData Ensure(int dataIndex)
        {
            while (data.Count <= dataIndex) data.Add(new SerieData());
            return data[dataIndex];
        }

        public SerieData AddData(double value)
        {
            var d = new SerieData();
            d.data.Add(value);
            data.Add(d);
            return d;
        }

        /// <summary>Sets the point's value (its first dimension).</summary>
        public bool UpdateData(int dataIndex, double value) => UpdateData(dataIndex, 0, value);

        public bool UpdateData(int dataIndex, int dimension, double value)
        {
            if (dataIndex < 0 || dimension < 0) return false;
            Ensure(dataIndex).UpdateData(dimension, value);
            return true;
        }

        public bool UpdateDataName(int dataIndex, string dataName)
        {
            if (dataIndex < 0) return false;
            Ensure(dataIndex).name = dataName;
            return true;
        }

        public void ClearData() => data.Clear();
    }

    [Serializable] public class Line : Serie { }
    [Serializable] public class Pie : Serie { }
    [Serializable] public class Radar : Serie { }
    [Serializable] public class Bar : Serie { }
    [Serializable] public class SimplifiedBar : Serie { }
}
