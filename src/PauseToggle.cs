/*
 * Switches between pausing and resuming; the sprite is chosen before the flag flips, so pausing
 * shows pauseSprite and resuming shows playSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseToggle : MonoBehaviour
{
    public bool isPaused;
    public Image image;
    public Sprite pauseSprite;
    public Sprite playSprite;
    
    public void Toggle()
    {
        if(isPaused)
            GameManager.singleton.ResumeGame();
        else
            GameManager.singleton.PauseGame();

        image.sprite = isPaused ? playSprite : pauseSprite;
            
        isPaused = !isPaused;
    }
}
