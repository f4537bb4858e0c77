/*
 * Draws five quality values of a phone on a radar chart and blends toward them over a short time.
 * A design chart reads PhoneDataCreator's phone and recalculates on its attribute changes and
 * refreshes. Any other chart reads phoneMeshGenerator's phone and relies on outside calls to
 * RecalculateParams. Recalculating sets the targets and restarts the timer, and Update moves each
 * axis toward its target while the timer runs.
 */
using System;
using System.Collections;
using Beans;
using UnityEngine;

namespace UI
{
    public class PhoneRadarChartUI : MonoBehaviour
    {
        public bool isDesignChart = true;
        public PhoneMeshGenerator phoneMeshGenerator;
        public RadarChart radarChart;
        public float lerpTime = 0.2f;
        private float[] _targetParams;
        private float _timer;

        IEnumerator Start()
        {
            // _targetParams stays null until this frame has passed, so RecalculateParams must not
            // run before then.
            yield return null;
            _targetParams = new float[5];
            if (isDesignChart)
            {
                PhoneDataCreator.singleton.onAttrValueChanged += OnAttrValueChanged;
                PhoneDataCreator.singleton.onRefreshed += RecalculateParams;
                RecalculateParams();
            }
        }

        void OnDestroy()
        {
            if (isDesignChart)
            {
                PhoneDataCreator.singleton.onAttrValueChanged -= OnAttrValueChanged;
                PhoneDataCreator.singleton.onRefreshed -= RecalculateParams;
            }
        }

        void OnAttrValueChanged(AttrItem attrItem)
        {
            RecalculateParams();
        }

        public void RecalculateParams()
        {
            var data = isDesignChart ? PhoneDataCreator.singleton.phoneData : phoneMeshGenerator.phoneData;
            // Axis order is hardware, screen, battery, camera, then weight and thickness.
            _targetParams[0] = QualityToParam(data.GetHardwareQuality());
            _targetParams[1] = QualityToParam(data.GetScreenQuality());
            _targetParams[2] = QualityToParam(data.GetBatteryQuality());
            _targetParams[3] = QualityToParam(data.GetCameraQuality());
            _targetParams[4] = QualityToParam(data.GetWeightThickQuality());
            _timer = lerpTime;
        }

        float QualityToParam(float quality)
        {
            // Maps 0–100 onto 0.1–1.0, so 50 gives 0.55 and 0 keeps a visible 0.1.
            return 0.1f + quality / 100 * 0.9f;
        }

        void Update()
        {
            if (_timer > 0)
            {
                for (int i = 0; i < _targetParams.Length; i++)
                {
                    if (Math.Abs(_targetParams[i] - radarChart.GetParameter(i)) > 0.001)
                    {
                        // The factor rises from 0 toward 1 as the timer falls. With lerpTime 0.2
                        // and timer 0.1, each axis moves half of its remaining gap, starting from
                        // the chart's current value. Axes within 0.001 of their target are
                        // skipped.
                        radarChart.SetParameter(i, Mathf.Lerp(radarChart.GetParameter(i), _targetParams[i], (lerpTime - _timer) / lerpTime));
                    }
                }
                // On the first frame after a recalculation the factor is 0, so no axis moves.
                _timer -= Time.deltaTime;
            }
        }
    }
}
