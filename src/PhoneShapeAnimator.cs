/*
 * Either shows one random saved design from the gallery or, when none is saved, keeps morphing the
 * given deformers between random shapes. Start loads the gallery list and hands one entry to
 * PhoneMeshGenerator; while that list is non-empty, Update returns at once. Otherwise Update eases
 * every deformer from the start values toward the target values along shapeCurve over
 * shapeChangeTimer seconds. It then takes the reached shape as the new start and draws fresh
 * random targets.
 */
using System.Collections.Generic;
using ToolBox.Serialization;
using UnityEngine;

public class PhoneShapeAnimator : MonoBehaviour
{

    /// <summary>
    /// Start values are read from element 0 and borders from element 3, so the array needs at least
    /// four entries.
    /// </summary>
    [SerializeField] private PhoneDeformer[] phoneDeformers;

    public float shapeChangeTimer = 3f;
    private float _timer = 0;

    private float _startWidth = 1f;
    private float _startHeight = 1f;

    private Vector2 _startBorder = Vector2.one * 0.1f;

    private float _targetWidth = 1f;
    private float _targetHeight = 1f;

    private Vector2 _targetBorder = Vector2.one * 0.1f;

    public Vector2 widthRange;
    public Vector2 heightRange;

    public Vector2 frontRoundnessRange;
    public Vector2 sideRoundnessRange;

    public AnimationCurve shapeCurve;

    public PhoneMeshGenerator phoneMeshGenerator;

    private float _startFront;
    private float _startSide;

    private float _startCurveFront;
    private float _startCurveBack;

    private float _targetFront;
    private float _targetSide;

    private float _targetCurveFront;
    private float _targetCurveBack;
    private List<PhoneData> _phoneDatas;

    private void Start()
    {
        // Starting full makes the first Update end a cycle at once, so random targets are drawn on
        // the first frame.
        _timer = shapeChangeTimer;
        if (DataSerializer.HasKey("gallery"))
        {
            _phoneDatas = DataSerializer.Load<List<PhoneData>>("gallery");

            if (_phoneDatas != null && _phoneDatas.Count > 0)
            {
                var phoneData = _phoneDatas.GetRandomElement();
                phoneMeshGenerator.Init(phoneData);
            }
        }
    }

    private void Update()
    {
        if (_phoneDatas != null && _phoneDatas.Count > 0)
        {
            return;
        }

        _timer += Time.deltaTime;

        foreach (var phoneDeformer in phoneDeformers)
        {
            // For example, with shapeChangeTimer 3 and _timer 1.5, every deformer uses the curve's
            // value at 0.5.
            var ratio = shapeCurve.Evaluate(_timer / shapeChangeTimer);
            phoneDeformer.width = Mathf.Lerp(_startWidth, _targetWidth, ratio);
            phoneDeformer.height = Mathf.Lerp(_startHeight, _targetHeight, ratio);

            phoneDeformer.frontRoundness = Mathf.Lerp(_startFront, _targetFront, ratio);
            phoneDeformer.sideRoundness = Mathf.Lerp(_startSide, _targetSide, ratio);

            phoneDeformer.horizontalRoundnessFace = Mathf.Lerp(_startCurveFront, _targetCurveFront, ratio);
            // The radius is set equal to the roundness, so one random value drives both.
            phoneDeformer.radHorizontalFace = phoneDeformer.horizontalRoundnessFace;

            phoneDeformer.horizontalRoundnessBack = Mathf.Lerp(_startCurveBack, _targetCurveBack, ratio);
            phoneDeformer.radHorizontalBack = phoneDeformer.horizontalRoundnessBack;
            
            if (phoneDeformer.isScreen)
            {
                phoneDeformer.xBorder = Mathf.Lerp(_startBorder.x, _targetBorder.x, ratio);
                phoneDeformer.yBorder = Mathf.Lerp(_startBorder.y, _targetBorder.y, ratio);
            }

            phoneDeformer.Refresh();
        }

        // When the cycle ends, the shape just reached becomes the start, so the next morph
        // continues without a jump.
        if (_timer >= shapeChangeTimer)
        {
            _timer = 0;

            _startWidth = phoneDeformers[0].width;
            _startHeight = phoneDeformers[0].height;

            _startFront = phoneDeformers[0].frontRoundness;
            _startSide = phoneDeformers[0].sideRoundness;

            _startCurveFront = phoneDeformers[0].horizontalRoundnessFace;
            _startCurveBack = phoneDeformers[0].horizontalRoundnessBack;

            _startBorder = new Vector2(phoneDeformers[3].xBorder, phoneDeformers[3].yBorder);

            _targetWidth = Random.Range(widthRange.x, widthRange.y);
            _targetHeight = Random.Range(heightRange.x, heightRange.y);

            _targetFront = Random.Range(frontRoundnessRange.x, frontRoundnessRange.y);
            _targetSide = Random.Range(sideRoundnessRange.x, sideRoundnessRange.y);

            // The back curve can reach 0.5, while the front curve stays between 0 and 0.1.
            _targetCurveFront = Random.Range(0, 0.1f);
            _targetCurveBack = Random.Range(0, 0.5f);

            _targetBorder = new Vector2(Random.Range(0.01f, 0.2f), Random.Range(0.03f, 0.3f));
        }
    }
}
