/*
 * Reveals TMP text one character at a time, with an optional beep sound. A mouse click shows the
 * whole text, and isComplete tells callers when the text has finished. SetText restarts the
 * reveal, and Update moves it forward one step per frame at most.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class TextAnimator : MonoBehaviour
{
    [FormerlySerializedAs("text")] public TMP_Text tmp;
    public float speed = 150f;
    public bool sound = true;
    public float soundFreq = 0.1f;

    private float _timer;
    private int _currentIndex;
    private StringBuilder _txtBuilder = new StringBuilder();
    private float _soundTimer;

    /// <summary>
    /// Also true before any text is set, since both values are zero.
    /// </summary>
    public bool isComplete => _currentIndex >= _txtBuilder.Length;

    public string text
    {
        get => tmp.text;
        set => SetText(value);
    }

    private void Reset()
    {
        tmp = GetComponent<TMP_Text>();
    }

    void Start()
    {
        if (tmp.text.Length > 0)
            SetText(tmp.text);
    }

    public void SetText(string txt)
    {
        // Blanks the display so that only revealed characters appear from the next Update.
        tmp.text = string.Empty;
        _txtBuilder.Clear();
        _txtBuilder.Append(txt);
        _currentIndex = 0;
        _timer = 0f;
        _soundTimer = 0f;
    }

    public void ForceComplete()
    {
        tmp.text = _txtBuilder.ToString();
        _currentIndex = _txtBuilder.Length;
    }

    void Update()
    {
        if (_currentIndex >= _txtBuilder.Length)
            return;

        // Beeps at most once per soundFreq seconds, with the pitch varied between 0.9 and 1.1.
        if (sound && _soundTimer <= 0)
        {
            _soundTimer = soundFreq;
            if (SoundEffectsManager.singleton)
                SoundEffectsManager.singleton.beep.Play(Random.Range(0.9f, 1.1f));
        }

        _soundTimer -= Time.deltaTime;

        // A click skips ahead only after three characters have been shown.
        if (_currentIndex >= 3 && Input.GetMouseButtonDown(0))
        {
            ForceComplete();
            return;
        }

        if (_timer > 0f)
            _timer -= Time.deltaTime;

        if (_timer <= 0f)
        {
            if (_txtBuilder[_currentIndex] == '<')
            {
                // A '<' jumps past its closing '>' to pass over a rich-text tag whole (one
                // character when none follows).
                var tagEnd = _txtBuilder.ToString().IndexOf('>', _currentIndex);
                _currentIndex = tagEnd < 0 ? _currentIndex + 1 : tagEnd + 1;
            }
            else
            {
                _currentIndex++;
            }
            // At most one step per frame, so at speed 150 a low frame rate limits the reveal.
            _timer = 1f / speed;
            // The unrevealed part is drawn fully transparent, so it still takes up space and line
            // wrapping does not shift.
            tmp.text = _txtBuilder.ToString(0, _currentIndex) + "<color=#00000000>" +
                       _txtBuilder.ToString(_currentIndex, _txtBuilder.Length - _currentIndex) + "</color>";
        }
    }
}
