/*
 * Ends the demo at a fixed in-game date. A toast gives warning on one earlier day. Once the date
 * is reached, the game pauses and the demo panel is brought to the front. Both the day handler and
 * Update can open the panel, and _shown stops it from opening twice. The panel offers a save and
 * quit, or a community link chosen by language.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UI;
using UnityEngine;

namespace DefaultNamespace
{
    public class DemoLimiter : SingletonBehaviour<DemoLimiter>
    {
        public TextMeshProUGUI communityText;
        public TextMeshProUGUI demoText;

        public GameObject demoUI;

        private bool _shown;

        private void Start()
        {
            GameManager.singleton.onDayPassed += OnDayPassed;
            demoText.text = Util.Loc("thankPlay");
            communityText.text = LocalizationManager.Language == "简体中文" ? "加入QQ群" : "Join Discord";
        }

        private void OnDestroy()
        {
            GameManager.singleton.onDayPassed -= OnDayPassed;
        }

        public void BackToMenu()
        {
            SaveManager.singleton.SaveAndQuit();
        }

        public void JoinCommunity()
        {
            if (LocalizationManager.Language == "简体中文")
            {
                Application.OpenURL("https://community.example/qq-group");
            }
            else
            {
                Application.OpenURL("https://community.example/discord-invite");
            }
        }

        private bool IsComplete()
        {
            // Year and day of year are tested separately, so 2 January 2015 and every later day of
            // that year pass, while 1 January of any year does not.
            return GameManager.singleton.currentTime.Year >= 2015 && GameManager.singleton.currentTime.DayOfYear >= 2;
        }

        private void Update()
        {
            if (GameManager.singleton.gameSpeed > 0f && IsComplete())
            {
                if (!_shown)
                {
                    _shown = true;
                    GameManager.singleton.PauseGame();
                    demoUI.transform.SetAsLastSibling();
                    demoUI.SetActive(true);
                }

                // This runs every frame while the date is complete and the speed is above zero, so
                // any later attempt to resume is undone at once.
                GameManager.singleton.PauseGame();
            }
        }

        private void OnDayPassed()
        {
            if (GameManager.singleton.currentTime.Year == 2014
                && GameManager.singleton.currentTime.Month == 9
                && GameManager.singleton.currentTime.Day == 1)
            {
                Toast.instance.Show(Util.Loc("demoAboutComplete", 4), 10);
            }

            if (!_shown && IsComplete())
            {
                _shown = true;
                GameManager.singleton.PauseGame();
                demoUI.transform.SetAsLastSibling();
                demoUI.SetActive(true);
            }
        }
    }
}
