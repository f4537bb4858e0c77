/*
 * Shows a chat bubble over the employee on in-game day ticks. A countdown of days, redrawn after
 * each attempt, gates each try, and a probability curve over the headcount decides whether the
 * employee actually talks. The line comes from the working or bored pool, and the bubble scales
 * in, then scales out after a random number of days. The day handler is subscribed in Start and
 * removed in OnDestroy.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class EmployeeChatManager : MonoBehaviour
{
    public Employee employee;
    public TextMeshPro chatText;

    private string[] workingChats => ChatDatabase.singleton.workingChats;
    private string[] boredChats => ChatDatabase.singleton.boredChats;

    private AnimationCurve talkProbByEmpCnt => ChatDatabase.singleton.talkProbByEmpCnt;

    private Vector2Int talkTimerRange => ChatDatabase.singleton.talkTimerRange;
    private Vector2Int showDurationRange => ChatDatabase.singleton.showDurationRange;

    private int _timer;
    private int _showTimer;

    private void Reset()
    {
        employee = GetComponent<Employee>();
    }

    void Start()
    {
        // Adding 1 makes talkTimerRange.y inclusive for the int Range, for example 3 to 5 days.
        _timer = Random.Range(talkTimerRange.x, talkTimerRange.y + 1);
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        if (_showTimer > 0)
        {
            _showTimer--;

            // Scaling to zero hides the bubble once its days run out.
            if (_showTimer <= 0)
            {
                transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
            }
        }

        if (--_timer <= 0)
        {
            // The countdown is redrawn before the probability check, so a failed roll still waits
            // a full interval.
            _timer = Random.Range(talkTimerRange.x, talkTimerRange.y + 1);

            if (Random.Range(0f, 1f) > talkProbByEmpCnt.Evaluate(EmployeeManager.singleton.hiredEmployees.Count))
                return;
            // Working lines need both a task and a positive workStateMultiplier. Otherwise a bored
            // line is chosen.
            if (employee.haveTask && employee.workStateMultiplier > 0)
            {
                chatText.text = LocalizationManager.Localize(workingChats[Random.Range(0, workingChats.Length)]);
            }
            else
            {
                chatText.text = LocalizationManager.Localize(boredChats[Random.Range(0, boredChats.Length)]);
            }

            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

            // A new line can replace a bubble that is still showing, and this restarts its display
            // days.
            _showTimer = Random.Range(showDurationRange.x, showDurationRange.y + 1);
        }
    }
}
