/*
 * Starts the Steam client once and keeps its object across scene loads so it lives as long as the
 * game. It shuts the client down on destroy, and any error is only logged.
 */
using UnityEngine;
using Steamworks;

public class SteamManager : SingletonBehaviour<SteamManager>
{
    public static uint appId = 0;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        try
        {
            // The second argument turns on Facepunch's automatic callback running.
            SteamClient.Init(appId , true);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    private void OnDestroy()
    {
        try
        {
            SteamClient.Shutdown();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
