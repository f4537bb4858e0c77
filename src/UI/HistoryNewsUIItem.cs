/*
 * Fills one news history row with the entry's message and its integer-stored date, which
 * Util.ParseIntDate converts and the row shows as a short date.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class HistoryNewsUIItem : MonoBehaviour
    {
        public TextMeshProUGUI date;
        public TextMeshProUGUI msg;

        public void Init(NewsManager.New newItem)
        {
            date.text = Util.ParseIntDate(newItem.date).ToShortDateString();
            msg.text = newItem.message;
        }
    }
}
