/*
 * Debug panel for editing money, fan count, refresh tokens and the luck addition directly. Show
 * pauses the game, locks the camera and fills the fields from current values; Confirm writes back
 * each field that parses and then calls Hide, which undoes the pause and camera lock.
 */
using TMPro;
using UnityEngine;

public class SandboxUI : MonoBehaviour
{
    public TMP_InputField money;
    public TMP_InputField fanCnt;
    public TMP_InputField refreshTokens;
    public TMP_InputField luckAddition;

    public void Show()
    {
        GameManager.singleton.PauseGame();
        CameraManager.singleton.DisableMovement();
        
        Util.ShowBounced(transform);

        money.text = GameManager.singleton.currentMoney.ToString();
        fanCnt.text = GameManager.singleton.fanCnt.ToString();
        refreshTokens.text = GameManager.singleton.refreshTokens.ToString();
        // Luck is stored as a fraction and shown as a percent, so an addition of 0.15 displays as
        // 15.
        luckAddition.text = (StatAdditionManager.GetAddition(StatAddition.Stat.Luck) * 100f).ToString();
    }

    public void Hide()
    {
        GameManager.singleton.ResumeGame();
        CameraManager.singleton.EnableMovement();
        
        Util.HideTween(transform, null);
    }

    public void Confirm()
    {
        // A field that fails to parse leaves its value unchanged.
        if (long.TryParse(money.text, out var newMoney)) GameManager.singleton.currentMoney = newMoney;
        if (long.TryParse(fanCnt.text, out var newFanCnt)) GameManager.singleton.fanCnt = newFanCnt;
        if (int.TryParse(refreshTokens.text, out var newTokens)) GameManager.singleton.refreshTokens = newTokens;
        if (float.TryParse(luckAddition.text, out var newLuck)) StatAdditionManager.SetStat(StatAddition.Stat.Luck, newLuck / 100f );
        
        Hide();
    }
}
