/*
 * Single modal dialog. Show fills the title, message and buttons, stores the confirm and cancel
 * callbacks and pauses the game. Hide resumes the game, deactivates the object and then runs one
 * of the stored callbacks.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : SingletonBehaviour<Dialog>
{
    public Material blurMat;
    
    public TextMeshProUGUI titleTxt;
    public TextAnimator msgTxt;
    public TextMeshProUGUI btnTxt;

    private Action _onConfirmed;

    public TextMeshProUGUI cancel;
    public GameObject cancelBtn;
    
    public Image bg;

    public GameObject[] characters;

    private bool _showing;
    private Action _onCanceled;
    public bool isShowing => _showing;

    protected override void Awake()
    {
        base.Awake();
        // Hidden at start; activeSelf later tells Show whether a dialog is already open.
        gameObject.SetActive(false);
    }

    public void Show(string title, string txt, string confirmText, Action onConfirmed = null, string cancelText = null, Action onCancel = null, bool blur = true, int characterIndex = -1, int highlightBtnIndex = -1)
    {
        // Old callbacks are cleared first; the new ones are stored at the end.
        _onConfirmed = _onCanceled = null;
        if (characters != null)
        {
            for (var i = 0; i < characters.Length; i++)
            {
                // characterIndex -1, the default, hides all characters.
                characters[i].SetActive(i == characterIndex);
            }
        }

        bg.material = blur ? blurMat : null;
        bg.color = blur ? Color.white : Color.clear;
        
        if (gameObject.activeSelf)
        {
            // An already-open dialog is logged with a stack trace, then overwritten by this one.
            Debug.LogError("dialog is already showing. title: " + titleTxt.text + ", txt: " + msgTxt.text+", "+Environment.StackTrace);
        }

        if (cancelText != null)
        {
            cancel.text = cancelText;
            cancelBtn.SetActive(true);
        }
        else
        {
            cancelBtn.SetActive(false);
        }
        
        gameObject.SetActive(true);
        Util.Fade(gameObject, 1, 0.2f);
        
        
        // Pauses only when no dialog was showing, matching the single ResumeGame call in Hide.
        if (!_showing && GameManager.singleton)
        {
            GameManager.singleton.PauseGame();
        }
        titleTxt.text = title;
        msgTxt.text = txt;
        btnTxt.text = confirmText;
        // highlightBtnIndex 0 selects the confirm button, 1 the cancel button; -1 leaves both plain.
        if (highlightBtnIndex >= 0)
        {
            (highlightBtnIndex == 0 ? btnTxt.gameObject : cancelBtn).GetComponentInParent<Button>()?.Select();
        }
        _onConfirmed = onConfirmed;
        _onCanceled = onCancel;
        _showing = true;
    }

    public void Hide(bool confirm = true)
    {
        if (GameManager.singleton)
        {
            GameManager.singleton.ResumeGame();
        }
        _showing = false;
        gameObject.SetActive(false);
        if (characters != null)
        {
            for (var i = 0; i < characters.Length; i++)
            {
                characters[i].SetActive(false);
            }
        }

        // The callback runs after the dialog is hidden and _showing is false, so it can open a new
        // dialog, which pauses again.
        if (confirm)
        {
            _onConfirmed?.Invoke();
        }
        else
        {
            _onCanceled?.Invoke();
        }
    }
}
