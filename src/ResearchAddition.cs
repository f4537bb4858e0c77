/*
 * On the day of each month equal to dayToGain, takes a bubble from pool 1 and initialises it at
 * this object with amount; the day subscription is removed on destroy.
 */
using UnityEngine;

public class ResearchAddition : MonoBehaviour
{
    public int dayToGain = 1;
    public int amount = 1;

    void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        if (GameManager.singleton.currentTime.Day == dayToGain)
        {
            var bubble = ObjectPooler.SharedInstance.GetPooledObject(1).GetComponent<UI.ContributeBubbleUI>();
            bubble.Init(transform, 8, amount, null, true);
        }
    }
}
