/*
 * Shows a floating "current/unlocked" counter for one floor texture changer and keeps it over that
 * changer's screen position every frame. Init must run before Update, because Update reads the
 * changer that Init stores. Previous and Next move the changer's index by one and then redraw the
 * counter. Close only hides the panel.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class FloorTextureChangeUI : MonoBehaviour
    {
        public TextMeshProUGUI text;

        private FloorTextureChanger _floorTextureChanger;

        public void Init(FloorTextureChanger floorTextureChanger)
        {
            gameObject.SetActive(true);
            transform.SetParent(CanvasManager.singleton.transform, false);
            _floorTextureChanger = floorTextureChanger;
            // currentIndex is zero-based, so index 0 with 4 unlocked floors shows as "1/4".
            text.text = string.Format("{0}/{1}", _floorTextureChanger.currentIndex + 1,
                DecorationManager.singleton.unlockedFloorCnt);
            transform.position = CanvasManager.singleton.WorldPosToCanvasPos(_floorTextureChanger.transform.position);
        }

        public void PreviousClicked()
        {
            // The counter is rebuilt after AddIndex so that it shows whatever index the changer
            // ends up on.
            _floorTextureChanger.AddIndex(-1);
            text.text = string.Format("{0}/{1}", _floorTextureChanger.currentIndex + 1,
                DecorationManager.singleton.unlockedFloorCnt);
        }


        public void NextClicked()
        {
            _floorTextureChanger.AddIndex(1);
            text.text = string.Format("{0}/{1}", _floorTextureChanger.currentIndex + 1,
                DecorationManager.singleton.unlockedFloorCnt);
        }

        private void Update()
        {
            transform.position = CanvasManager.singleton.WorldPosToCanvasPos(_floorTextureChanger.transform.position);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
