/*
 * Serializable record of an integer loan amount and its due date.
 */
using System;
using UnityEngine;

[Serializable]
public struct Loan
{
    public int amount;
    public DateTime dueDay;
}
