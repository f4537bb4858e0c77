// Stand-in for the XCharts package (namespace XCharts.Runtime): the chart components src uses (Title,
// XAxis/YAxis with their category labels, RadarCoord with its indicators) as plain data holders.
using System;
using System.Collections.Generic;

namespace XCharts.Runtime
{
    [Serializable]
    public abstract class MainComponent { }

    [Serializable]
    public class Title : MainComponent
    {
        public string text;
    }

    [Serializable]
    public abstract class Axis : MainComponent
    {
        /// <summary>Category labels, in order.</summary>
        public List<string> data = new List<string>();

        public void AddData(string category) => data.Add(category);

        /// <summary>Sets the label at index, adding empty labels up to it when missing.</summary>
        public void UpdateData(int index, string category)
        {
            if (index < 0) return;
            while (data.Count <= index) data.Add("");
            data[index] = category;
        }

        public void ClearData() => data.Clear();
    }

    [Serializable] public class XAxis : Axis { }
    [Serializable] public class YAxis : Axis { }

    [Serializable]
    public class RadarCoord : MainComponent
    {
        [Serializable]
        public class Indicator
        {
            public string name;
            public double min;
            public double max;
        }

        public List<Indicator> indicatorList = new List<Indicator>();

        /// <summary>Sets the indicator at index, adding indicators up to it when missing.</summary>
        public bool UpdateIndicator(int indicatorIndex, string name, double min, double max)
        {
            if (indicatorIndex < 0) return false;
            while (indicatorList.Count <= indicatorIndex) indicatorList.Add(new Indicator());
            var i = indicatorList[indicatorIndex];
            i.name = name;
            i.min = min;
            i.max = max;
            return true;
        }
    }
}
