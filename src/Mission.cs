/*
 * Tracks progress toward a target; StartMission zeroes the count and subscribes Finish to
 * onFinished, which Finish later removes.
 */
using System;

public abstract class Mission
{
    public string description;
    public long currentAmount;
    public long targetAmount;

    public Action onFinished;

    public bool isFinished => currentAmount >= targetAmount;

    public virtual void StartMission(int difficulty)
    {
        currentAmount = 0;
        onFinished += Finish;
    }

    protected virtual void Finish()
    {
        onFinished -= Finish;
    }
}
