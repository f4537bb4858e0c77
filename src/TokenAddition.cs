/*
 * Once a month, on the configured day, spawns a pooled contribution bubble carrying amount tokens.
 */
using UnityEngine;

public class TokenAddition : MonoBehaviour
{
    public int dayToGain = 1;
    public int amount = 1;
    
    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
    }
    
    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        // A day past the end of a month, such as 31, never matches in shorter months.
        if (GameManager.singleton.currentTime.Day == dayToGain)
        {
            ObjectPooler.SharedInstance.GetPooledObject(1).GetComponent<UI.ContributeBubbleUI>().Init(transform, 10, amount, null, true);
        }
    }
}
