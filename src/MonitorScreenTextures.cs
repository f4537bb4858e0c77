/*
 * Shared monitor textures, free-screen indices into screens, and the day range between screen
 * switches.
 */
using UnityEngine;

public class MonitorScreenTextures : SingletonBehaviour<MonitorScreenTextures>
{
    public Texture2D offScreen;
    public Texture2D[] screens;
    public int[] freeScreens;
    public Vector2Int changeScreenTimer = new Vector2Int(1, 5);
}
