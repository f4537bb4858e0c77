/*
 * Keeps the top-bar labels for money, date, fans, research and tokens in step with GameManager
 * events, and opens or closes panels from button–panel pairs set in the Inspector. Start wires the
 * buttons and event handlers and fills the labels once. After that the events drive the labels,
 * while Update moves the money figure toward its latest value and reads keyboard and mouse input.
 * Every panel shown through Show calls PauseGame, and every panel hidden through Switch,
 * ClearShowing or Show's hiding loop calls ResumeGame, with currentShowing tracking which panels
 * are open. Escape, Space, 1, 2 and clicks outside the UI all go through the same toggles and
 * panel methods.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using Beans;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace UI
{
    public class UIManager : SingletonBehaviour<UIManager>
    {
        // ====== Core UI Components ======
        public GameObject closeButton;       // Generic close button for popup panels
        public TextMeshProUGUI money;
        public TextMeshProUGUI date;
        public TextMeshProUGUI fans;
        public TextMeshProUGUI research;
        public TextMeshProUGUI refreshTokens;
        public OfficeBuyData officeBuyData;   // Data for each office tier
        public GameObject sandboxBtn;         // Enter decorating mode

        // ====== Button–Panel Pairing ======
        [Serializable] public struct ButtonItemPair
        {
            public Button     button;       // On-screen button
            public GameObject itemToShow;   // Panel to be toggled / shown
            public bool       disableBefore; // Enabling this panel will hide others
        }

        // List configured in Inspector
        public List<ButtonItemPair> buttonItemPairs;

        // ====== Controls ======
        public PauseMenu   pauseMenu;  // ESC menu
        public Toggle      pauseToggle; // Top-right buttons for pause / play / fast
        public Toggle      playToggle;
        public Toggle      fastToggle;
        /// <summary>
        /// Holds the panels opened through Show and not yet hidden; its count decides whether the
        /// close button stays visible and whether Escape closes panels before anything else.
        /// </summary>
        public HashSet<GameObject> currentShowing = new();   // Panels currently visible

        /// <summary>
        /// Each Show call sets this from thisCanClose; while it is false, a later Show with
        /// disableBefore does not clear the panels already open. ClearShowing(true) resets it to
        /// true.
        /// </summary>
        public bool  canClose = true;        // Currently opened panel can be closed by generic X

        // ====== State ======
        private bool _hotkeyEnabled = true;   // Master enable for shortcut keys
        /// <summary>
        /// Set when the pause toggle turns on, so a second on event does not call PauseGame again;
        /// cleared whenever the toggle turns off.
        /// </summary>
        private bool _isPausedByButton;       // True while user chose to pause
        /// <summary>
        /// _currentMoney is the figure on screen and _targetMoney the latest value from
        /// GameManager; Update moves the first toward the second over fadeSpeed seconds, counted
        /// down by _fadeTimer.
        /// </summary>
        private long _currentMoney;
        private long _targetMoney;
        public float fadeSpeed = 1f;
        private float _fadeTimer;

        // Animated UI Panel  
        public RectTransform menuBg;
        /// <summary>
        /// Slides this panel and its background down to anchored Y -40 over 0.2 seconds; ShowMenu
        /// moves both back to 0.
        /// </summary>
        public void HideMenu()
        {
            (transform as RectTransform)?.DOAnchorPosY(-40f, 0.2f);
            menuBg.DOAnchorPosY(-40f, 0.2f);
        }

        public void ShowMenu()
        {
            (transform as RectTransform)?.DOAnchorPosY( 0f, 0.2f);
            menuBg.DOAnchorPosY(0f, 0.2f);
        }

        // ------------------------------------------------------------------
        // Lifecycle
        // ------------------------------------------------------------------

        private void Start()
        {
            sandboxBtn.SetActive(GameManager.singleton.isSandboxMode);

            // Refresh tooltip text for top-right speed buttons
            pauseToggle.GetComponent<HoverHintUI>().hint = $"{Util.Loc("pause")}[{Util.Loc("space")}]";
            playToggle .GetComponent<HoverHintUI>().hint = $"{Util.Loc("normalSpeed")}[1]";
            fastToggle .GetComponent<HoverHintUI>().hint = $"{Util.Loc("doubleSpeed")}[2]";

            // Register button listeners (used to open / switch panels)
            foreach (var pair in buttonItemPairs)
            {
                // Each foreach iteration has its own pair variable, so every lambda toggles its
                // own panel with its own disableBefore flag.
                pair.button.onClick.AddListener(() => Switch(pair.itemToShow, pair.disableBefore));
            }

            // Subscribe to game events
            GameManager.singleton.onDayPassed        += OnDayPassed;
            GameManager.singleton.onMoneyChanged     += OnMoneyChanged;
            GameManager.singleton.onFanCntChanged    += OnFanCntChanged;
            GameManager.singleton.onResearchCntChanged += OnResearchCntChanged;
            GameManager.singleton.onGameSpeedChanged += OnGameSpeedChanged;
            GameManager.singleton.onRefreshTokenChanged += OnRefreshTokenChanged;

            // Initialize labels
            OnMoneyChanged        (GameManager.singleton.currentMoney,  0);
            // These calls fill the labels once with zero deltas. _currentMoney still starts at 0,
            // so the money call just before this one makes the label count up from 0 to the
            // balance over the first fadeSpeed seconds.
            OnFanCntChanged       (GameManager.singleton.fanCnt,       0);
            OnResearchCntChanged  (GameManager.singleton.researchCnt,  0);
            OnRefreshTokenChanged (GameManager.singleton.refreshTokens,0);
            date.text = GameManager.singleton.currentTime.ToShortDateString();
        }

        // ------------------------------------------------------------------
        // Event Callbacks
        // ------------------------------------------------------------------

        private void OnRefreshTokenChanged(long val, long delta) =>
            refreshTokens.text = $"<sprite=10>{val}";

        // ------------------------------------------------------------------
        // Manual Pause / Speed Control
        // ------------------------------------------------------------------

        public void TogglePause(bool isOn)
        {
            // Turning on pauses at most once per pause. Turning off always calls ResumeGame and
            // clears the flag, whatever caused the pause.
            if (isOn)
            {
                // Prevent re-enter if already paused by button
                if (!_isPausedByButton)
                {
                    _isPausedByButton = true;
                    GameManager.singleton.PauseGame();
                }
            }
            else
            {
                GameManager.singleton.ResumeGame();
                _isPausedByButton = false;
            }
        }

        public void SetGameSpeed(float speed)
        {
            // defaultSpeed always takes the new value, but gameSpeed only changes when it is above
            // 0, so choosing a speed while paused does not unpause the game.
            GameManager.singleton.defaultSpeed = speed;

            // If currently running (not paused), apply immediately
            if (GameManager.singleton.gameSpeed > 0f)
                GameManager.singleton.gameSpeed = speed;
        }

        private void OnGameSpeedChanged()
        {
        }

        private void OnResearchCntChanged(long val, long delta) =>
            research.text = $"<sprite=8 tint>{val}";

        private void OnFanCntChanged(long fanCnt, long delta) =>
            fans.text = $"<sprite=0 tint=1> {fanCnt}";

        private void OnMoneyChanged(long moneyVal, long delta)
        {
            // Restarts the count: the timer refills to fadeSpeed and the target moves, while
            // _currentMoney keeps its on-screen value, so the animation continues from there.
            _fadeTimer = fadeSpeed;
            _targetMoney = moneyVal;
            MoneyChangeUI.singleton.Show(delta);
        }
        
        public void OnDayPassed() =>
            date.text = GameManager.singleton.currentTime.ToShortDateString();

        // ------------------------------------------------------------------
        // Panel Open / Close Logic
        // ------------------------------------------------------------------

        /// <summary>
        /// Show a panel. Visible panels of pairs with <c>disableBefore == false</c>
        /// are hidden first.
        /// </summary>
        public void Show(GameObject newItem, bool disableBefore, bool thisCanClose = true)
        {
            // Opening a panel that is already open does nothing, so PauseGame is not called twice
            // for one panel.
            if (currentShowing.Contains(newItem)) return;

            // ClearShowing(false) hides all open panels but leaves the close button and canClose
            // as they are. It is skipped while the open panel cannot be closed, so the new panel
            // opens on top.
            if (disableBefore && canClose)
                ClearShowing(false);  // Hide everything first

            // Hide other panels that must be disabled
            foreach (var pair in buttonItemPairs)
            {
                // Panels from pairs with disableBefore false are closed whenever any panel is
                // shown, each with one ResumeGame.
                if (!pair.disableBefore && pair.itemToShow.activeSelf)
                {
                    pair.itemToShow.SetActive(false);
                    currentShowing.Remove(pair.itemToShow);
                    GameManager.singleton.ResumeGame();   // Resume if previously paused by that panel
                }
            }

            canClose = thisCanClose;
            // After the panel is added, the close button fades in when canClose && disableBefore
            // holds or when more than one panel is open (&& binds before ||), and fades out
            // otherwise. Example: a disableBefore false panel opened alone gives 0.
            currentShowing.Add(newItem);

            // Show generic close button only when appropriate
            Util.Fade(closeButton, (canClose && disableBefore || currentShowing.Count > 1) ? 1 : 0);

            newItem.SetActive(true);
            // Every Show that gets this far pauses once; the hide paths call ResumeGame once per
            // panel.
            GameManager.singleton.PauseGame();
        }

        /// <summary>
        /// Toggle a panel: show if hidden, hide if already visible.
        /// </summary>
        public void Switch(GameObject newItem, bool disableBefore, bool thisCanClose = true)
        {
            // Closing an open panel resumes once and fades the close button out when it was the
            // last panel; canClose is left unchanged here.
            if (currentShowing.Contains(newItem))
            {
                newItem.SetActive(false);
                currentShowing.Remove(newItem);
                GameManager.singleton.ResumeGame();
                if (currentShowing.Count == 0) Util.Fade(closeButton, 0);
            }
            else
            {
                Show(newItem, disableBefore, thisCanClose);
            }
        }

        /// <summary>
        /// Hide every panel currently on screen.
        /// </summary>
        public void ClearShowing(bool hideBtn = true)
        {
            // Calls ResumeGame once for each panel being hidden, then empties the set after the
            // loop, because removing items inside the foreach would break the enumeration.
            foreach (var go in currentShowing) {
                go.SetActive(false);
                GameManager.singleton.ResumeGame();
            }
            currentShowing.Clear();
            // With hideBtn false, as Show uses it, the close button and canClose keep their state
            // because a new panel is about to open.
            if (hideBtn)
            {
                Util.Fade(closeButton, 0);
                canClose = true;
            }
        }

        // ------------------------------------------------------------------
        // Hotkeys & Input
        // ------------------------------------------------------------------

        /// <summary>Enable or disable all keyboard hot-key handling.</summary>
        public void ToggleHotkey(bool hotEnable) => _hotkeyEnabled = hotEnable;

        private void Update()
        {
            if (_currentMoney != _targetMoney)
            {
                // Each frame lerps from the value already shown, with t rising from 0 as the timer
                // runs down, then rounds up. Example: shown 1000, target 2000, fadeSpeed 1, timer
                // 0.5 gives t 0.5 and 1500. Rounding up can leave a falling figure just above the
                // target until the timer ends.
                _currentMoney = (long)Mathf.Ceil(Mathf.Lerp(_currentMoney, _targetMoney,1-_fadeTimer/fadeSpeed));
                _fadeTimer -= Time.deltaTime;
                // Once the timer passes 0 the figure snaps to the target, and the inequality check
                // above stops the animation.
                if (_fadeTimer <= 0) _currentMoney = _targetMoney;
                money.text = $"<sprite=0> {_currentMoney:n0}";
            }
            
            
            // Escape closes one thing per press, in this order: pause menu, open panels, history
            // news, decorating mode, global stats. When none of them is open, it opens the pause
            // menu.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // While the inspiration UI is open, Escape does nothing here.
                if (EmployeeInspirationManager.singleton.inspireUI.activeInHierarchy) return;
                
                // Prioritize interface that is currently showing
                if (pauseMenu.gameObject.activeSelf)
                {
                    pauseMenu.Hide();
                }
                else if (currentShowing.Count > 0)
                {
                    ClearShowing(true);
                }
                else if (HistoryNewsUI.singleton && HistoryNewsUI.singleton.gameObject.activeSelf)
                {
                    HistoryNewsUI.singleton.Hide();
                }
                else if (DecorationManager.singleton.isDecorating)
                {
                    DecorationManager.singleton.StopDecorating();
                }
                else
                {
                    // Most common: put ESC menu after decorating
                    if(EmployeeStatUI.isGlobalStatShowing) EmployeeStatUI.HideGlobalStat();
                    else pauseMenu.Show();
                }
            }

            if (_hotkeyEnabled)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    // When paused, Space restores the previous speed: fast if defaultSpeed is
                    // above 1, otherwise normal. When running, it switches to pause.
                    if (pauseToggle.isOn)
                    {
                        if (GameManager.singleton.defaultSpeed > 1)
                            fastToggle .isOn = true;
                        else
                            playToggle .isOn = true;
                    }
                    else pauseToggle.isOn = true;
                }

                if (Input.GetKeyDown(KeyCode.Alpha1)) playToggle.isOn = true;
                if (Input.GetKeyDown(KeyCode.Alpha2)) fastToggle.isOn = true;

                // ------------------------------------------------------------------
                // Click outside to auto-close hidden-priority panels
                // ------------------------------------------------------------------
                if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject())
                {
                    // A left-button release that is not over any UI element closes every open
                    // panel from a pair with disableBefore false. It goes through Switch, so each
                    // closed panel resumes the game and updates the close button.
                    foreach (var pair in buttonItemPairs)
                    {
                        if (!pair.disableBefore && pair.itemToShow.activeSelf)
                            Switch(pair.itemToShow, disableBefore: false);   // Close it
                    }
                }
            }
        }
    }
}
