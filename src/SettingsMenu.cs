/*
 * Drives the settings panel. Start loads saved values through Util into the dropdowns, sliders and
 * switch, then listeners save each change and apply it to Screen, QualitySettings, or the audio
 * and camera singletons when they exist. Show and Hide animate the panel's scale with DOTween.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Resolution = UnityEngine.Resolution;

public class SettingsMenu : MonoBehaviour
{
    public TMP_Dropdown screenMode;
    public TMP_Dropdown resolution;
    public TMP_Dropdown graphics;
    public Slider musicVolume;
    public Slider sfxVolume;
    public UISwitcher.UISwitcher reversedRotating;
    /// <summary>
    /// Dropdown index 0 means a fullscreen window; any other index means windowed.
    /// </summary>
    private FullScreenMode fullScreenMode => screenMode.value == 0 ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;

    public void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        // Only tweens the scale to zero; the object stays active.
        transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutSine);
    }

    private void Start()
    {
        // Each saved value is set before its listener is attached, so loading does not run the
        // change handlers.
        screenMode.value = Util.GetInt("fullScreenMode", 0);
        screenMode.onValueChanged.AddListener(ChangeScreenMode);

        resolution.ClearOptions();
        var resolutions = Util.GetResolutions();
        var options = resolutions.Select(res => $"{res.width}x{res.height}").ToList();
        resolution.AddOptions(options);

        // The default is the entry matching the current screen size, or -1 when none matches.
        var currentResolutionIndex = Array.FindIndex(resolutions, res =>
            res.width == Screen.currentResolution.width &&
            res.height == Screen.currentResolution.height);
        resolution.value = Util.GetInt("resolution", currentResolutionIndex);
        resolution.onValueChanged.AddListener(ChangeResolution);

        musicVolume.value = Util.GetFloat("musicVolume", 0.5f);
        musicVolume.onValueChanged.AddListener(ChangeMusicVolume);

        sfxVolume.value = Util.GetFloat("sfxVolume", 0.6f);
        sfxVolume.onValueChanged.AddListener(ChangeSfxVolume);

        graphics.value = QualitySettings.GetQualityLevel();
        graphics.onValueChanged.AddListener(ChangeGraphics);

        // Unlike the other widgets, the listener is attached before the saved state is set, so a
        // change event raised by that assignment reaches OnRotateChanged.
        reversedRotating.onValueChanged.AddListener(OnRotateChanged);
        reversedRotating.isOn = Util.GetInt("reversedRotating", 0) == 1;
    }

    private void OnRotateChanged(bool isReversed)
    {
        Util.SetInt("reversedRotating", isReversed ? 1 : 0);
        // A multiplier of -1 reverses camera rotation.
        if (CameraManager.singleton) CameraManager.singleton.rotationMultiplier = (isReversed ? -1 : 1);
    }

    private void ChangeGraphics(int index)
    {
        Util.SetInt("graphics", index);
        QualitySettings.SetQualityLevel(index);
    }

    private void ChangeSfxVolume(float value)
    {
        Util.SetFloat("sfxVolume", value);
        if (SoundEffectsManager.singleton) SoundEffectsManager.singleton.ChangeVolume(value);
    }

    private void ChangeMusicVolume(float value)
    {
        Util.SetFloat("musicVolume", value);
        if (BGMManager.singleton) BGMManager.singleton.ChangeVolume(value);
    }

    private void ChangeResolution(int value)
    {
        // Assumes Util.GetResolutions returns the same order as the options built in Start.
        var resolution = Util.GetResolutions()[value];
        Screen.SetResolution(resolution.width, resolution.height, fullScreenMode);

        Util.SetInt("resolution", value);
    }

    private void ChangeScreenMode(int value)
    {
        // The argument is only saved; fullScreenMode reads the dropdown's current value.
        Screen.fullScreenMode = fullScreenMode;
        Util.SetInt("fullScreenMode", value);
    }

    private void OnDestroy()
    {
        screenMode.onValueChanged.RemoveListener(ChangeScreenMode);
        resolution.onValueChanged.RemoveListener(ChangeResolution);
        musicVolume.onValueChanged.RemoveListener(ChangeMusicVolume);
        sfxVolume.onValueChanged.RemoveListener(ChangeSfxVolume);
    }

    public void OpenFeedback()
    {
        Util.OpenFeedback();
    }
}
