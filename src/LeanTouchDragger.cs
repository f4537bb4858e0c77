/*
 * While selected, reads fingers from fingerFilter each frame and raises onDrag with their screen
 * delta, skipping deltas that Util.RoughEquals treats as zero within 0.1.
 */
using System;
using Lean.Touch;
using UnityEngine;

public class LeanTouchDragger : LeanSelectableByFinger
{
    public Action<Vector2> onDrag;
    public LeanFingerFilter fingerFilter;

    private void Update()
    {
        if (!IsSelected) return;

        var fingers = fingerFilter.UpdateAndGetFingers(false);
        if (fingers.Count <= 0) return;
        var delta = LeanGesture.GetScreenDelta(fingers);
        if (Util.RoughEquals(delta, Vector2.zero, 0.1f)) return;
        Debug.Log(delta);
        onDrag?.Invoke(delta);
    }
}
