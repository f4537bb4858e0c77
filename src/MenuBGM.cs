/*
 * Sets the menu music volume from the saved musicVolume setting on start, defaulting to 0.5, and
 * lets UI controls change it live.
 */
using DG.Tweening;
using UnityEngine;

public class MenuBGM : MonoBehaviour
{
    public AudioSource audioSource;

    public void ChangeVolume(float volume)
    {
        audioSource.volume = volume;
    }

    private void Start()
    {
        audioSource.volume = Util.GetFloat("musicVolume", 0.5f);
    }
}
