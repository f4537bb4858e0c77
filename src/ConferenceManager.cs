/*
 * Runs the yearly award ceremony scene. StartConference darkens the scene, gathers last year's
 * rival phones and the player's own phones, then starts a coroutine that greets the player and
 * sets currentState to 0. From then on, each left click in Update advances currentState. Its
 * setter alternates between announcing a title (odd states, while SwitchText flickers random
 * candidate names) and revealing a winner (even states) from the award getter at the same index.
 * The getters record the player's wins in _wonAwardIndexes, which ShowConferenceResult turns into
 * fans and research after the last award. OnDisable restores the lighting, canvas and game clock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class ConferenceManager : SingletonBehaviour<ConferenceManager>
{
    /// <summary>
    /// Its ColorAdjustments postExposure is set to exposure for the ceremony and back to 0 in
    /// OnDisable.
    /// </summary>
    public Volume volume;
    public float exposure;

    public TextAnimator hostSpeechText;
    public TextMeshPro awardTitle;
    public TextMeshPro phoneName;
    public TextMeshPro companyName;

    public GameObject resultDialog;
    public TextMeshProUGUI resultText;

    /// <summary>
    /// Seconds between name swaps in SwitchText; with 0.2 the shown candidate changes about five
    /// times a second.
    /// </summary>
    public float switchTextSpeed = 0.2f;

    public string[] speeches;
    public string[] titles;
    /// <summary>
    /// Filled in Awake; index i here matches speeches[i], titles[i], _achievements[i], fanAwards[i]
    /// and researchAward[i].
    /// </summary>
    private List<System.Func<KeyValuePair<string, string>>> _getAwardMethods = new();

    // one entry per award, in the order Awake adds them (4 best company, 5 worst phone, 6 best phone)
    public int[] fanAwards = new[] { 5000000, 5000000, 5000000, 5000000, 5000000, 500000, 20000000 };
    public int[] researchAward = new[] { 300, 300, 300, 300, 300, 100, 1500 };

    /// <summary>
    /// -1 means idle: Update ignores clicks until StartConferenceInternal sets 0, and the setter
    /// returns to -1 after the results are shown.
    /// </summary>
    private int _currentState = -1;

    public int currentState
    {
        get => _currentState;
        // State 1, 3, ... 13 announce title currentState / 2 (0 to 6), and state 2, 4, ... 14
        // reveal award (currentState - 1) / 2 (0 to 6). State 15 shows the closing line and 16 the
        // results. For example, state 12 gives award index 5, the worst phone.
        set
        {
            _currentState = value;

            if (currentState >= 1)
            {
                // if the state is odd, it's a title presentation
                if (currentState % 2 > 0)
                {
                    // State 15 gives 15 / 2 = 7, past the seven speeches, so only the closing text
                    // changes and awardTitle keeps the last title.
                    if (currentState / 2 >= speeches.Length)
                    {
                        hostSpeechText.text = LocalizationManager.Localize("annualAwardCeremonyOver");
                        return;
                    }

                    hostSpeechText.text = speeches[currentState / 2];
                    awardTitle.text = titles[currentState / 2];
                }
                // it's an award presentation
                else
                {
                    // State 16 gives (16 - 1) / 2 = 7, past the seven getters.
                    if ((currentState - 1) / 2 >= _getAwardMethods.Count)
                    {
                        ShowConferenceResult();
                        _currentState = -1; // shown once: later clicks no longer step the ceremony
                        return;
                    }

                    // Each getter runs once per ceremony here, and a player win adds its index to
                    // _wonAwardIndexes as a side effect.
                    var next = _getAwardMethods[(currentState - 1) / 2]();
                    if ((currentState - 1) / 2 == 5) // worst phone
                    {
                        hostSpeechText.text =
                            Util.Loc("hopeNotToWinThisAwardAgain", next.Value);
                        // The worst phone sends a low 0.1 to onAwardWon listeners.
                        onAwardWon?.Invoke(0.1f);
                    }
                    else
                    {
                        // the company award names the company in Key and leaves Value empty
                        hostSpeechText.text = Util.Loc("congratulations", string.IsNullOrEmpty(next.Value) ? next.Key : next.Value);
                        // Other awards send currentState / 10 with a floor of 0.5: state 2 gives
                        // 0.5, state 10 gives 1.0, state 14 gives 1.4.
                        onAwardWon?.Invoke(Mathf.Max(0.5f, currentState / 10f));
                    }

                    companyName.text = next.Value;
                    phoneName.text = next.Key;

                    // The player won when the winner's company is theirs, or, for the company
                    // award, when Key holds their name and Value is empty. The achievement at the
                    // award's index is triggered only if it is not yet unlocked.
                    if (next.Value == GameManager.singleton.companyName ||
                        next.Key == GameManager.singleton.companyName && string.IsNullOrEmpty(next.Value))
                    {
                        if (!_achievements[(currentState - 1) / 2].IsUnlocked())
                        {
                            AchievementManager.TriggerAchievement(_achievements[(currentState - 1) / 2]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Target spotLight intensity, tweened in over half a second by StartConferenceInternal.
    /// </summary>
    public float spotIntensity = 60;
    public System.Action<float> onAwardWon;
    public GameObject gameCanvas;
    
    public Light directionalLight;
    public Light spotLight;

    /// <summary>
    /// Saved by StartConference before the ambient light goes black, and restored in OnDisable.
    /// </summary>
    private Color _defaultAmbient;
    private WaitForSeconds _halfSecond = new(0.5f);

    protected override void Awake()
    {
        base.Awake();

        // the order that awards are shown.
        _getAwardMethods.Add(GetBestPerformance);
        _getAwardMethods.Add(GetBestAppearance);
        _getAwardMethods.Add(GetBestCamera);
        _getAwardMethods.Add(GetBestCostEfficiency);
        _getAwardMethods.Add(GetBestCompany);
        _getAwardMethods.Add(GetWorstPhone);
        _getAwardMethods.Add(GetBestPhone);

        // Achievements are added in the same order as the getters because the setter indexes
        // _achievements with the award index.
        _achievements.Add(new Steamworks.Data.Achievement("BEST_PERFORMANCE"));
        _achievements.Add(new Steamworks.Data.Achievement("BEST_LOOKING"));
        _achievements.Add(new Steamworks.Data.Achievement("BEST_CAMERA"));
        _achievements.Add(new Steamworks.Data.Achievement("BEST_VALUE"));
        _achievements.Add(new Steamworks.Data.Achievement("BEST_COMPANY"));
        _achievements.Add(new Steamworks.Data.Achievement("WORST_PHONE"));
        _achievements.Add(new Steamworks.Data.Achievement("BEST_PHONE"));
        
        // Speeches and titles are localized once here, in the same seven-slot order; the setter
        // and ShowConferenceResult index them by award index.
        speeches = new[]
        {
            LocalizationManager.Localize("firstBestPerformancePhoneAnnounced"),
            LocalizationManager.Localize("bestDesignPhoneAnnounced"),
            LocalizationManager.Localize("bestCameraPhoneAnnounced"),
            LocalizationManager.Localize("bestCostPerformancePhoneAnnounced"),
            LocalizationManager.Localize("bestCompanyAnnounced"),
            LocalizationManager.Localize("worstPhoneAnnounced"),
            LocalizationManager.Localize("annualKingPhoneAnnounced"),
        };

        titles = new[]
        {
            LocalizationManager.Localize("bestPerformancePhone"),
            LocalizationManager.Localize("bestDesignPhone"),
            LocalizationManager.Localize("bestCameraPhone"),
            LocalizationManager.Localize("bestCostPerformancePhone"),
            LocalizationManager.Localize("bestCompany"),
            LocalizationManager.Localize("worstPhone"),
            LocalizationManager.Localize("annualKingPhone")
        };
    }

    /// <summary>
    /// Called from the setter after the last award. It builds the summary from _wonAwardIndexes,
    /// with each title followed by a comma, and adds the summed rewards to GameManager. Example:
    /// winning best performance (0) and best phone (6) gives 5,000,000 + 20,000,000 = 25,000,000
    /// fans and 300 + 1500 = 1800 research.
    /// </summary>
    private void ShowConferenceResult()
    {
        var totalFans = 0;
        var totalResearch = 0;
        resultDialog.SetActive(true);

        var text = new System.Text.StringBuilder();
        if (_wonAwardIndexes.Count > 0)
        {
            text.Append(LocalizationManager.Localize("companyReceivedAwards"));
            text.Append(_wonAwardIndexes.Count);
            text.Append(LocalizationManager.Localize("awards"));
            foreach (var index in _wonAwardIndexes)
            {
                text.Append(titles[index]);
                text.Append(",");
                totalFans += fanAwards[index];
                totalResearch += researchAward[index];
            }

            // Only the worst phone (index 5) was won, so the text reads as a consolation with
            // 500,000 fans and 100 research.
            if (_wonAwardIndexes.Count == 1 && _wonAwardIndexes[0] == 5)
            {
                text.Append(Util.Loc("despiteWorstPhone", totalFans, totalResearch));
            }
            else if (_wonAwardIndexes.Contains(5))
            {
                text.Append(Util.Loc("receivedWorstPhone", totalFans, totalResearch));
            }
            else
            {
                text.Append(Util.Loc("gainedPopularityDueToAward", totalFans, totalResearch));
            }
            
            resultText.text = text.ToString();

            // Rewards are applied only when at least one award was won.
            GameManager.singleton.fanCnt += totalFans;
            GameManager.singleton.researchCnt += totalResearch;
        }
        else
        {
            resultText.text = LocalizationManager.Localize("companyDidNotReceiveAwards");
        }

    }

    /// <summary>
    /// Must run before the coroutine, because the state machine and the award getters read
    /// _thisYearPhones, _thisYearMyPhones and _worstPhone filled here.
    /// </summary>
    public void StartConference()
    {
        hostSpeechText.text = string.Empty;
        awardTitle.text = companyName.text = phoneName.text = string.Empty;
        // The exposure, light, ambient and canvas changes made here are undone in OnDisable.
        volume.profile.TryGet(out ColorAdjustments colorAdjustments);
        colorAdjustments.postExposure.value = exposure;
        directionalLight.gameObject.SetActive(false);
        _defaultAmbient = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.black;
        gameCanvas.SetActive(false);

        _currentState = -1;

        _wonAwardIndexes.Clear();
        _thisYearPhones.Clear();
        spotLight.intensity = 0;

        // Rival phones come from the previous year, capped at 2098: in 2100 the year used is 2098,
        // in 2050 it is 2049.
        var year = GameManager.singleton.currentTime.Year - 1 > 2098
            ? 2098
            : GameManager.singleton.currentTime.Year - 1;

        // The player's own company entry is skipped here; its phones come from PhoneGalleryManager
        // below.
        foreach (var info in OtherCompanyManager.singleton.companyInfoList)
        {
            if (info.isSelf)
                continue;
            foreach (var phoneInfo in info.phoneSellInfos)
            {
                if (phoneInfo.publishTime.ParseIntDate().Year == year)
                {
                    _thisYearPhones.Add(phoneInfo);
                }
            }
        }

        // One rival phone is drawn as the fallback worst phone and removed from the pool the other
        // fallbacks draw from; SwitchText puts it back if the pool becomes empty.
        _worstPhone = _thisYearPhones.GetRandomElement();
        _thisYearPhones.Remove(_worstPhone);

        // The game clock stays paused until OnDisable resumes it.
        GameManager.singleton.PauseGame();

        _thisYearMyPhones.Clear();
        // Own phones released in the previous calendar year are the player's candidates for every
        // award except best company.
        foreach (var phoneData in PhoneGalleryManager.singleton.phoneParams)
        {
            if (phoneData.publishTime.Year == GameManager.singleton.currentTime.Year - 1)
            {
                _thisYearMyPhones.Add(phoneData);
            }
        }
        
        gameObject.SetActive(true);
        StartCoroutine(StartConferenceInternal());
    }

    /// <summary>
    /// Whenever this object is disabled, this undoes StartConference's pause, exposure, hidden
    /// canvas, black ambient and hidden directional light.
    /// </summary>
    private void OnDisable()
    {
        GameManager.singleton.ResumeGame();
        volume.profile.TryGet(out ColorAdjustments colorAdjustments);
        colorAdjustments.postExposure.value = 0;
        gameCanvas.SetActive(true);
        RenderSettings.ambientLight = _defaultAmbient;
        directionalLight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Half a second of darkness, then a half-second spotlight tween alongside a second wait, then
    /// the greeting; setting currentState to 0 lets Update start counting clicks.
    /// </summary>
    private IEnumerator StartConferenceInternal()
    {
        yield return _halfSecond;
        spotLight.DOIntensity(spotIntensity, 0.5f);
        yield return _halfSecond;
        hostSpeechText.text = Util.Loc("helloWelcome", GameManager.singleton.currentTime.Year);
        currentState = 0;
    }

    void Update()
    {
        if (currentState < 0) return;

        // do anything
        if (Input.GetMouseButtonDown(0)) currentState++;

        // switch speech text
        if (currentState % 2 > 0 && currentState / 2 < speeches.Length)
        {
            // Runs on each frame of a title state, including the frame of the click that entered
            // it, so the pool is refilled before the next award getter draws from it.
            SwitchText();
        }
    }

    /// <summary>
    /// Seconds left before the next name swap; it carries over between title states.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Counts _timer down by frame time, and once it reaches zero resets it and shows one random
    /// candidate, rival or own, in companyName and phoneName.
    /// </summary>
    private void SwitchText()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
        }

        if (_timer <= 0)
        {
            _timer = switchTextSpeed;
            // r is drawn before the refill below: with no rivals and two own phones, r is 0 or 1,
            // and after the refill 0 shows the worst phone and 1 shows own phone 0.
            var r = Random.Range(0, _thisYearPhones.Count + _thisYearMyPhones.Count);
            if (_thisYearPhones.Count <= 0)
            {
                // the only rival phone of last year, taken out as the worst, stands in for the others
                _thisYearPhones.Add(_worstPhone);
            }

            if (r < _thisYearPhones.Count)
            {
                var p = _thisYearPhones[r];
                companyName.text = p.companyName;
                phoneName.text = p.phoneName;
            }
            else
            {
                // Own phones are shown under the player's company name.
                var p = _thisYearMyPhones[r - _thisYearPhones.Count];
                companyName.text = GameManager.singleton.companyName;
                phoneName.text = p.phoneName;
            }
        }
    }

    
    /// <summary>
    /// Last year's rival phones minus _worstPhone; the fallback winner pool for the award getters.
    /// </summary>
    private List<PhoneSellInfo> _thisYearPhones = new();
    private List<PhoneData> _thisYearMyPhones = new();

    /// <summary>
    /// Indexes of awards the player won, in reveal order; summed by ShowConferenceResult.
    /// </summary>
    private List<int> _wonAwardIndexes = new();
    private List<Steamworks.Data.Achievement> _achievements = new();

    /// <summary>
    /// Picks the player's phone with the highest hardwareScore, keeping the first on ties. It wins
    /// only if hardware quality and average rate are both at least 90; otherwise a random rival
    /// phone is named.
    /// </summary>
    private KeyValuePair<string, string> GetBestPerformance()
    {
        PhoneData bestPerformance = null;
        foreach (var phone in _thisYearMyPhones)
        {
            if (bestPerformance == null || phone.hardwareScore > bestPerformance.hardwareScore)
            {
                bestPerformance = phone;
            }
        }

        if (bestPerformance != null && bestPerformance.GetHardwareQuality() >= 90 &&
            bestPerformance.averageRate >= 90)
        {
            _wonAwardIndexes.Add(0);
            return new KeyValuePair<string, string>(bestPerformance.phoneName,
                GameManager.singleton.companyName);
        }

        var r = _thisYearPhones[Random.Range(0, _thisYearPhones.Count)];
        return new KeyValuePair<string, string>(r.phoneName, r.companyName);
    }

    /// <summary>
    /// Unlike the other getters, this takes the first own phone with weight-and-thickness quality
    /// of at least 80 and average rate of at least 90, not the best one.
    /// </summary>
    private KeyValuePair<string, string> GetBestAppearance()
    {
        foreach (var phone in _thisYearMyPhones)
        {
            if (phone.GetWeightThickQuality() >= 80 &&
                phone.averageRate >= 90)
            {
                _wonAwardIndexes.Add(1);
                return new KeyValuePair<string, string>(phone.phoneName,
                    GameManager.singleton.companyName);
            }
        }

        var r = _thisYearPhones[Random.Range(0, _thisYearPhones.Count)];
        return new KeyValuePair<string, string>(r.phoneName, r.companyName);
    }

    /// <summary>
    /// A phone replaces the current pick only when both hardwareScore and softwareScore are higher,
    /// since &amp;&amp; binds tighter than ||; the first phone seeds the pick.
    /// </summary>
    private KeyValuePair<string, string> GetBestCamera()
    {
        PhoneData bestCamera = null;
        foreach (var phone in _thisYearMyPhones)
        {
            if (bestCamera == null || phone.hardwareScore > bestCamera.hardwareScore &&
                phone.softwareScore > bestCamera.softwareScore)
            {
                bestCamera = phone;
            }
        }

        if (bestCamera != null && bestCamera.GetCameraQuality() >= 90 && bestCamera.averageRate >= 90)
        {
            _wonAwardIndexes.Add(2);
            return new KeyValuePair<string, string>(bestCamera.phoneName,
                GameManager.singleton.companyName);
        }

        var r = _thisYearPhones[Random.Range(0, _thisYearPhones.Count)];
        return new KeyValuePair<string, string>(r.phoneName, r.companyName);
    }

    /// <summary>
    /// Picks the own phone with the smallest margin (price - cost) and compares it with the margin
    /// the expected-price curve gives at that cost. Example: cost 100, expected price 300 and price
    /// 150 give 50 / 200 = 0.25, which is at most 0.3, so it wins.
    /// </summary>
    private KeyValuePair<string, string> GetBestCostEfficiency()
    {
        PhoneData bestValue = null;
        foreach (var phone in _thisYearMyPhones)
        {
            if (bestValue == null ||
                phone.price - phone.cost < bestValue.price - bestValue.cost)
            {
                bestValue = phone;
            }
        }

        if (bestValue != null &&
            ((float)bestValue.price - bestValue.cost) /
            (SellCountCalculator.singleton.costToExpectedPrice.Evaluate(bestValue.cost) - bestValue.cost) <= 0.3f)
        {
            _wonAwardIndexes.Add(3);
            return new KeyValuePair<string, string>(bestValue.phoneName, GameManager.singleton.companyName);
        }

        var r = _thisYearPhones[Random.Range(0, _thisYearPhones.Count)];
        return new KeyValuePair<string, string>(r.phoneName, r.companyName);
    }

    /// <summary>
    /// The player's phone gets this award when its margin ratio is at least 1.1 and its
    /// averageScore is below 70% of the expected score for its qualityRatio. For example, cost 100,
    /// expected price 300 and price 330 give 230 / 200 = 1.15. Otherwise the rival picked in
    /// StartConference is named.
    /// </summary>
    private KeyValuePair<string, string> GetWorstPhone()
    {
        foreach (var phone in _thisYearMyPhones)
        {
            var priceRatio = ((float)phone.price - phone.cost) /
                             (SellCountCalculator.singleton.costToExpectedPrice.Evaluate(phone.cost) - phone.cost);
            if (phone != null && priceRatio >= 1.1f &&
                phone.averageScore /
                SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(phone.qualityRatio) < .7f)
            {
                _wonAwardIndexes.Add(5);
                return new KeyValuePair<string, string>(phone.phoneName, GameManager.singleton.companyName);
            }
        }

        return new KeyValuePair<string, string>(_worstPhone.phoneName, _worstPhone.companyName);
    }

    private PhoneSellInfo _worstPhone;

    /// <summary>
    /// The first own phone with qualityRatio of at least 0.95 and averageRate of at least 100 wins.
    /// </summary>
    private KeyValuePair<string, string> GetBestPhone()
    {
        foreach (var phone in _thisYearMyPhones)
        {
            if (phone != null &&
                phone.qualityRatio >= 0.95f &&
                phone.averageRate >= 100)
            {
                _wonAwardIndexes.Add(6);
                return new KeyValuePair<string, string>(phone.phoneName, GameManager.singleton.companyName);
            }
        }

        var r = _thisYearPhones[Random.Range(0, _thisYearPhones.Count)];
        return new KeyValuePair<string, string>(r.phoneName, r.companyName);
    }

    /// <summary>
    /// Finds the richest company by currentMoney across all companies, the player included. The
    /// name goes in Key and Value stays empty, which the setter relies on for its text and
    /// achievement checks.
    /// </summary>
    private KeyValuePair<string, string> GetBestCompany()
    {
        var mostCashCompany = OtherCompanyManager.singleton.companyInfoList
            .OrderByDescending(x => x.currentMoney).First();
        var name = mostCashCompany.isSelf ? GameManager.singleton.companyName : mostCashCompany.name;

        if (mostCashCompany.isSelf)
            _wonAwardIndexes.Add(4);
        return new KeyValuePair<string, string>(name, string.Empty);
    }
}
