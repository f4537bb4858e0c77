/*
 * Subscribes a daily handler to GameManager's onDayPassed in Start and unsubscribes it in
 * OnDestroy; the handler has an empty body.
 */
using System.Collections.Generic;
using ScriptableObjects;
using UnityEngine;

public class OSMarketManager : SingletonBehaviour<OSMarketManager>
{
    public OtherAttrs otherAttrs;
    private Dictionary<string, float> _osMarketRatioDic = new Dictionary<string, float>();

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
    }
}
