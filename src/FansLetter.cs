/*
 * The fan letter popup. Show puts the letter's text up and remembers what to do when the player
 * closes it; Close (the letter's button) hides it and then runs that. A letter that arrives while
 * another is open waits and is shown after the open one is closed.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FansLetter : SingletonBehaviour<FansLetter>
{
    public TextMeshProUGUI letterText;

    private readonly Queue<KeyValuePair<string, Action>> _waiting = new();
    private Action _onClosed;
    private bool _showing;

    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }

    public void Show(string text, Action onClosed)
    {
        if (_showing)
        {
            _waiting.Enqueue(new KeyValuePair<string, Action>(text, onClosed));
            return;
        }

        _showing = true;
        _onClosed = onClosed;
        letterText.text = text;
        Util.ShowBounced(transform);
    }

    public void Close()
    {
        if (!_showing) return;

        _showing = false;
        gameObject.SetActive(false);
        var onClosed = _onClosed;
        _onClosed = null;
        onClosed?.Invoke();

        if (_waiting.Count > 0)
        {
            var next = _waiting.Dequeue();
            Show(next.Key, next.Value);
        }
    }
}
