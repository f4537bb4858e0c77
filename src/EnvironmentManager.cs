/*
 * Sits on each map under GameStarter.maps; only the active map's one wakes and becomes the
 * singleton. min and max are the corners of the area the office camera may move in
 * (CameraManager.minBound / maxBound). GameStarter waits for it before starting a game.
 */
using UnityEngine;

public class EnvironmentManager : SingletonBehaviour<EnvironmentManager>
{
    public Transform min;
    public Transform max;
}
