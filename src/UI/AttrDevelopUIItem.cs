/*
 * Shows one attribute development task. Init binds the task and resets the bar. Each game day
 * updates the bar from task.progress and destroys this object once the task is no longer in
 * TaskManager's ongoing list. FixedUpdate watches the develop score and punches the text when it
 * changes.
 */
using System;
using Beans;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
public class AttrDevelopUIItem : SingletonBehaviour<AttrDevelopUIItem>
{
    public TaskData task;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI nameText;
    public Image progress;
    public TextMeshProUGUI progressText;
    
    public void Init(TaskData vTaskData)
    {
        task = vTaskData;
        nameText.text = vTaskData.attrDevelopData.name;
        progress.fillAmount = 0;
        _score = 0;
    }
    
    /// <summary>
    /// Last score shown. Init resets it to 0 so the first nonzero score triggers an update.
    /// </summary>
    private int _score;

    void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    void OnDayPassed()
    {
        progress.fillAmount = task.progress;
        // Fill is shown as a whole percent, e.g. 0.456 becomes 46%.
        progressText.text = $"{progress.fillAmount*100:0}%";
        if (!TaskManager.singleton.onGoingTasks.Contains(task))
        {
            Destroy(gameObject);
        }
    }

    void UpdateScore(TextMeshProUGUI text, int score)
    {
        text.text = score.ToString();
        // Scale is reset and running tweens killed before each punch, so an interrupted punch
        // cannot leave the text at an odd size.
        text.transform.localScale = Vector3.one;
        text.transform.DOKill();
        text.transform.DOPunchScale(Vector3.one, 0.2f);
    }

    void FixedUpdate()
    {
        if (task == null) return;
        if (task.attrDevelopData.developScore != _score)
        {
            _score = task.attrDevelopData.developScore;
            UpdateScore(scoreText, _score);
        }
    }
}
}
