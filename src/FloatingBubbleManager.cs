/*
 * Once per in-game day, may show a floating bubble tied to a randomly picked ongoing task. The
 * bubble's target amount is capped by a curve over the hired staff's summed ability. The handler
 * stays subscribed to GameManager.onDayPassed for the object's lifetime.
 */
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class FloatingBubbleManager : MonoBehaviour
{
    public AnimationCurve maxAmountByEmpAbility;
    public FloatingBubbleUI bubble;
    public float appearProbability = 0.1f;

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
        if (TaskManager.singleton.onGoingTasks.Count <= 0) return;
        // The task is picked before the probability roll, so the pick also happens on days when no
        // bubble appears.
        var randomTask = Util.GetRandomElement(TaskManager.singleton.onGoingTasks);
        if (!bubble.isActive && Random.value <= appearProbability)
        {
            var targetAmount =
                (int)maxAmountByEmpAbility.Evaluate(EmployeeManager.singleton.hiredEmployeesData.Sum(
                    x => x.ability));
            // Integer Random.Range excludes the upper bound, so the amount lies between 1 and the
            // cap. A cap of 4 gives 1 to 4, and a cap of 0 gives 1.
            targetAmount = Random.Range(1, targetAmount + 1);
            var bubbleType = randomTask.taskType == TaskType.PhoneDevelop ? Random.Range(5, 8) : 9;
            bubble.Show(bubbleType, randomTask, targetAmount);
        }
    }
}
