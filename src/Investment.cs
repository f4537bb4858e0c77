/*
 * Serializable record of an invested amount, percent and investment date.
 */
using System;

[Serializable]
public struct Investment
{
    public int amount;
    public float percent;
    public DateTime investDay;
}
