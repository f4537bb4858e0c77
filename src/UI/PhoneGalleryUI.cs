/*
 * Pages through PhoneGalleryManager's phoneParams with a fixed set of item cards. On page p, slot
 * i shows element p*N+i, where N is the card count, and cards past the list's end are hidden.
 * Refresh runs on enable and after each page change, and it updates both buttons and the empty
 * label. _page is kept across closing and reopening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class PhoneGalleryUI : MonoBehaviour
    {
        public GameObject emptyText;
        public PhoneGalleryItemUI[] phoneGalleryItemUis;
        public Button previousButton;
        public Button nextButton;

        private int _page;

        /// <summary>
        /// Reset is an editor callback, and it collects the child cards including inactive ones.
        /// </summary>
        void Reset()
        {
            phoneGalleryItemUis = GetComponentsInChildren<PhoneGalleryItemUI>(true);
        }

        public void NextPage()
        {
            // With 4 cards and 9 phones, page 1 gives 2*4=8 < 9, so paging on is allowed and page
            // 2 shows only index 8. On page 2, 12 >= 9 stops it.
            if ((_page + 1) * phoneGalleryItemUis.Length >= PhoneGalleryManager.singleton.phoneParams.Count)
            {
                return;
            }

            _page++;
            Refresh();
            nextButton.interactable = (_page + 1) * phoneGalleryItemUis.Length < PhoneGalleryManager.singleton.phoneParams.Count;
        }

        public void PreviousPage()
        {
            if (_page <= 0)
            {
                return;
            }

            _page--;
            Refresh();
            previousButton.interactable = _page > 0;
        }

        public void Show()
        {
            UIManager.singleton.Switch(gameObject, true, true);
        }

        public void Close()
        {
            UIManager.singleton.ClearShowing(true);
        }

        void OnEnable()
        {
            Refresh();
        }

        void Refresh()
        {
            var phoneParams = PhoneGalleryManager.singleton.phoneParams;
            for (int i = 0; i < phoneGalleryItemUis.Length; i++)
            {
                // With 4 cards on page 2, slot 1 shows element 9.
                var current = _page * phoneGalleryItemUis.Length + i;
                if (phoneParams.Count > current)
                {
                    phoneGalleryItemUis[i].gameObject.SetActive(true);
                    phoneGalleryItemUis[i].Init(phoneParams[current]);
                }
                else
                {
                    phoneGalleryItemUis[i].gameObject.SetActive(false);
                }
            }
            previousButton.interactable = _page > 0;
            nextButton.interactable = (_page + 1) * phoneGalleryItemUis.Length < phoneParams.Count;
            // The empty label shows only when there are no phones at all, whatever the page.
            emptyText.SetActive(phoneParams.Count <= 0);
        }
    }
}
