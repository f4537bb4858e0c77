/*
 * Runs callbacks at fixed frame intervals. Register combines actions into one multicast delegate
 * per frequency, stored in a static dictionary. Update invokes each delegate on frames where the
 * counter is divisible by its frequency. Because the dictionary is static, every UpdateManager
 * instance reads the same entries, and each active instance invokes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpdateManager : MonoBehaviour {
    public enum UpdateFrequency {
        EveryFrame = 1,
        Every2Frame = 2,
        Every3Frame = 3,
        Every4Frame = 4,
        Every8Frame = 8,
        Every16Frame = 16,
        Every32Frame = 32,
        Every64Frame = 64,
    }

    /// <summary>
    /// Keyed by the enum's int values, which are also the divisors Update tests.
    /// </summary>
    public static Dictionary<int, Action> onUpdateWithFreq = new Dictionary<int, Action>();

    private int frameCounter;

    public static void Register(UpdateFrequency freq, Action action) {
        if (!onUpdateWithFreq.ContainsKey((int)freq)) {
            onUpdateWithFreq.Add((int)freq, action);
        }
        else {
            // Registering the same action twice makes it run twice per tick.
            onUpdateWithFreq[(int)freq] += action;
        }
    }

    public static void Unregister(UpdateFrequency freq, Action action) {
        if (!onUpdateWithFreq.ContainsKey((int)freq)) return;
        // Removing the last action leaves null under the key; Update's ?. skips it and a later
        // Register's += starts a new delegate.
        onUpdateWithFreq[(int)freq] -= action;
    }

    private void Update() {
        frameCounter++;
        onUpdateWithFreq.GetValueOrDefault(1)?.Invoke();
        if (frameCounter % 2 == 0) {
            onUpdateWithFreq.GetValueOrDefault(2)?.Invoke();
        }

        if (frameCounter % 3 == 0) {
            onUpdateWithFreq.GetValueOrDefault(3)?.Invoke();
        }

        if (frameCounter % 4 == 0) {
            onUpdateWithFreq.GetValueOrDefault(4)?.Invoke();
        }

        if (frameCounter % 8 == 0) {
            onUpdateWithFreq.GetValueOrDefault(8)?.Invoke();
        }

        if (frameCounter % 16 == 0) {
            onUpdateWithFreq.GetValueOrDefault(16)?.Invoke();
        }

        if (frameCounter % 32 == 0) {
            onUpdateWithFreq.GetValueOrDefault(32)?.Invoke();
        }

        if (frameCounter % 64 == 0) {
            onUpdateWithFreq.GetValueOrDefault(64)?.Invoke();
            // Resetting at 64 keeps the counter small, and the power-of-two frequencies stay
            // evenly spaced because 64 is a multiple of each.
            frameCounter = 0;
        }
    }
}
