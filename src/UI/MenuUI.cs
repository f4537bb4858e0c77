/*
 * Runs the main menu. On Start it loads the Steam avatar as the company logo when no custom logo
 * is saved, applies the saved resolution, window mode and quality, fills the credits, and keeps
 * the research point label up to date through Util.onResearchChanged. Buttons open the continent,
 * map and company info panels, start the game behind a loading screen, erase all saved data, or
 * quit.
 */
using Beans;
using Cysharp.Threading.Tasks;
using ScriptableObjects;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI
{
    public class MenuUI : SingletonBehaviour<MenuUI>
    {
        public PerkData perkData;
        public LogoManager logoManager;
        public TextAsset credit;
        public TMPro.TextMeshProUGUI creditText;
        public TMPro.TextMeshProUGUI researchText;
        public GameObject companyInfoUI;
        public GameObject continentUI;
        public GameObject mapUI;
        public ContinentData continentData;

        private void Start()
        {
            if (!Util.HasKey("CustomLogo"))
            {
                // The avatar is fetched only while the Steam client is valid, and the task is not
                // awaited.
                if (Steamworks.SteamClient.IsValid)
                {
                    logoManager.LoadAvatarAsCustomLogo().Forget();
                }
            }

            //set resolution
            var resolution = Util.GetInt("resolution", -1);
            // A stored mode of 0, or no stored value, means a full-screen window; any other value
            // means windowed.
            var fullScreen = Util.GetInt("fullScreenMode", 0) == 0 ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            if (resolution != -1)
            {
                // A saved index beyond the current resolution list falls back to the current
                // screen resolution.
                var resolutions = Util.GetResolutions();
                var res = (resolution == -1 || resolution >= resolutions.Length)
                    ? Screen.currentResolution
                    : resolutions[resolution];
                Screen.SetResolution(res.width, res.height, fullScreen);
            }
           

            // The window mode is applied even when no resolution is saved.
            Screen.fullScreenMode = fullScreen;
            
            
            if (Util.HasKey("graphics"))
            {
                // The quality level is left unchanged unless a level was saved.
                QualitySettings.SetQualityLevel(Util.GetInt("graphics", 2));
            }


            creditText.text = credit.text;
            // Removed again in OnDestroy, so the label stops listening when the menu is gone.
            Util.onResearchChanged += OnResearchChanged;
            researchText.text = string.Format("<sprite=8> {0}", Util.GetInt("researchPoint", 0));
        }

        public void AddToWishlist()
        {
            Util.OpenSteamPage("start");
        }

        private void OnDestroy()
        {
            Util.onResearchChanged -= OnResearchChanged;
        }

        public void OpenLink(string url)
        {
            Application.OpenURL(url);
        }

        public void EditCompanyInfo()
        {
            companyInfoUI.SetActive(true);
        }

        public void StartGame(bool isNewGame)
        {
            if (!isNewGame)
            {
                // When continuing a game, the tutorial runs only if the "hasTutorial" key was
                // saved; for a new game the flag is left as it is.
                TutorialManager.enable = DataSerializer.HasKey("hasTutorial");
            }

            LoadingScreen.singleton.Show();
            // Loading waits one second so that the loading screen is shown first.
            Invoke(nameof(LoadScene), 1f);
        }

        public void QuitGame()
        {
            Application.Quit();
        }


        private void LoadScene()
        {
            // Loads build index 1 asynchronously in the default single mode, which unloads the
            // menu scene.
            SceneManager.LoadSceneAsync(1);
        }

        private void Update()
        {
        }

        private void OnResearchChanged(int research)
        {
            researchText.text = string.Format("<sprite=8> {0}", research);
        }

        public void ShowDeletePrefDialog()
        {
            Dialog.singleton.Show(Util.Loc("clearPref"), Util.Loc("sureClear"), Util.Loc("clearPref"), DeletePref,
                Util.Loc("nope"));
        }

        public void DeletePref()
        {
            // Clears both PlayerPrefs and the serializer's store, then redraws the research label,
            // which reads the fallback 0 once the key is gone.
            PlayerPrefs.DeleteAll();
            DataSerializer.DeleteAll2();
            researchText.text = string.Format("<sprite=8> {0}", Util.GetInt("researchPoint", 0));
        }

        public void ChooseContinent()
        {
            continentUI.SetActive(true);
        }

        public void ChooseMap()
        {
            mapUI.SetActive(true);
        }
    }
}
