/*
 * Scores how closely the player's phone matches a generated target phone, separately for shape and
 * color, and shows each score as a row of stars. Every quarter second Update runs Compare, which
 * gets values from 0 to 1 from CompareShape and CompareColor. SetStars turns each value into a
 * star count, and Compare uses those counts to pop the award button in or out and to pick its
 * normal or premium look. Update also places the panel and the magnify spot from the screen's
 * aspect ratio each frame.
 */
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PhoneSimilarityCalculator : SingletonBehaviour<PhoneSimilarityCalculator>
{
    public Color normalColor;
    public Color premiumColor;
    public Transform awardButton;
    public TextMeshProUGUI buttonText;

    public Transform magnifySpot;

    /// <summary>
    /// Ascending thresholds: a star is earned for each threshold the similarity strictly exceeds,
    /// so a similarity of exactly 1 earns five stars here, not six.
    /// </summary>
    public float[] shapeSimilarityToStarCnt = { 0.25f, 0.5f, 0.7f, 0.85f, 0.95f, 1 };
    public float[] colorSimilarityToStarCnt = { 0.2f, 0.4f, 0.6f, 0.8f, 0.9f, 1 };

    public float shapeSim;
    public float colorSim;
    public AnimationCurve colorDistanceToSimilarity;
    public RandomPhoneGenerator randomPhoneGenerator;

    private float _timer = 0;

    public int[] indexesToCompare;
    public float[] colorImportance;

    public Color onColor;
    public Color offColor;
    public SpriteRenderer[] shapeStars;
    public SpriteRenderer[] colorStars;

    private Vector3 _startPos;
    private Vector3 _ratioPos;
    private Vector3 _magnifyPos;
    private bool _isMagnified;

    public bool isPremium = false;

    private bool _isAutoRotate = true;

    /// <summary>
    /// Each help page opens from the OK callback of the page before, so the three pages appear one
    /// after another.
    /// </summary>
    public void ShowHelp()
    {
        Dialog.singleton.Show(LocalizationManager.Localize("similarityHelpTitle"),
            LocalizationManager.Localize("similarityHelp1"), LocalizationManager.Localize("ok"), () =>
            {
                Dialog.singleton.Show(LocalizationManager.Localize("similarityHelpTitle"),
                    LocalizationManager.Localize("similarityHelp2"), LocalizationManager.Localize("ok"), () =>
                    {
                        Dialog.singleton.Show(LocalizationManager.Localize("similarityHelpTitle"),
                            LocalizationManager.Localize("similarityHelp3"), LocalizationManager.Localize("ok"));
                    });
            });
    }

    private void Start()
    {
        // Update overwrites only x of this parent position, so the y and z cached here stay fixed.
        _ratioPos = transform.parent.localPosition;
        _startPos = transform.localPosition;
        _magnifyPos = magnifySpot.localPosition;
    }

    private void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0)
        {
            _timer = 0.25f;
            Compare();
        }

        // Example: at 16:9 the ratio is about 1.778, which puts the parent at x ≈ 3.478 and the
        // magnify spot at x ≈ 1.815.
        var ratio = (float)Screen.width / Screen.height;
        _ratioPos.x = ratio * 2.1f - 0.255f;
        _magnifyPos.x = ratio * 1.36324f - 0.608381f;

        transform.parent.localPosition = _ratioPos;
        magnifySpot.localPosition = _magnifyPos;
    }

    private void Compare()
    {
        var shapeNum = SetStars(shapeStars, CompareShape(), shapeSimilarityToStarCnt);
        var colorNum = SetStars(colorStars, CompareColor(), colorSimilarityToStarCnt);
        var goodEnough = shapeNum >= 4 && colorNum >= 4;
        // The button's x scale serves as its shown state, so a tween starts only when that state
        // flips; DOKill first stops any scale tween still running the other way.
        if (goodEnough != awardButton.localScale.x > 0)
        {
            awardButton.DOKill();
            if (goodEnough)
            {
                awardButton.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            }
            else
            {
                awardButton.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
            }
        }

        // Premium needs five stars in both rows, which with the default thresholds means shape
        // above 0.95 and color above 0.9.
        isPremium = shapeNum >= 5 && colorNum >= 5;
        buttonText.text = isPremium ? LocalizationManager.Localize("premiumReward") : LocalizationManager.Localize("normalReward");
        awardButton.GetComponent<Image>().color = isPremium ? premiumColor : normalColor;
    }

    private float CompareShape()
    {
        var paramA = randomPhoneGenerator.phoneData.phoneAppearanceParam;
        var paramB = PhoneParamController.singleton.phoneParam;

        // Width and height weigh 1.5 and each roundness term weighs 1, so dividing by the total
        // weight of 5 keeps shapeSim between 0 and 1. Example: widths 0.265 apart give (0.5 -
        // 0.265) / 0.47 = 0.5, which is weighted to 0.75.
        float sizeSim = GetSimilarity(paramA.width, paramB.width, 0.03f, 0.5f) * 1.5f;
        float heightSim = GetSimilarity(paramA.height, paramB.height, 0.03f, 0.5f) * 1.5f;
        float frontRadiusSim = GetSimilarity(paramA.frontRoundness, paramB.frontRoundness, 0.01f, 0.5f);
        float sideRadiusSim = GetSimilarity(paramA.sideRoundness, paramB.sideRoundness, 0.01f, 0.5f);

        shapeSim = (sizeSim + heightSim + frontRadiusSim + sideRadiusSim) / 5;
        return shapeSim;
    }

    private float CompareColor()
    {
        float mainSim = 0;

        var paramComp = randomPhoneGenerator.phoneData.phoneAppearanceParam.phoneColorParams;
        var paramUser = PhoneParamController.singleton.phoneParam.phoneColorParams;

        for (int i = 0; i < indexesToCompare.Length; i++)
        {
            // A textured target slot adds its full importance only when the texture ids match
            // exactly, and adds nothing otherwise.
            if (paramComp[indexesToCompare[i]].textureId > 0)
            {
                if (paramComp[indexesToCompare[i]].textureId == paramUser[indexesToCompare[i]].textureId)
                {
                    mainSim += colorImportance[i];
                }
            }
            else if (paramUser[indexesToCompare[i]].textureId <= 0)
            {
                // This branch runs only when neither slot is textured; color gives 70% of the
                // score and smoothness 30%. An untextured target against a textured player slot
                // adds nothing.
                float simWeight = GetSimilarity(paramComp[indexesToCompare[i]].color, paramUser[indexesToCompare[i]].color) * 0.7f;
                simWeight += GetSimilarity(paramComp[indexesToCompare[i]].smoothness, paramUser[indexesToCompare[i]].smoothness, 0.01f, 1) * 0.3f;

                mainSim += simWeight * colorImportance[i];
            }
        }
        
        colorSim = mainSim / colorImportance.Sum();
        return colorSim;
    }

    private int SetStars(SpriteRenderer[] stars, float similarity, float[] similarityToStarCnt)
    {
        var cnt = 0;
        // Counts the leading thresholds the similarity exceeds. Example: a shape score of 0.8
        // passes 0.25, 0.5 and 0.7 and stops at 0.85, giving 3.
        for (int i = 0; i < similarityToStarCnt.Length; i++)
        {
            if (similarity <= similarityToStarCnt[i])
            {
                break;
            }
            cnt++;
        }

        for (int i = 0; i < stars.Length; i ++)
        {
            if (i < cnt)
            {
                stars[i].color = onColor;
            }
            else if (i == cnt)
            {
                // The first unearned star is partly lit by how far the score has moved from the
                // previous threshold to the next one. For 0.8 this is (0.8 - 0.7) / (0.85 - 0.7) ≈
                // 0.67, and the 0.65 factor keeps the star short of fully on.
                var lastCnt = i > 0 ? similarityToStarCnt[i - 1] : 0;
                var ratio = (similarity - lastCnt) / (similarityToStarCnt[i] - lastCnt);
                stars[i].color = Color.Lerp(offColor, onColor, ratio * 0.65f);
            }
            else
            {
                stars[i].color = offColor;
            }
        }
        return cnt;
    }

    private float GetSimilarity(Vector2 a, Vector2 b, float minDiff, float maxDiff)
    {
        // Mathf.Lerp clamps its factor to 0..1, so any difference up to minDiff scores 1, any
        // difference at or beyond maxDiff scores 0, and scores fall linearly in between.
        return Mathf.Lerp(0, 1, (maxDiff - Vector2.Distance(a, b)) / (maxDiff - minDiff));
    }

    private float GetSimilarity(float a, float b, float minDiff, float maxDiff)
    {
        return Mathf.Lerp(0, 1, (maxDiff - Mathf.Abs(a - b)) / (maxDiff - minDiff));
    }


    private float GetSimilarity(Color a, Color b)
    {
        var yuv1 = RgbToYuv(a);
        var yuv2 = RgbToYuv(b);

        float sqrDistance = (yuv1.x - yuv2.x) * (yuv1.x - yuv2.x) + (yuv1.y - yuv2.y) * (yuv1.y - yuv2.y) + (yuv1.z - yuv2.z) * (yuv1.z - yuv2.z);
        return colorDistanceToSimilarity.Evaluate(sqrDistance);
    }

    private Vector3 RgbToYuv(Color color)
    {
        // These are the BT.601 studio-range RGB to YCbCr weights; the +16 and +128 offsets cancel
        // out of the squared distance.
        return new Vector3(0.257f * color.r + 0.504f * color.g + 0.098f * color.b + 16,
            -0.148f * color.r - 0.291f * color.g + 0.439f * color.b + 128,
            0.439f * color.r - 0.368f * color.g - 0.071f * color.b + 128);
    }

    public void ToggleMagnify()
    {
        _isMagnified = !_isMagnified;

        transform.DOKill();
        transform.DOLocalMove(_isMagnified ? magnifySpot.localPosition : _startPos, 0.2f)
            .SetEase(Ease.OutCubic);
    }

    public void ToggleAutoRotate()
    {
        _isAutoRotate = !_isAutoRotate;
        randomPhoneGenerator.phoneMeshGenerator.rotateSpeed = _isAutoRotate ? 30 : 0;
    }
}
