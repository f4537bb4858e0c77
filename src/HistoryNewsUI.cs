/*
 * Shows history news one year per page. Show pauses the game and camera, starts at the current
 * year and renders. The page buttons call AddLedgerYear, which keeps the year between the start
 * and current years and renders again. Refresh reuses the item views already under container,
 * instantiates more only when it runs short, and deactivates the rest. Hide undoes the pause and
 * camera lock.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HistoryNewsUI : SingletonBehaviour<HistoryNewsUI>
{
    public GameObject empty;
    public Transform container;

    private int _year;

    public HistoryNewsUIItem uiItem;
    public TextMeshProUGUI year;

    public Button leftPage;
    public Button rightPage;

    public void Show()
    {
        CameraManager.singleton.DisableMovement();
        GameManager.singleton.PauseGame();

        _year = GameManager.singleton.currentTime.Year;

        transform.ShowBounced();
        Refresh();
    }

    private void Refresh()
    {
        year.text = _year.ToString();

        leftPage.interactable = _year > GameManager.singleton.startTime.Year;
        rightPage.interactable = _year < GameManager.singleton.currentTime.Year;

        var historyNews = NewsManager.singleton.historyNews;

        var index = 0;
        for (var i = 0; i < historyNews.Count; i++)
        {
            var item = historyNews[i];
            // Integer division by 10000 takes the year part of a date held as a whole number, so
            // 20230415 gives 2023; earlier years are skipped.
            if (item.date / 10000 >= _year)
            {
                if (item.date / 10000 > _year)
                {
                    // Stopping at the first later year relies on historyNews being in ascending
                    // date order.
                    break;
                }

                // Children are reused by position, so the pool only ever grows to the largest year
                // shown so far.
                if (container.childCount > index)
                {
                    var instantiated = container.GetChild(index).GetComponent<HistoryNewsUIItem>();
                    instantiated.Init(item);
                    instantiated.gameObject.SetActive(true);
                }
                else
                {
                    var instantiated = Instantiate(uiItem, container);
                    instantiated.Init(item);
                    instantiated.gameObject.SetActive(true);
                }
                index++;
            }
        }

        // Hides the views left over from a year that had more entries.
        for (var i = index; i < container.childCount; i++)
        {
            container.GetChild(i).gameObject.SetActive(false);
        }
        
        empty.SetActive(index <= 0);
    }

    public void Hide()
    {
        CameraManager.singleton.EnableMovement();
        GameManager.singleton.ResumeGame();

        transform.HideTween();
    }
    
    public void AddLedgerYear(int delta)
    {
        _year += delta;
        // With a start year of 2020 and a current year of 2023, adding 1 to 2023 stays at 2023 and
        // the page is simply drawn again.
        _year = Mathf.Clamp(_year, GameManager.singleton.startTime.Year, GameManager.singleton.currentTime.Year);
        Refresh();
    }
}
