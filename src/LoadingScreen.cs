/*
 * Shows a fading overlay with one random localized tip when Show is called, and fades it out one
 * second after any scene finishes loading, through a sceneLoaded handler that Start registers and
 * OnDestroy removes.
 */
using System.Collections;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : SingletonBehaviour<LoadingScreen>
{
    public string[] tips;
    public TextMeshProUGUI tip;
    public TextMeshProUGUI loadingText;

    public void Show()
    {
        gameObject.SetActive(true);
        Util.Fade(gameObject, 1, 0.2f);
        // Integer Random.Range excludes its max, so any index from 0 to tips.Length - 1 can be
        // picked; tips must not be empty.
        tip.text = LocalizationManager.Localize(tips[Random.Range(0, tips.Length)]);
    }

    private void Start()
    {
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
    }

    private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        // The one-second wait keeps the overlay up briefly after the new scene has loaded, before
        // the fade-out starts.
        yield return new WaitForSeconds(1);
        Util.Fade(gameObject, 0, 0.5f);
    }
}
