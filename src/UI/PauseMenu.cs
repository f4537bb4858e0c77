/*
 * A pause screen that stops the game and the camera while it is active. Show brings it to the
 * front, clears other shown UI and activates it. OnEnable and OnDisable pause or resume the game
 * and lock or unlock the camera, so those effects follow the active state whatever changes it.
 * Hide first closes an open settings menu, so a second call is needed to close the pause menu
 * itself.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace UI
{
    public class PauseMenu : SingletonBehaviour<PauseMenu>
    {
        public SettingsMenu settingsMenu;
        public GameObject cheatCodeButton;
        
        public void Show()
        {
            // As the last sibling it draws above the others under the same parent.
            transform.SetAsLastSibling();
            UIManager.singleton.ClearShowing(true);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            // The settings menu counts as open while its x scale is above zero.
            if (settingsMenu.transform.localScale.x > 0)
            {
                settingsMenu.Hide();
                return;
            }
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            CameraManager.singleton.DisableMovement();
            GameManager.singleton.PauseGame();
        }
        
        void OnDisable()
        {
            // The cheat code button is hidden every time the menu closes.
            cheatCodeButton.SetActive(false);
            CameraManager.singleton.EnableMovement();
            GameManager.singleton.ResumeGame();
        }

        public void GiveUp()
        {
            Hide();
            // Hide runs before bankruptcy. If settings are open, Hide only closes them and the
            // pause menu stays active.
            GameManager.singleton.ForceBankrupt();
        }

        public void AddWishlist(string utm)
        {
            // The reward starts only for utm "getToken" when the "wishlistAdded" key is not
            // stored. The page opens in every case.
            if (utm == "getToken" && !Util.HasKey("wishlistAdded"))
            {
                GetTokenDelayed().Forget();
            }
            Util.OpenSteamPage(utm);
        }

        async UniTask GetTokenDelayed()
        {
            // The key is set before the 3000 ms wait, so a second call during the wait does not
            // start another reward.
            Util.SetInt("wishlistAdded", 1);
            await UniTask.Delay(3000);
            MessageUI.singleton.ShowMessage(Util.Loc("wishlistGot"), 15);
            // Ten refresh tokens are added after the message is shown.
            GameManager.singleton.refreshTokens += 10;
        }
    }
}
