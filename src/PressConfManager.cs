/*
 * Runs a timed press conference for a released phone and turns its results into fans.
 * StartConference fades the screen, hides the main canvas, pauses the game and starts the phone
 * animation. Update then counts down two timers: when the shorter one ends it fires onPublished
 * with the slogan match ratio, and when the longer one ends it calls Close. Close grades the match
 * and the quality, works out a fan gain and shows it in a dialog.
 */
using System;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.Rendering;

public class PressConfManager : SingletonBehaviour<PressConfManager>
{
    public AnimationCurve matchRatioToFanAddition;
    public AnimationCurve qualityRatioToAdditionRatio;

    public float duration = 10;
    public float animDuration = 7;
    
    public Light directionalLight;
    private Color _defaultAmbient;
    public Volume volume;

    public GameObject skipButton;
    
    public AnimationCurve randomCurve;

    private float _timer;
    private float _animTimer;
    
    private PhoneData _phoneData;

    /// <summary>
    /// Subscribers receive the slogan match ratio, which audience members use as their clap chance.
    /// </summary>
    public Action<float> onPublished;
    
    public void StartConference(PhoneData phoneData)
    {
        _phoneData = phoneData;
        CanvasManager.singleton.FadeMask(1, () =>
        {
            CanvasManager.singleton.gameObject.SetActive(false);
            GameManager.singleton.PauseGame();
            gameObject.SetActive(true);
            var animController = PhoneAnimationController.singleton;
            animController.Init(phoneData);
            animController.StartAnimation(phoneData);
            _timer = duration;
            _animTimer = animDuration;
        }, 0.75f);
    }

    public void Close()
    {
        // Deactivating runs OnDisable at once, so the game resumes and the canvas comes back
        // before the result dialog appears.
        gameObject.SetActive(false);
        CanvasManager.singleton.Show();
        
        var ratio = _phoneData.GetSloganMatchRatio();
        // sellRatio compares the phone's average score with the score expected for its quality, so
        // 1 means exactly as expected.
        var sellRatio = _phoneData.averageScore / SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(_phoneData.qualityRatio);
        string confEndGuidance;
        if (ratio >= 0.9f)
        {
            confEndGuidance = LocalizationManager.Localize("perfect");
        }else if (ratio >= 0.7f)
        {
            confEndGuidance = LocalizationManager.Localize("rGood");
        }else if (ratio >= 0.5f)
        {
            confEndGuidance = LocalizationManager.Localize("basicMatch");
        }else if (ratio >= 0.3f)
        {
            confEndGuidance = LocalizationManager.Localize("rBad");
        }
        else
        {
            confEndGuidance = LocalizationManager.Localize("poor");
        }

        string qualityGuidance;
        if (sellRatio < 0.7f)
        {
            qualityGuidance = LocalizationManager.Localize("badQuality");
        }else if (sellRatio < 1.2f)
        {
            qualityGuidance = LocalizationManager.Localize("decentQuality");
        }
        else
        {
            qualityGuidance = LocalizationManager.Localize("goodQuality");
        }

        // Example: a match curve value of 200.7 truncates to 200, a quality factor of 1.1 raises
        // it to 220, and a random factor of 0.9 lowers it to 198.
        var fanCnt = (int)matchRatioToFanAddition.Evaluate(ratio);
        fanCnt = Mathf.RoundToInt(fanCnt * qualityRatioToAdditionRatio.Evaluate(sellRatio));
        fanCnt = Mathf.RoundToInt(fanCnt * randomCurve.Evaluate(UnityEngine.Random.Range(0f, 1f)));

        var conferenceEndLine = Util.Loc("conferenceEnd", confEndGuidance, qualityGuidance, fanCnt);

        Dialog.singleton.Show(LocalizationManager.Localize("info"), conferenceEndLine,
            LocalizationManager.Localize("checkReviews"), () =>
            {
                // Fans are added only when the player presses the dialog button, at the same time
                // as the rating.
                RatingManager.singleton.Rate(_phoneData);
                GameManager.singleton.fanCnt += fanCnt;
            });
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            skipButton.SetActive(true);
        }

        // Each timer fires once, on the frame it reaches zero, and stays spent until
        // StartConference resets it.
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                Close();
            }
        }
        if (_animTimer > 0)
        {
            _animTimer -= Time.deltaTime;
            if (_animTimer <= 0)
            {
                onPublished?.Invoke(_phoneData.GetSloganMatchRatio());
            }
        }
    }

    private void OnDisable()
    {
        GameManager.singleton.ResumeGame();
        CanvasManager.singleton.gameObject.SetActive(true);
    }
}
