/*
 * Runs a scrolling news ticker fed by a queue. Show queues text and also records it with the
 * current date in historyNews, which Save and Load persist. Each game day, OnDayPassed steps
 * through the scheduled news array and shows the entries that have just become due. Update
 * dequeues one message into an idle ticker at startPos. While the ticker is showing, Update
 * scrolls the text left at scrollSpeed times game speed and stops the run once the right edge
 * reaches endPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using ToolBox.Serialization;
using TMPro;
using UnityEngine;

public class NewsManager : SingletonBehaviour<NewsManager>
{
    public TextMeshProUGUI newsText;
    private Queue<string> _newsQueue = new Queue<string>();
    private bool _isShowing;
    public float startPos = 250;
    public float endPos = -250;
    public float scrollSpeed = 100f;
    private float rightPos => newsText.rectTransform.anchoredPosition.x + newsText.rectTransform.rect.width;

    [Serializable]
    public struct New
    {
        public string message;
        public int date;
    }

    public New[] news;
    private int _currentNewIndex;
    private int _currentExtraIndex;
    private DateTime newsDate => Util.ParseIntDate(news[_currentNewIndex].date);

    public List<New> historyNews = new List<New>();

    public void Show(string text, bool checkExtra = false)
    {
        _newsQueue.Enqueue(text);
        historyNews.Add(new New()
        {
            date = Util.DateToInt(GameManager.singleton.currentTime),
            message = text
        });
    }

    public void SetVisible(bool visible)
    {
        Util.Fade(gameObject, visible ? 1 : 0);
    }

    public void Save()
    {
        DataSerializer.Save("historyNews", historyNews);
    }

    public void Load()
    {
        historyNews = DataSerializer.Load("historyNews", historyNews);
    }

    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDayPassed()
    {
        // Skips entries that were due a day or more ago, e.g. after loading a later save, so only
        // the latest day's news is shown; the index only moves forward, so entries need to be in
        // date order.
        while (_currentNewIndex < news.Length && newsDate <= GameManager.singleton.currentTime.AddDays(-1))
        {
            _currentNewIndex++;
        }

        if (_currentNewIndex >= news.Length)
            return;

        while (_currentNewIndex < news.Length && newsDate <= GameManager.singleton.currentTime)
        {
            Show(LocalizationManager.Localize(news[_currentNewIndex].message));
            _currentNewIndex++;
        }
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    // Update is called once per frame
    private void Update()
    {
        if (_isShowing)
        {
            // Messages are appended only while the text's right edge is still beyond startPos;
            // once the tail has scrolled in, new messages wait for the next run.
            if (_newsQueue.Count > 0 && rightPos > startPos)
            {
                newsText.text += "     " + _newsQueue.Dequeue();
            }

            newsText.rectTransform.anchoredPosition += Vector2.left * (scrollSpeed * Time.deltaTime * GameManager.singleton.gameSpeed);
            if (rightPos <= endPos)
                _isShowing = false;
        }
        else
        {
            if (_newsQueue.Count > 0)
            {
                newsText.text = _newsQueue.Dequeue();
                newsText.rectTransform.anchoredPosition = new Vector2(startPos, 0);
                _isShowing = true;
            }
        }
    }
}
